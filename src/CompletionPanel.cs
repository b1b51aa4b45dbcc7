/*
 * Defines an empty Unity component whose Start method does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompletionPanel : MonoBehaviour {

    private void Start() {
    }
}
