/*
 * ActivateTransition records the wanted state and starts a fade coroutine that callers can wait
 * on. Asking again for the state already wanted returns the fade still running, or null once it is
 * done. Fades wait on isWorking, so only one runs at a time. Each fade raises OnStartFade when it
 * begins and OnActivate or OnDeactivate when it ends. The second flag shows loading emojis for the
 * current level on the way in; the next fade out removes them.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

// The full-screen cover that hides scene switches
public class TransitionCanvas : MonoBehaviour
{
    public static TransitionCanvas instance;

    public event Action<bool> OnStartFade;
    public event Action OnActivate;
    public event Action OnDeactivate;

    public float fadeTime = 0.3f;
    [Header("References")]
    public CanvasGroup canvasGroup;
    public LoadingEmojisController loadingEmojisController;

    public bool isWorking { get; private set; }

    private bool _isTargetActive;
    private bool _isShowingEmojis;
    private Coroutine _fade;

    private void Awake()
    {
        instance = this;
        // Starts uncovered, matching the initial target of false.
        canvasGroup.alpha = 0;
    }

    public Coroutine ActivateTransition(bool activate, bool second = false)
    {
        if (activate == _isTargetActive)
        {
            // A repeated request gets the running fade, so it waits for the same fade.
            return isWorking ? _fade : null;
        }
        _isTargetActive = activate;
        _fade = StartCoroutine(FadeCr(activate, second));
        return _fade;
    }

    private IEnumerator FadeCr(bool activate, bool second)
    {
        // Waits for an earlier fade to finish.
        while (isWorking)
        {
            yield return null;
        }
        isWorking = true;
        if (OnStartFade != null) OnStartFade(activate);
        if (activate && second)
        {
            _isShowingEmojis = true;
            loadingEmojisController.Activate(CurrentLevel.levelInfo);
        }
        else if (!activate && _isShowingEmojis)
        {
            _isShowingEmojis = false;
            loadingEmojisController.Deactivate();
        }

        // SetUpdate(true) runs the DOTween fade on unscaled time, so it still runs while the time
        // scale is 0.
        yield return canvasGroup.DOFade(activate ? 1 : 0, fadeTime).SetUpdate(true).WaitForCompletion();

        // isWorking is cleared before the end events, so a fade asked for from a handler starts
        // without waiting.
        isWorking = false;
        if (activate)
        {
            if (OnActivate != null) OnActivate();
        }
        else
        {
            if (OnDeactivate != null) OnDeactivate();
        }
    }
}
