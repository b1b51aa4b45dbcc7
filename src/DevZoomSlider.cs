/*
 * A setter-only property, bound to a slider, that passes its value to the camera's orthographic
 * size.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class DevZoomSlider : MonoBehaviour
{
    public float Change
    {
        set { CameraManager.instance.SetOrthographicSize(value); }
    }
}
