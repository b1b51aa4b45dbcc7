/*
 * On each left mouse press, marks verticalScrollable as current if the pointer is inside
 * rectTransform as seen through cam, and as not current otherwise. Frames without a press change
 * nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;

public class VerticalScrollableCurrentClick : MonoBehaviour
{
    public VerticalScrollable verticalScrollable;

    public RectTransform rectTransform;

    public Camera cam;

    void Update()
    {
        // The containment test uses cam, so the rect is checked in that camera's screen space.
        if (Input.GetMouseButtonDown(0) && RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition, cam))
        {
            verticalScrollable.SetCurrent();
        }
        else if (Input.GetMouseButtonDown(0))
        {
            verticalScrollable.SetNotCurrent();
        }
    }
}
