/*
 * Holds the scene's camera. While doLockToBubble is set and a bubble exists, it puts the camera on
 * the bubble's x and y each frame and keeps the camera's own depth.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager instance;

    public Camera cam;
    public float widescreenAspect = 0.75f;
    public bool doLockToBubble;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// LateUpdate comes after every Update of the frame, so the camera uses the bubble's position
    /// from that frame.
    /// </summary>
    private void LateUpdate()
    {
        if (doLockToBubble && Bubble.instance)
        {
            var bubblePosition = Bubble.instance.transform.position;
            cam.transform.position = new Vector3(bubblePosition.x, bubblePosition.y, cam.transform.position.z);
        }
    }

    public void SetOrthographicSize(float size)
    {
        cam.orthographicSize = size;
    }
}
