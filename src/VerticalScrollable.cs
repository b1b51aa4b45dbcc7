/*
 * Grab stops any settling, Move shifts the content by drag deltas, and Release settles the current
 * offset into range. SetPosition centres one of this world's levels in the viewport. Settling
 * eases the content's y toward the target each frame and snaps to it within one unit.
 */
using UnityEngine;

// One world's column of level buttons, scrolled up and down and settled inside its bounds
public class VerticalScrollable : MonoBehaviour
{
    /// <summary>
    /// Set by SetCurrent; SetNotCurrent clears it only if it still points to this column.
    /// </summary>
    public static VerticalScrollable currentVerticalScrollable;

    public float levelHeight = 200f;
    public float settleSpeed = 0.2f;

    [Header("References")]
    public RectTransform content;
    public RectTransform viewport;
    public LevelButtonSpawner levelButtonSpawner;

    private bool _isSettling;
    private float _targetY;

    public void SetCurrent()
    {
        currentVerticalScrollable = this;
    }

    public void SetNotCurrent()
    {
        if (currentVerticalScrollable == this)
        {
            currentVerticalScrollable = null;
        }
    }

    public void Grab()
    {
        _isSettling = false;
    }

    public void Move(float delta)
    {
        content.anchoredPosition += Vector2.up * delta;
    }

    public void Release()
    {
        SetTarget(content.anchoredPosition.y, false);
    }

    public void SetPosition(LevelInfo levelInfo, bool instant)
    {
        // Levels of other worlds are ignored.
        if (levelInfo.worldNum != levelButtonSpawner.worldNum)
        {
            return;
        }
        // Level 3 with a levelHeight of 200 and a viewport of 600 gives 3.5 × 200 − 300 = 400,
        // which puts the middle of that row at the middle of the viewport.
        SetTarget((levelInfo.levelNum + 0.5f) * levelHeight - viewport.rect.height / 2, instant);
    }

    private void SetTarget(float y, bool instant)
    {
        // Each child counts as one row of levelHeight: 10 rows in a 600-high viewport give maxY =
        // 1400, and content shorter than the viewport gives 0.
        var maxY = Mathf.Max(0, content.childCount * levelHeight - viewport.rect.height);
        _targetY = Mathf.Clamp(y, 0, maxY);
        _isSettling = true;
        if (instant)
        {
            // A full step reaches the target at once and ends settling.
            Settle(1f);
        }
    }

    private void Update()
    {
        if (_isSettling)
        {
            // The step is per frame, so the pace depends on frame rate: 0.2 closes a fifth of the
            // remaining gap each frame.
            Settle(settleSpeed);
        }
    }

    private void Settle(float amount)
    {
        var position = content.anchoredPosition;
        position.y = Mathf.Lerp(position.y, _targetY, amount);
        // Within one unit, the content snaps to the target so that the easing stops.
        if (Mathf.Abs(position.y - _targetY) < 1f)
        {
            position.y = _targetY;
            _isSettling = false;
        }
        content.anchoredPosition = position;
    }
}
