using UnityEngine;
using UnityEngine.UI;

public class CompletionPanel : MonoBehaviour {

    public CompletionPanel() {
    }
    private void Start() {
    }
}
