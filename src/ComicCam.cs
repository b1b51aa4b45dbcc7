/*
 * Drives the comic camera. ZoomOut snaps back at once to the start position and the wide size.
 * ZoomIn glides to a point and the close size over zoomTime. Each call first stops any running
 * zoom, so the latest call wins.
 */
using System.Collections;
using UnityEngine;

public class ComicCam : MonoBehaviour
{
    public float zoomedOutSize = 5f;
    public float zoomedInSize = 1f;
    public float zoomTime = 1f;
    [Header("References")]
    public Camera cam;

    private Vector3 _startPosition;

    private void Awake()
    {
        _startPosition = transform.position;
    }

    public void ZoomOut()
    {
        StopAllCoroutines();
        transform.position = _startPosition;
        cam.orthographicSize = zoomedOutSize;
    }

    public void ZoomIn(Vector3 target)
    {
        StopAllCoroutines();
        // The target keeps the camera's own z, so only x and y move.
        StartCoroutine(ZoomInCr(new Vector3(target.x, target.y, transform.position.z)));
    }

    private IEnumerator ZoomInCr(Vector3 target)
    {
        var fromPosition = transform.position;
        var fromSize = cam.orthographicSize;
        // Unscaled time lets the zoom run while the time scale is 0. With sizes 5 and 1 and
        // zoomTime 1, the size at t = 0.5 is 3.
        for (float t = 0f; t < zoomTime; t += Time.unscaledDeltaTime)
        {
            transform.position = Vector3.Lerp(fromPosition, target, t / zoomTime);
            cam.orthographicSize = Mathf.Lerp(fromSize, zoomedInSize, t / zoomTime);
            yield return null;
        }
        // The loop ends before t reaches zoomTime, so the end values are set exactly here.
        transform.position = target;
        cam.orthographicSize = zoomedInSize;
    }
}
