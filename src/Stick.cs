/*
 * Places the on-screen stick base each frame: off-screen during joystick play, at the input start
 * while shooting, otherwise hidden or eased back to its starting spot.
 */
using Rewired;
using UnityEngine;

public class Stick : MonoBehaviour
{
    public bool hideWhenNotShooting;
    private Vector3 _originalPos;

    void Awake ()
    {
        _originalPos = transform.position;    
    }
    
    void Update ()
    {
        if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Joystick)
        {
            // Off-screen at -9999 on x and y; assigning a Vector2 also sets z to 0.
            transform.position = Vector2.one * -9999;
        }
        else if (ShotManager.instance.isShooting)
        {
            transform.position = ShotManager.instance.inputStartPosition;
        }
        else
        {
            if (hideWhenNotShooting)
            {
                transform.position = Vector2.one * -9999;
            }
            else
            {
                // Moves 20% of the remaining distance each frame, so the return speed depends on
                // frame rate.
                transform.position = Vector2.Lerp(transform.position, _originalPos, 0.2f);
            }
        }
    }
}
