/*
 * Vertical paging scroller for the stats content. Vertical drags move the content directly. When a
 * drag or mouse press ends, it snaps to a page boundary a multiple of yIntervals away, at most one
 * page from the previous target, and eases there each frame. A new press stops the motion where it
 * is.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class StatsScroll : MonoBehaviour,
    IInitializePotentialDragHandler,
    IBeginDragHandler,
    IDragHandler,
    IEndDragHandler
{

    [Header("References")]
    public RectTransform content;

    public RectTransform viewport;

    public int startPosition;

    /// <summary>
    /// relaxed means idle, dragging means following the finger, and inMotion means easing toward
    /// _targetPosition.
    /// </summary>
    public enum State
    {
        relaxed = 0,
        dragging,
        inMotion
    }

    private State _state;

    public float yIntervals = 1080;

    public float speedFactor = 300;

    private Vector2 _initiatePotentialDragPosition;

    /// <summary>
    /// This is decided once per drag in OnBeginDrag and kept until the next drag starts.
    /// </summary>
    private bool _isVerticalSwipe;

    private Vector2 _targetPosition;

    /// <summary>
    /// This holds the largest per-event vertical drag delta since the last state change. It acts as
    /// flick strength for the snap.
    /// </summary>
    private float _deltay;

    private void SetState(State newState)
    {
        _state = newState;
        switch (_state)
        {
            case State.relaxed:
                break;

            case State.dragging:
                break;

            case State.inMotion:
                // Only vertical swipes pick a new target. Otherwise the content eases back to its
                // previous target.
                if (_isVerticalSwipe)
                {
                    var currentPosition = _targetPosition.y;
                    // This converts the position to pages, adds a flick offset, rounds, and limits
                    // the result to one page from the last target. At 60 fps (deltaTime 0.0167)
                    // with speedFactor 300, a flick of -1 adds -5. So y = -200 gives -0.185 - 5,
                    // which rounds to -5, is clamped to -1, and ends as -1080.
                    var newTargetPosition = Mathf.Clamp(
                        Mathf.Round(content.anchoredPosition.y / yIntervals + _deltay * Time.deltaTime * speedFactor),
                        currentPosition / yIntervals - 1, currentPosition / yIntervals + 1) * yIntervals;
                    // The target is kept between -sizeDelta.y and 0.
                    newTargetPosition = Mathf.Clamp(newTargetPosition, -content.sizeDelta.y, 0);
                    _targetPosition = new Vector2(content.anchoredPosition.x, newTargetPosition);
                }
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
        // Resetting here means each state starts measuring flick strength from zero.
        _deltay = 0;
    }

    private void Update()
    {
        // A mouse release without any drag still snaps the content to the nearest page.
        if (_state == State.relaxed && Input.GetMouseButtonUp(0))
        {
            SetState(State.inMotion);
        }
        if (_state == State.inMotion)
        {
            // Each frame covers 13% of the remaining gap, so 1080 becomes 939.6. The speed depends
            // on frame rate. Within 1 unit of the target the scroller settles to relaxed.
            content.anchoredPosition = Vector2.Lerp(content.anchoredPosition, _targetPosition, 0.13f);
            if (Mathf.Abs(content.anchoredPosition.y - _targetPosition.y) < 1)
            {
                SetState(State.relaxed);
            }
        }
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        // The press point is stored so OnBeginDrag can compare it with where the drag begins.
        _initiatePotentialDragPosition = eventData.position;
        if (_state == State.inMotion)
        {
            // Touching during motion freezes the content in place.
            SetState(State.relaxed);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (_state == State.relaxed)
        {
            var deltaVector = eventData.position - _initiatePotentialDragPosition;
            // Equal x and y movement counts as horizontal.
            _isVerticalSwipe = Mathf.Abs(deltaVector.x) < Mathf.Abs(deltaVector.y);
            SetState(State.dragging);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Only a delta larger in size than the stored one replaces it, so a fast flick is not lost
        // to slower final events.
        if (Mathf.Abs(eventData.delta.y) > Mathf.Abs(_deltay))
            _deltay = eventData.delta.y;

        if (_state == State.dragging && _isVerticalSwipe)
            content.anchoredPosition += Vector2.up * (eventData.delta.y / transform.lossyScale.y);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        SetState(State.inMotion);
    }
}
