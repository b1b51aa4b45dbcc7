/*
 * Switches Unity's global time between regular, slow and stopped in response to swipe and bubble
 * events. Starting a swipe enters slow motion when jumps remain and the bubble is visible;
 * otherwise Update keeps polling until jumps return. Ending a swipe or a bubble death returns to
 * regular time, and while stopped none of these handlers change anything until
 * StartStopTime(false). GetDeltaTime lets other code pick scaled, unscaled or counter-scaled time.
 */
using System;
using DG.Tweening;
using UnityEngine;

// Handles ingame time manipulations
public class ShotTimeManager : MonoBehaviour
{
    public static event Action OnEnterSlomo;

    public static ShotTimeManager instance;
    public float                  currentTimeScale { get; private set; }
    public float                  currentReverseTimeScale { get; private set; }
    public float                  slowTimeScale;

    private TimeScale _currentTimeScale;
    private float _normalTimeScale;
    private float _normalFixedStep;
    private bool _lookForJumps;

    public enum TimeScale
    {
        regular,
        slow,
        stop
    }

    private void Awake()
    {
        instance               = this;
        // The scales found at Awake are what regular mode restores.
        _normalTimeScale       = Time.timeScale;
        _normalFixedStep       = Time.fixedDeltaTime;
        currentTimeScale        = _normalTimeScale;
        currentReverseTimeScale = slowTimeScale;
    }

    private void OnEnable()
    {
        ShotManager.OnStartSwipe += CheckForSlomo;
        ShotManager.OnEndSwipe += HandleEndDrag;
        Bubble.OnDie += HandleDie;
    }

    private void OnDisable()
    {
        ShotManager.OnStartSwipe -= CheckForSlomo;
        ShotManager.OnEndSwipe -= HandleEndDrag;
        Bubble.OnDie -= HandleDie;
        // Disabling also leaves slow motion so the global scale is not left lowered.
        HandleDie();
    }

    private void Update()
    {
        if (_lookForJumps && ShotManager.instance.normalJumps > 0)
        {
            // Polling covers a swipe started with no jumps left: slow motion begins on the frame a
            // jump is regained.
            CheckForSlomo();
        }
    }

    // We need an immediate reaction
    private void CheckForSlomo()
    {
        if (_currentTimeScale == ShotTimeManager.TimeScale.stop) return;

        if (ShotManager.instance.normalJumps > 0 && !Bubble.instance.isHidden)
        {
            SetTimeScale(TimeScale.slow);
            _lookForJumps = false;
        }
        // Start looking
        else
        {
            _lookForJumps = true;
        }
    }

    private void HandleDie()
    {
        if (_currentTimeScale == ShotTimeManager.TimeScale.stop) return;

        if (_currentTimeScale == TimeScale.slow)
        {
            SetTimeScale(TimeScale.regular);
            // Only slow motion is undone; dying re-arms polling so slow motion can return once
            // jumps are available.
            _lookForJumps = true;
        }
    }

    private void HandleEndDrag()
    {
        if (_currentTimeScale == ShotTimeManager.TimeScale.stop) return;

        SetTimeScale(TimeScale.regular);
        _lookForJumps = false;
    }

    private void SetTimeScale(TimeScale newTimeScale)
    {
        switch (newTimeScale)
        {
            case TimeScale.regular:
                Audio.Event("lvl_slomo_stop");
                Time.timeScale          = _normalTimeScale;
                Time.fixedDeltaTime     = _normalFixedStep;
                currentTimeScale        = Time.timeScale;
                currentReverseTimeScale = slowTimeScale;
                break;
            case TimeScale.slow:
                Audio.Event("lvl_slomo_start");
                Time.timeScale          = slowTimeScale;
                // Fixed step shrinks with the scale so physics keeps the same real-time rate; e.g.
                // 0.02 at scale 0.25 becomes 0.005 scaled seconds, still 0.02 real seconds. It
                // multiplies the current step, not _normalFixedStep.
                Time.fixedDeltaTime     *= slowTimeScale;
                currentTimeScale        = Time.timeScale;
                // The reverse scale is the normal scale while slow and slowTimeScale otherwise, so
                // reverse time runs faster than the world during slow motion.
                currentReverseTimeScale = _normalTimeScale;
                if(OnEnterSlomo != null) OnEnterSlomo();
                break;
            case TimeScale.stop:
                Time.timeScale          = 0f;
                Time.fixedDeltaTime     = 0f;
                currentTimeScale        = Time.timeScale;
                currentReverseTimeScale = slowTimeScale;
                break;
            default:
                throw new ArgumentOutOfRangeException("newTimeScale", newTimeScale, null);
        }

        _currentTimeScale = newTimeScale;
    }

    public void StartStopTime(bool doStop)
    {
        SetTimeScale(doStop ? TimeScale.stop : TimeScale.regular);
    }

    public float GetDeltaTime(TimeScaleResponse response)
    {
        if (_currentTimeScale == ShotTimeManager.TimeScale.stop)
        {
            return 0f;
        }
        
        switch (response)
        {
            case TimeScaleResponse.regular:
                return Time.deltaTime;
            case TimeScaleResponse.none:
                return Time.unscaledDeltaTime;
            case TimeScaleResponse.reverse:
                // E.g. with slowTimeScale 0.25: a quarter of real time in regular mode, full real
                // time during slow motion.
                return instance.currentReverseTimeScale * Time.unscaledDeltaTime;
            default:
                return 0f;
        }
    }
}
