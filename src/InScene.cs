/*
 * Base for a scene's content: SetVisibility shows or hides it and returns a coroutine to wait on,
 * or null.
 */
using UnityEngine;

public abstract class InScene : MonoBehaviour
{
    public abstract Coroutine SetVisibility(bool setVisible);
}
