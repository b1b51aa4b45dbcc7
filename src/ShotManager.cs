/*
 * Turns touch or gamepad drags into aimed jumps for the bubble. Each Update picks touch or
 * controller mode, then runs start, hold and release steps: start records the origin, hold feeds a
 * precision and direction to Trajectory and keeps its prediction, and release calls Bubble.Jump
 * only for a normal shot with jumps left. Bubble events refill the jump counts, and the static
 * events let other code, such as ShotTimeManager, react to each step.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class ShotManager : MonoBehaviour
{
    public static event Action OnStartSwipe;
    public static event Action OnCancelSwipe;           // Called if your shot is cancelled
    public static event Action OnEndSwipe;
    public static event Action OnWrongTap;
    public static event Action OnRegainShots;
    public static event Action OnUseAllShots;
    
    public static ShotManager       instance;

    public float                    magnitude;
    public float                    controllerDedZone = 0.25f;
    [Tooltip("Minimum shot in fraction of screen height")]
    public float                    precisionFactor;             // Amount of screen swipe needed to reach max distance
    /// <summary>
    /// -1 means not yet chosen, 1 flips the drag, 0 keeps it; stored in PlayerPrefs under invert.
    /// </summary>
    public int                      invert;
    public float                    doubleJumpVelocity;
    public int                      totalNormalJumps;
    public int                      totalDoubleJumps;
    public float                    audioDragSpeedFactor;
    /// <summary>
    /// Also the size of the recent-direction window used on release.
    /// </summary>
    public int                      ignoreRenderFrames;         // In case we're flickering with acceptable distance
    public float                    minShotTime;

    [Header("References")]
    public TouchInputHandler        touchInputHandler;          // To know when we're touching the screen
    [Header("Assets")]
    public SceneSO                  mySceneSO;

    [HideInInspector]
    public bool                     isShooting;

    private PredictedShotInfo       _shotInfo;

    public bool controllerMode;
    private Vector2     _controllerInput;
    private Vector2     _currentDirectionNormalized;
    private float       _currentMagnitude;                          // Magnitude of the current touch vector
    private Vector2     _lastFrameDirection;
    private float       _dragSpeed;
    /// <summary>
    /// Inches per pixel, the reciprocal of screen DPI.
    /// </summary>
    private float       _ipd;
    private float       _startSwipeTime;
    /// <summary>
    /// Consecutive touch swipes starting in the upper half of the screen; speedSwipeCount counts
    /// consecutive swipes shorter than minShotTime.
    /// </summary>
    public int topSwipeCount;
    public int speedSwipeCount;

    private Player _player;
    
    public static readonly bool DEBUG = false;

    public Vector2 inputStartPosition { get; private set; }
    public Vector2 currentDirection { get; private set; }
    public int normalJumps { get; private set; }
    public int doubleJumps { get; private set; }
    
    private readonly List<Vector2> _renderedDirections = new List<Vector2>();

    /// <summary>
    /// Longest drag in inches before the start point is dragged along behind the finger.
    /// </summary>
    public float maxDistance = 0.50f;

    private void Awake()
    {
        _ipd = Screen.dpi;
        // DPI readings outside 25..1000, including 0 when unknown, become 150; then a maxDistance
        // of 0.5 inches equals 75 pixels.
        if (_ipd < 25 || _ipd > 1000)
        {
            _ipd = 150;
        }
        _ipd = 1f/_ipd;
        if(DEBUG) Debug.Log("DPI is "+(1f/_ipd));
        _player     = ReInput.players.GetPlayer(0);
        instance    = this;
    }

    private void OnEnable()
    {
        ResetJumps();
        Bubble.OnSpawn          += ResetJumps;
        Bubble.OnBounce         += HandleBounce;
        Bubble.OnHitWall        += HandleBirdieEndTurn;
        Bubble.OnStickSpecial   += HandleBirdieEndTurn;
        invert = PlayerPrefs.GetInt("invert", -1);
    }

    private void OnDisable()
    {
        Bubble.OnSpawn          -= ResetJumps;
        Bubble.OnBounce         -= HandleBounce;
        Bubble.OnHitWall        -= HandleBirdieEndTurn;
        Bubble.OnStickSpecial   -= HandleBirdieEndTurn;
    }
    
    private void Update()
    {
        _controllerInput = new Vector2(_player.GetAxisRaw("X"), _player.GetAxisRaw("Y"));
        
        // The stick enters controller mode only if FeaturesManager allows it; any new touch
        // switches back.
        if (!controllerMode)
        {
            if (_controllerInput.magnitude > controllerDedZone)
            {
                controllerMode = FeaturesManager.instance.allowControllerInput;
            }
        }
        else
        {
            if (touchInputHandler.touchState == TouchInputHandler.TouchState.down)
            {
                controllerMode = false;
            }
        }

        // In controller mode down and drag share one test, so the start and hold blocks both run
        // on a swipe's first frame; the swipe ends when A is pressed or the stick returns inside
        // the dead zone.
        bool touchDown = (!controllerMode && touchInputHandler.touchState == TouchInputHandler.TouchState.down) || (controllerMode && _controllerInput.magnitude > controllerDedZone && !_player.GetButton("A"));
        bool touchDrag = (!controllerMode && touchInputHandler.touchState == TouchInputHandler.TouchState.touching) || (controllerMode && _controllerInput.magnitude > controllerDedZone && !_player.GetButton("A"));
        bool touchUp = (!controllerMode && touchInputHandler.touchState == TouchInputHandler.TouchState.up) || (controllerMode && (_player.GetButton("A") || _controllerInput.magnitude < controllerDedZone));
        
        // Start the swipe
        if (touchDown && !isShooting && SceneBehaviour.current.mySceneSO == mySceneSO)
        {
            
            if (OnStartSwipe != null) OnStartSwipe();
            
            // Controller aiming ignores this point, since UpdateInteraction reads the direction
            // from the stick.
            inputStartPosition  = controllerMode ? - 1000 * Vector2.one : touchInputHandler.touchPosition;
            _lastFrameDirection = inputStartPosition;
            
            UpdateInteraction();

            // Make sure we don't let go and hold again
            isShooting = true;

            Audio.Event("i_drag_begin");

            _shotInfo = new PredictedShotInfo {shotType = ShotType.notLegal};
            _startSwipeTime = Time.unscaledTime;
            
            // Touch swipes starting above mid-screen extend the streak; anything else resets it.
            if (!controllerMode)
            {
                if (inputStartPosition.y > Screen.height / 2f)
                {
                    topSwipeCount++;
                }
                else
                {
                    topSwipeCount = 0;
                }
            }
            else
            {
                topSwipeCount = 0;
            }
        }

        // Hold
        if (touchDrag && isShooting)
        {
            UpdateInteraction();

            if (_currentMagnitude > 0f)
            {
                Trajectory.instance.SetPrecision(Mathf.Clamp01(_currentMagnitude / (precisionFactor * Screen.width)));
                _shotInfo = Trajectory.instance.Render(Bubble.instance.transform.position, _currentDirectionNormalized * magnitude);

                _renderedDirections.Add(_currentDirectionNormalized);
                // The window keeps at most ignoreRenderFrames directions and release fires the
                // oldest; e.g. at 3 the oldest of the last three drag frames, at 0 the live aim.
                if (_renderedDirections.Count > ignoreRenderFrames)
                {
                    _renderedDirections.RemoveAt(0);
                }
            }
            else
            {
                Trajectory.instance.StopRender();
            }
        }
        else if (touchUp && isShooting)
        {
            if(_renderedDirections.Count>0)
            {
                _currentDirectionNormalized = _renderedDirections[0];
                _renderedDirections.Clear();
                _shotInfo = Trajectory.instance.Render(Bubble.instance.transform.position, _currentDirectionNormalized * magnitude);
            }
            
            EndSwipe();
            bool shootSuccess = false;
            // On a controller, letting the stick fall back inside the dead zone cancels; only
            // pressing A with the stick held fires.
            if (!controllerMode || _controllerInput.magnitude >= controllerDedZone)
            {
                if (_shotInfo.shotType == ShotType.normal && normalJumps > 0)
                {
                    shootSuccess = Bubble.instance.Jump(_currentDirectionNormalized * magnitude);

                    // A jump is used up whenever Jump is called, whatever it returns, and
                    // OnUseAllShots is raised each time.
                    normalJumps--;
                    if (OnUseAllShots != null) OnUseAllShots();
                }
            }
            
            // True locks the arc coefficients for Trajectory.GetExpectedYPosition, so only a fired
            // shot is locked.
            Trajectory.instance.StopRender(shootSuccess);

            if (!shootSuccess)
            {
                if (!controllerMode || _controllerInput.magnitude >= controllerDedZone)
                {
                    Audio.Event("i_drag_error");
                }
                if (OnCancelSwipe != null) OnCancelSwipe();
            }

            if(DEBUG) Debug.LogFormat("Aimtime {0}", Time.unscaledTime - _startSwipeTime);
            // Aim time uses unscaled time, so slow motion does not stretch it.
            if (Time.unscaledTime - _startSwipeTime < minShotTime)
            {
                speedSwipeCount++;
            }
            else
            {
                speedSwipeCount = 0;
            }
        }
    }

    private void UpdateInteraction()
    {
        if (!controllerMode)
        {
            currentDirection = touchInputHandler.touchPosition - inputStartPosition;

            if (DEBUG) Debug.Log(touchInputHandler.touchPosition);
            // Push input start position if necessary
            if (touchInputHandler.touchPosition.x < 3 && Input.GetAxisRaw("Mouse X")<0)
            {
                // At a screen edge, while the mouse still moves outward, the start point shifts
                // the other way so the drag keeps growing; e.g. a Mouse X of -2 at the left edge
                // adds 2 to the start x.
                inputStartPosition -= Vector2.right * Input.GetAxisRaw("Mouse X");
            }
            else if (touchInputHandler.touchPosition.x > Screen.width - 3 && Input.GetAxisRaw("Mouse X")>0)
            {
                inputStartPosition -= Vector2.right* Input.GetAxisRaw("Mouse X");
            }
            if (touchInputHandler.touchPosition.y < 3 && Input.GetAxisRaw("Mouse Y")<0)
            {
                inputStartPosition -= Vector2.up * Input.GetAxisRaw("Mouse Y");
            }
            else if (touchInputHandler.touchPosition.y > Screen.height - 3 && Input.GetAxisRaw("Mouse Y")>0)
            {
                inputStartPosition -= Vector2.up * Input.GetAxisRaw("Mouse Y");
            }
        }
        else
        {
            // Stick deflection is scaled to pixel-like units so the same precision, cap and audio
            // maths apply.
            currentDirection = _controllerInput * 1000;
        }
        _currentMagnitude = currentDirection.magnitude;

        // Handle inverting
        if (invert == -1 && _currentMagnitude > 0)
        {
            // The first non-zero drag decides: pulling down and left picks 1, anything else 0, and
            // PlayerPrefs keeps the choice.
            invert = currentDirection.x < 0 && currentDirection.y < 0 ? 1 : 0;
            PlayerPrefs.SetInt("invert", invert);
        }
        if (invert == 1)
        {
            currentDirection *= -1f;
        }

        _currentDirectionNormalized     = currentDirection / _currentMagnitude;

        // Set distance cap
        if (_currentMagnitude * _ipd > maxDistance)
        {
            // Beyond maxDistance inches the start point is pulled along the direction so the next
            // frame's vector is maxDistance long; the sign term undoes the inversion flip. E.g. at
            // 200 DPI with the default 0.5, a 150-pixel drag leaves the start 100 pixels behind.
            inputStartPosition = touchInputHandler.touchPosition - _currentDirectionNormalized * maxDistance / _ipd * (invert == 1 ? -1 : 1);
        }

        // Audio
        _dragSpeed  = (currentDirection - _lastFrameDirection).magnitude;
        // Drag speed is the per-frame change of the aim vector; a hidden bubble silences it.
        if (Bubble.instance.isHidden)
        {
            Audio.Rtpc("rtpc_drag_velocity", 0f);
        }
        else
        {
            Audio.Rtpc("rtpc_drag_velocity", _dragSpeed * audioDragSpeedFactor);
        }
        
        _lastFrameDirection = currentDirection;
    }
    
    // Handle basic double jump
    private void HandleBounce(Vector2 normal)
    {
        ResetJumps();
    }

    /// <summary>
    /// OnRegainShots fires only if normal jumps were below the total before the refill.
    /// </summary>
    public void ResetJumps()
    {
        bool hasRegained = normalJumps < totalNormalJumps;
        doubleJumps     = totalDoubleJumps;
        normalJumps     = totalNormalJumps;
        if (hasRegained)
        {
            if (OnRegainShots != null) OnRegainShots();
        }
    }

    public void EndSwipe()
    {
        Audio.Rtpc("rtpc_drag_velocity", 0f);
        if (OnEndSwipe != null) OnEndSwipe();
        isShooting = false;
    }

    private void HandleBirdieEndTurn()
    {
        ResetJumps();
    }
}
