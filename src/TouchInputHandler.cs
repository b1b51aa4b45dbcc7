/*
 * Turns pointer events into a four-state touch flag: OnPointerDown and OnPointerUp, or pressing
 * and releasing LeftControl, set down or up, and LateUpdate moves down to touching and up to none,
 * so each edge lasts one frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchInputHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public enum TouchState
    {
        none,
        down,
        touching,
        up
    }

    public TouchState   touchState;

    private int         pointerID;

    public Vector2 touchPosition
    {
        get
        {
            if (pointerID < 0)
            {
                return Input.mousePosition;
            }
            else if (pointerID == 0)
            {
                return Input.touchCount > 0 ? Input.touches[0].position : Vector2.zero;
            }
            return Vector2.zero;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Negative ids are mouse buttons and 0 is the first touch; other touches are ignored.
        if (eventData.pointerId <= 0)
        {
            pointerID = eventData.pointerId;
            touchState = TouchState.down;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.pointerId <= 0)
        {
            touchState = TouchState.up;
        }
    }
    
    private void Update()
    {
        // LeftControl simulates a press at the current pointer position.
        if (Input.GetKeyDown(KeyCode.LeftControl))
            touchState = TouchState.down;
        else if (Input.GetKeyUp(KeyCode.LeftControl))
            touchState = TouchState.up;
    }

    private void LateUpdate()
    {
        if (touchState == TouchState.down)
            touchState = TouchState.touching;
        else if (touchState == TouchState.up)
            touchState = TouchState.none;
    }
}
