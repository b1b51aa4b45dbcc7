/*
 * Enables or disables a Canvas depending on how far this element has drifted horizontally from the
 * WideScreenToggle rect. Each frame it measures the world-space distance between the two left
 * edges and divides it by the toggle's width.
 */
using UnityEngine;

public class HideLevelsOffScreen : MonoBehaviour
{
    public Canvas canvas;

    public float hideDistanceInScreenWidths = 0.99f;

    private RectTransform _rectTransform;
    private RectTransform _wideScreenToggle;
    private Vector3[] _corners = new Vector3[4];
    private Vector3[] _refCorners = new Vector3[4];
    private Canvas _rootCanvas;

    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        _wideScreenToggle = GetComponentInParent<WideScreenToggle>().GetComponent<RectTransform>();
        _rootCanvas = transform.parent.GetComponentInParent<Canvas>();
    }

    void Update ()
    {
        _rectTransform.GetWorldCorners(_corners);
        _wideScreenToggle.GetWorldCorners(_refCorners);

        // Root canvas scale converts the local width into world units; with width 1000 and scale
        // 1, a distance of 990 or more gives a ratio of at least 0.99 and disables the canvas.
        var enableCanvas = Mathf.Abs(_corners[0].x - _refCorners[0].x) / _wideScreenToggle.rect.width < hideDistanceInScreenWidths * _rootCanvas.transform.localScale.x;
        if (canvas.enabled != enableCanvas)
        {
            canvas.enabled = enableCanvas;
        }
    }

}
