using System;
using UnityEngine;

// Sizes the playable area to the screen, no wider than the widescreen aspect allows
public class WideScreenToggle : MonoBehaviour
{
    public event Action OnInit;

    private void Start()
    {
        var rectTransform = GetComponent<RectTransform>();
        var parentRect = ((RectTransform) transform.parent).rect;
        var width = Mathf.Min(parentRect.width, parentRect.height * CameraManager.instance.widescreenAspect);
        var stretch = parentRect.width * (rectTransform.anchorMax.x - rectTransform.anchorMin.x);
        rectTransform.sizeDelta = new Vector2(width - stretch, rectTransform.sizeDelta.y);
        if (OnInit != null) OnInit();
    }
}
