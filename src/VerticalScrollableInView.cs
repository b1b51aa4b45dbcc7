/*
 * Makes its scrollable current whenever this object is within 300 pixels horizontally of the
 * screen centre.
 */
using UnityEngine;

public class VerticalScrollableInView : MonoBehaviour
{
    public VerticalScrollable verticalScrollable;
    
    private void Update()
    {
        if (Mathf.Abs(transform.position.x - Screen.width / 2) < 300)
        {
            verticalScrollable.SetCurrent();
        }
    }
}
