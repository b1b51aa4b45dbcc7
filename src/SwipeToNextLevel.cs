/*
 * Goes back through SceneLoader once this object's x lies strictly between 0 and 30% of screen
 * width; it never rearms.
 */
using UnityEngine;

public class SwipeToNextLevel : MonoBehaviour
{
    private bool _isTriggered;

    private void Update()
    {
        if (_isTriggered) return;
        
        if (transform.position.x > 0 && 
            transform.position.x < Screen.width * 0.3f)
        {
            _isTriggered = true;
            SceneLoader.instance.Back(false);
        }
    }
}
