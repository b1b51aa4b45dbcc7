/*
 * A setter-only property, bound from the UI, that switches the camera's lock-to-bubble mode.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class CamFollowSpitButton : MonoBehaviour
{
    public bool Change
    {
        set { CameraManager.instance.doLockToBubble = value; }
    }
}
