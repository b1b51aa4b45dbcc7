/*
 * Exits the current in-scene comic once this object's local z drops below zero, firing at most
 * once per enable.
 */
using UnityEngine;

public class PageToNext : MonoBehaviour
{
    private bool _isTriggered;

    private void OnEnable()
    {
        _isTriggered = false;
    }

    private void Update()
    {
        if (_isTriggered) return;
        
        if (transform.localPosition.z < 0)
        {
            _isTriggered = true;
            ((InSceneComic) SceneBehaviour.current.inScene).ExitComic();
        }
    }
}
