/*
 * Horizontal page swiper for the main menus. A horizontal drag moves the page strip, and on
 * release it snaps to a page at most one step from its previous target, then eases there. Tile
 * presses jump to a given page, and SelectableSwiper selections step one page. A vertical drag is
 * sent instead to the current VerticalScrollable. Every frame the strip position is published as
 * transitionPosition to ScrollWheelTilePlacer. Every state change is broadcast through the static
 * OnChangeState.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeMenus : MonoBehaviour,
    IInitializePotentialDragHandler,
    IBeginDragHandler,
    IDragHandler,
    IEndDragHandler
{
    public enum State
    {
        relaxed = 0,
        dragging,
        inMotion
    }

    public static event Action<State> OnChangeState;

    /// <summary>
    /// This is the strip's x in page widths, with 0 at the first page and negative values further
    /// along. For example, x = -2880 with pages 1920 wide gives -1.5, halfway between the second
    /// and third pages.
    /// </summary>
    public float transitionPosition { get; private set; }

    private State _state;

    public float xIntervals = 1080;

    public float speedFactor = 300;

    public int startPosition = 1;

    private Vector2 _targetPosition;

    [Header("References")]
    public ScrollWheelTilePlacer scrollWheelTilePlacer;

    public WideScreenToggle wideScreenToggle;

    public RectTransform rootCanvasRectTransform;

    private float _beginDragPosition;

    private RectTransform _rectTransform;

    /// <summary>
    /// This holds the largest per-event horizontal drag delta since the last state change. It is
    /// the flick strength used by the snap.
    /// </summary>
    private float _deltax;

    private float _lastControllerInputTime;

    private Vector2 _initiatePotentialDragPosition;

    /// <summary>
    /// This is true only when a VerticalScrollable was current and the drag began more vertical
    /// than horizontal.
    /// </summary>
    private bool _isVerticalSwipe;

    private void Awake()
    {
        ScrollWheelTile.OnPress += HandleTilePress;
        SelectableSwiper.OnSelected += IncreasePosition;
        wideScreenToggle.OnInit += HandleWideScreenToggleInit;
    }

    private void OnDestroy()
    {
        ScrollWheelTile.OnPress -= HandleTilePress;
        SelectableSwiper.OnSelected -= IncreasePosition;
    }

    /// <summary>
    /// Page width and the start page are only set here. _rectTransform is also first assigned here,
    /// and Update and the drag handlers depend on it.
    /// </summary>
    private void HandleWideScreenToggleInit()
    {
        xIntervals = wideScreenToggle.GetComponent<RectTransform>().rect.width;
        _rectTransform = GetComponent<RectTransform>();
        // The strip starts startPosition pages in, so startPosition 1 with width 1920 puts it at x
        // = -1920.
        _targetPosition = new Vector2(-startPosition * xIntervals, _rectTransform.anchoredPosition.y);
        _rectTransform.anchoredPosition = _targetPosition;
    }

    private void HandleTilePress(int placement)
    {
        // SetState snaps a target first. Assigning the target afterwards makes the pressed tile's
        // page win over that snap. For example, placement -2 at width 1920 gives -3840.
        SetState(State.inMotion);
        _targetPosition.x = xIntervals * placement;
    }

    private void IncreasePosition(int change)
    {
        SetState(State.inMotion);
        var newTargetPosition = _targetPosition.x + change * xIntervals;
        newTargetPosition = Mathf.Clamp(newTargetPosition, -_rectTransform.sizeDelta.x, 0);
        // At either end, the clamp leaves the target within 10 units of where it was. The strip is
        // then nudged 20 units in the pressed direction, and the inMotion easing pulls it back as
        // a bounce.
        if (Mathf.Abs(newTargetPosition - _targetPosition.x) < 10f)
        {
            _rectTransform.anchoredPosition += Vector2.right * change * 20f;
        }
        else
        {
            _targetPosition.x = newTargetPosition;
        }

        _lastControllerInputTime = Time.unscaledTime;

        Audio.Event("ui_swipe_belly");
    }

    private void Update()
    {
        switch (_state)
        {
            case State.relaxed:
                if (Input.GetMouseButtonUp(0))
                {
                    SetState(State.inMotion);
                }
                break;

            case State.dragging:
                // While dragging, the stored flick decays 5% per frame (40 becomes 38), so a
                // finger that pauses before release flicks less.
                _deltax = Mathf.Lerp(_deltax, 0, 0.05f);
                break;

            case State.inMotion:
                // Each frame covers 13% of the remaining gap. Within 1 unit of the target the
                // swiper becomes relaxed.
                _rectTransform.anchoredPosition = Vector2.Lerp(_rectTransform.anchoredPosition, _targetPosition, 0.13f);
                if (Mathf.Abs(_rectTransform.anchoredPosition.x - _targetPosition.x) < 1)
                {
                    SetState(State.relaxed);
                }
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        transitionPosition = _rectTransform.anchoredPosition.x / xIntervals;
        // This runs in every state, so the tiles follow both the drag and the easing.
        scrollWheelTilePlacer.SetTransition(transitionPosition);
    }

    private void SetState(State newState)
    {
        _state = newState;
        switch (_state)
        {
            case State.relaxed:
                break;

            case State.dragging:
                // The strip's x is recorded at the start of each drag.
                _beginDragPosition = _rectTransform.anchoredPosition.x;
                break;

            case State.inMotion:
                // A vertical swipe releases the grabbed scrollable and leaves the horizontal
                // target unchanged.
                if (_isVerticalSwipe && VerticalScrollable.currentVerticalScrollable)
                {
                    VerticalScrollable.currentVerticalScrollable.Release();
                }
                else
                {
                    var currentPosition = _targetPosition.x;
                    // This converts x to pages, adds the flick, rounds, and limits the result to
                    // one page from the last target. Position -300 at width 1920 with a flick of
                    // -1 at 60 fps gives -0.156 - 5. That rounds to -5, is clamped to -1, and
                    // becomes -1920.
                    var newTargetPosition = Mathf.Clamp(
                        Mathf.Round(_rectTransform.anchoredPosition.x / xIntervals + _deltax * Time.deltaTime * speedFactor),
                        currentPosition / xIntervals - 1, currentPosition / xIntervals + 1) * xIntervals;
                    newTargetPosition = Mathf.Clamp(newTargetPosition, -_rectTransform.sizeDelta.x, 0);
                    _targetPosition = new Vector2(newTargetPosition, _rectTransform.anchoredPosition.y);
                    // The swipe sound plays only when the target actually changed page.
                    if (Mathf.Abs(_targetPosition.x - currentPosition) > 0.1f)
                    {
                        Audio.Event("ui_swipe_belly");
                    }
                }
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
        _deltax = 0;
        // Listeners are told after the flick reset, including when the same state is entered
        // again.
        OnChangeState?.Invoke(_state);
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        _initiatePotentialDragPosition = eventData.position;
        if (VerticalScrollable.currentVerticalScrollable)
        {
            // The current scrollable is grabbed on every press, before the drag direction is
            // known. A later horizontal snap leaves it grabbed, and only a vertical swipe's end
            // releases it.
            VerticalScrollable.currentVerticalScrollable.Grab();
        }
        if (_state == State.inMotion)
        {
            // A press during easing freezes the strip where it is.
            SetState(State.relaxed);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (_state == State.relaxed)
        {
            var deltaVector = eventData.position - _initiatePotentialDragPosition;
            // Without a current scrollable, every drag is treated as horizontal. Equal x and y
            // movement also counts as horizontal.
            _isVerticalSwipe = VerticalScrollable.currentVerticalScrollable 
                            && Mathf.Abs(deltaVector.x) < Mathf.Abs(deltaVector.y);
            SetState(State.dragging);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(Mathf.Abs(eventData.delta.x) > Mathf.Abs(_deltax))
            _deltax = eventData.delta.x;

        if (_state == State.dragging)
        {
            if (_isVerticalSwipe)
            {
                if (VerticalScrollable.currentVerticalScrollable)
                    VerticalScrollable.currentVerticalScrollable.Move(eventData.delta.y / transform.lossyScale.y);
            }
            else
            {
                // Screen pixels are divided by lossyScale.x to get local units. With a scale of
                // 0.5, a 10-pixel drag moves the strip 20 units.
                _rectTransform.anchoredPosition += Vector2.right * (eventData.delta.x / transform.lossyScale.x);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        SetState(State.inMotion);
    }
}
