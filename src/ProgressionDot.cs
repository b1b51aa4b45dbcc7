/*
 * Colours its inner dot by how far the broadcast progress is from its own placement. It is fully
 * the active colour at distance 0 and fully the hide colour at 1 or more; at 0.5 it is halfway
 * between.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ProgressionDot : MonoBehaviour
{
    public Color hideColor;
    public Color activeColor;
    [Header("References")] 
    public Image innerDot;
    
    private float _placement;

    public void Init(float placement) {
        _placement = placement;
        Progress.OnProgress += HandleProgress;
    }

    private void OnDisable() {
        Progress.OnProgress -= HandleProgress;
    }

    private void HandleProgress(float progress) {
        innerDot.color = Color.Lerp(activeColor, hideColor, Mathf.Abs(progress - _placement));
    }
}
