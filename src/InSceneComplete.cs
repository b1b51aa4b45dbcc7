/*
 * A scene state whose visibility change does nothing and returns no coroutine to wait on.
 */
using UnityEngine;

public class InSceneComplete : InScene
{
    public override Coroutine SetVisibility(bool setVisible)
    {
        return null;
    }
}
