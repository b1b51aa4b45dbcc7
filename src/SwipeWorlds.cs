/*
 * Pages a wide strip sideways between world screens, each _xIntervals wide, driven by drag events
 * and button calls. A drag moves from relaxed to dragging when it begins and to inMotion when it
 * ends; in inMotion, Update eases the strip toward a snapped target and returns to relaxed once
 * within one unit. Drags that are more vertical than horizontal go to the current
 * VerticalScrollable instead of moving the strip. SwipeTo tweens to a level's world and then
 * positions every VerticalScrollable. Every state change is broadcast through OnChangeState.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SwipeWorlds : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, 
    IEndDragHandler
    {
    public enum State
    {
        relaxed,
        dragging,
        inMotion
    }
    
    [Header("References")] 
    public RectTransform rootCanvasRectTransform;
    public RectTransform wideScreenToggle;

    public float speedFactor = 300;
    public int startPosition = 1;

    public int positionIndex { get; private set; }
    public int positionCount { get; private set; }
    public static event Action<State> OnChangeState;
    public static event Action OnSwipeTo;

    private State _state;
    private Vector2 _targetPosition;
    private float _beginDragPosition;
    private RectTransform _rectTransform;
    private float _deltax;
    private Vector2 _initiatePotentialDragPosition;
    private bool _isVerticalSwipe;
    /// <summary>
    /// Page width in canvas units; Update overwrites it every frame with wideScreenToggle's width.
    /// </summary>
    private float _xIntervals = 1080;

    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    public void UpdatePosition()
    {
        // For example, a 4320-wide strip with 1080 per page gives 4 pages, and an anchored x of
        // -2160 gives index 2.
        positionCount = Mathf.RoundToInt(_rectTransform.sizeDelta.x / _xIntervals);
        positionIndex = Mathf.RoundToInt(-_rectTransform.anchoredPosition.x / _xIntervals);
    }

    private void Update()
    {
        _xIntervals = wideScreenToggle.rect.width;
        UpdatePosition();

        switch (_state)
        {
            case State.relaxed:

                // A mouse release while relaxed also enters inMotion, which snaps the strip to the
                // nearest page.
                if (Input.GetMouseButtonUp(0))
                {
                    SetState(State.inMotion);
                }

                break;
            case State.dragging:
                
                // Decays the recorded swipe speed every frame, so a drag that pauses before
                // release flings less.
                _deltax = Mathf.Lerp(_deltax, 0, 0.05f);

                break;
            case State.inMotion:

                _rectTransform.anchoredPosition = Vector2.Lerp(_rectTransform.anchoredPosition, _targetPosition,
                    0.13f);

                // Within one unit the strip counts as arrived, and the remaining gap below one
                // unit is left as it is.
                if (Mathf.Abs(_rectTransform.anchoredPosition.x - _targetPosition.x) < 1)
                {
                    SetState(State.relaxed);
                }

                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

    }

    private void SetState(State newState)
    {
        _state = newState;

        switch (_state)
        {
            case State.relaxed:
                
                break;
            case State.dragging:

                _beginDragPosition = _rectTransform.anchoredPosition.x;
                break;
            case State.inMotion:

                // For a vertical swipe the target stays unchanged, so Update eases the strip back
                // to its previous page while the list is released.
                if (_isVerticalSwipe && VerticalScrollable.currentVerticalScrollable)
                {
                    VerticalScrollable.currentVerticalScrollable.Release();
                }
                else
                {
                    float initialTargetPosition = _targetPosition.x;
                    // Rounds the current page plus a fling term, then clamps the result to one
                    // page either side of the previous target. Example with width 1080, previous
                    // target -1080 and no fling: x -1700 gives -1.57, which rounds to -2 and lies
                    // within -2..0, so the target becomes -2160.
                    _targetPosition.x =
                        Mathf.Clamp(
                            Mathf.Round(_rectTransform.anchoredPosition.x / _xIntervals +
                                        _deltax * Time.deltaTime * speedFactor),
                            (initialTargetPosition / _xIntervals) - 1,
                            (initialTargetPosition / _xIntervals) + 1) * _xIntervals;

                    // Keeps the target between the last page's offset and 0; for a 4320-wide strip
                    // at 1080 per page, that range is -3240 to 0.
                    _targetPosition.x = Mathf.Clamp(_targetPosition.x, -_rectTransform.sizeDelta.x + _xIntervals, 0);

                    _targetPosition = new Vector2(_targetPosition.x, _rectTransform.anchoredPosition.y);
                    

                    // The swipe sound plays only when the target actually moves to another page.
                    if (Mathf.Abs(_targetPosition.x - initialTargetPosition) > 0.1f)
                    {
                        Audio.Event("ui_swipe_belly");
                    }
                }

                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Every state change clears the fling term. ChangeScreen's preset value is therefore used
        // only by the SetState call that follows it.
        _deltax = 0;
        if (OnChangeState != null)
        {
            OnChangeState(_state);
        }
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        _initiatePotentialDragPosition = eventData.position;

        // Pressing down grabs the current vertical list and stops any snap in progress, leaving
        // the strip where it is.
        if (VerticalScrollable.currentVerticalScrollable)
        {
            VerticalScrollable.currentVerticalScrollable.Grab();
        }

        if (_state == State.inMotion)
        {
            SetState(State.relaxed);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (_state == State.relaxed)
        {
            Vector2 direction = eventData.position - _initiatePotentialDragPosition;
            // The axis is chosen once, from the movement between press and drag start; a move of
            // (10, 40), for example, counts as vertical.
            _isVerticalSwipe = VerticalScrollable.currentVerticalScrollable &&
                               Mathf.Abs(direction.x) < Mathf.Abs(direction.y);
            SetState(State.dragging);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Keeps the horizontal delta with the largest magnitude seen so far, which SetState turns
        // into the fling term.
        if (Mathf.Abs(eventData.delta.x) > Mathf.Abs(_deltax))
        {
            _deltax = eventData.delta.x;
        }

        if (_state == State.dragging)
        {
            if (_isVerticalSwipe)
            {
                if (VerticalScrollable.currentVerticalScrollable)
                {
                    // Dividing by lossy scale turns screen pixels into local units.
                    VerticalScrollable.currentVerticalScrollable.Move(eventData.delta.y / transform.lossyScale.y);
                }
            }
            else
            {
                _rectTransform.anchoredPosition +=
                    Vector2.right * eventData.delta.x / transform.lossyScale.x;
            }
        }
    }


    public void OnEndDrag(PointerEventData eventData)
    {
        SetState(State.inMotion);
    }

    public void ChangeScreen(int direction)
    {
        _isVerticalSwipe = false;
        // Presets a fling of 100 pixels per step of direction, so the snap moves by one page,
        // still subject to both clamps.
        _deltax = 100 * direction;
        SetState(State.inMotion);
    }

    public void SwipeTo(LevelInfo levelInfo, bool doInstantWorld = false, bool doInstantLevel = false)
    {
        StartCoroutine(SwipeToCr(levelInfo, doInstantWorld, doInstantLevel));
    }

    private IEnumerator SwipeToCr(LevelInfo levelInfo, bool doInstantWorld, bool doInstantLevel)
    {
        // World n maps to an offset of -(n - 1) pages, so world 1 sits at x 0.
        _targetPosition = new Vector2(-_xIntervals * (levelInfo.worldNum - 1), _rectTransform.anchoredPosition.y);
        _rectTransform.DOAnchorPos(_targetPosition, 0.2f);
        
        if (doInstantWorld)
        {
            // DOComplete jumps the tween to its end, so the move is instant.
            _rectTransform.DOComplete();
        }
        
        // The lists are positioned one frame later, and OnSwipeTo fires 0.2 s after that, the same
        // length as the tween.
        yield return null;
        
        VerticalScrollable[] verticalScrollables = FindObjectsOfType<VerticalScrollable>();
        for (int i = 0; i < verticalScrollables.Length; i++)
        {
            verticalScrollables[i].SetPosition(levelInfo, doInstantLevel);
        }

        yield return new WaitForSeconds(0.2f);

        if (OnSwipeTo != null) OnSwipeTo();
    }
}
