/*
 * Makes a highlight rect follow the UI selection, easing its position, pivot, size and rotation
 * toward the selected element or its SelectedArea rect. Each frame it closes lerpSpeed of the
 * remaining gap, so at 0.1 it covers about 65% after ten frames.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Selector : MonoBehaviour
{
    private RectTransform _rectTransform;
    public float lerpSpeed = 0.1f;

    private void Awake() {
        _rectTransform = GetComponent<RectTransform>();
    }

    private void Update() {
        
        if (!EventSystem.current) return;
        var selectedObject = EventSystem.current.currentSelectedGameObject;
        // With nothing selected, the highlight stays where it was.
        if (!selectedObject) return;
        var selectedArea = selectedObject.GetComponent<SelectedArea>();
        RectTransform area;
        if (!selectedArea) {
            area = selectedObject.GetComponent<RectTransform>();
        } else {
            area = selectedArea.area;
        }
        _rectTransform.position = Vector3.Lerp(_rectTransform.position, area.position, lerpSpeed);
        _rectTransform.pivot = Vector2.Lerp(_rectTransform.pivot, area.pivot, lerpSpeed);
        // sizeDelta takes the target's rect size, which matches this rect's on-screen size only
        // when its anchors meet at one point.
        _rectTransform.sizeDelta = Vector2.Lerp(_rectTransform.sizeDelta, area.rect.size, lerpSpeed);
        _rectTransform.rotation = Quaternion.Lerp(_rectTransform.rotation, area.rotation, lerpSpeed);
    }
}
