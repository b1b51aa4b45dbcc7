/*
 * Slides a panel vertically between a hidden y and its authored position, and lets an upward drag
 * dismiss it. Awake stores the authored position and hides the panel. Start slides it in a frame
 * later and raises OnAppeared, and Retract or AnimateOutCr slide it back out. Drag handlers keep
 * recent vertical deltas to judge which way the drag ended.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class PauseAnimation : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public Action OnAppeared;

    public bool backOnDrag = true;
    public float hideY;
    public float animateInDuration;
    public Ease animatInEase;
    public float animateOutDuration;
    public Ease animatOutEase;
    private Vector2 _startPosition;
    private RectTransform _rectTransform;
    /// <summary>
    /// Holds at most the five latest y deltas and is cleared when a drag begins.
    /// </summary>
    private List<float> dragDeltas = new List<float>();

    private void Awake() {
        _rectTransform = GetComponent<RectTransform>();
        _startPosition = _rectTransform.anchoredPosition;
        _rectTransform.anchoredPosition = new Vector2(_startPosition.x, hideY);
    }

    private System.Collections.IEnumerator Start() {
        // The slide-in starts one frame after Start and runs on unscaled time, so it also plays
        // while game time is paused.
        yield return null;

        _rectTransform.DOAnchorPosY(_startPosition.y, animateInDuration, false).SetEase(animatInEase).SetUpdate(true).OnComplete(() => {
            OnAppeared?.Invoke();
        });
    }

    public void Retract(Action callback) {
        StartCoroutine(RetractCr(callback));
    }

    public System.Collections.IEnumerator AnimateOutCr() {
        Audio.Event("ui_back");

        // Yielding on WaitForCompletion lets callers run code only after the panel is fully
        // hidden.
        yield return _rectTransform.DOAnchorPosY(hideY, animateOutDuration, false).SetEase(animatOutEase)
            .SetUpdate(true).WaitForCompletion();
    }

    private System.Collections.IEnumerator RetractCr(Action callback) {
        yield return AnimateOutCr();
        callback();
    }

    public void OnDrag(PointerEventData eventData) {
        dragDeltas.Add(eventData.delta.y);
        if (dragDeltas.Count > 5) {
            dragDeltas.RemoveAt(0);
        }
    }

    public void OnBeginDrag(PointerEventData eventData) {
        dragDeltas.Clear();
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (!backOnDrag) return;
        var avg = 0f;
        foreach (var delta in dragDeltas) {
            avg += delta;
        }
        // The average of the kept deltas decides the outcome. A positive value means the drag
        // ended moving up, which slides the panel out and goes back. With no deltas the average is
        // NaN, and nothing happens.
        avg /= dragDeltas.Count;
        if (avg > 0f) {
            StartCoroutine(RetractCr(() => {
                SceneLoader.instance.Back();
            }));
        }
    }
}
