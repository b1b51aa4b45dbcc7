/*
 * Turns the arrow's up axis toward the thumb, or away from it when invert is 1, and shows the
 * arrow only while shooting.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickArrow : MonoBehaviour
{
    public Transform thumb;
    public Image image;

    private Color _originalColor;

    void Awake ()
    {
        // Cached so the color can be restored after it is set to clear.
        _originalColor = image.color;
    }

    void Update()
    {
        if (ShotManager.instance.invert == 1)
        {
            transform.up = -thumb.position + transform.position;
        }
        else
        {
            transform.up = thumb.position - transform.position;
        }
        
        if (ShotManager.instance.isShooting)
        {
            image.color = _originalColor;
        }
        else
        {
            image.color = Color.clear;
        }
    }
}
