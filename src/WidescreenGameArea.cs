/*
 * Shows the side borders only on screens wider than CameraManager's widescreen aspect; otherwise
 * it deactivates its whole GameObject at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class WidescreenGameArea : MonoBehaviour
{
    public Image borderLeft;
    public Image borderRight;
    
    private RectTransform _rectTransform;

    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }
    
    void Start()
    {
        // Width over height, so 1920x1080 gives about 1.78; the float cast avoids integer
        // division.
        float aspect = (float) Screen.width / Screen.height;
        if (aspect <= CameraManager.instance.widescreenAspect)
        {
            gameObject.SetActive(false);
        }
        else
        {
            borderLeft.enabled = true;
            borderRight.enabled = true;
        }
    }
}
