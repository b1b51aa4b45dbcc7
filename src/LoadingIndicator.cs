/*
 * Shows a filling bar when a screen transition stays active for more than two seconds. It follows
 * the transition canvas's fade, activate and deactivate events. It records when the transition
 * became active and lets Update reveal the object and grow the fill from there.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingIndicator : MonoBehaviour
{
    public TransitionCanvas transitionCanvas;
    public GameObject gameObjectToControl;
    public Image filledImage;
    public Image frameImage;

    
    private Sequence _sequence;
    private float _startTime;
    private bool _isTransitionActive;

    private void Awake() {
        transitionCanvas.OnActivate += HandleTransitionActivate;
        transitionCanvas.OnDeactivate += HandleTransitionDeactivate;
        transitionCanvas.OnStartFade += HandleTransitionStartFade;

        gameObjectToControl.SetActive(false);
    }

    /// <summary>
    /// Fading in recolours the frame and fill with the current backup colour. Fading out stops the
    /// Update growth and shows the fill as full.
    /// </summary>
    private void HandleTransitionStartFade(bool isActivate) {
        if (!isActivate) {
            _isTransitionActive = false;
            filledImage.fillAmount = 1f;
        } else {
            frameImage.color = ColorManager.instance.GetCurrentColor("backup");
            filledImage.color = ColorManager.instance.GetCurrentColor("backup");
        }
    }

    private void HandleTransitionActivate() {
        _startTime = Time.unscaledTime;
        _isTransitionActive = true;
    }

    /// <summary>
    /// Deactivation hides the bar and empties the fill for the next transition.
    /// </summary>
    private void HandleTransitionDeactivate() {
        gameObjectToControl.SetActive(false);
        filledImage.fillAmount = 0f;
    }

    private void Update() {
        if (_isTransitionActive && _startTime + 2f < Time.unscaledTime) {
            gameObjectToControl.SetActive(true);
            // The fill grows by 0.15 per unscaled second after the two-second delay. At 4 s it
            // reads 0.3, and it reaches 1 about 6.7 s past the delay, since Image clamps
            // fillAmount to 0..1.
            filledImage.fillAmount = (Time.unscaledTime - (_startTime + 2f)) * 0.15f;
        }
    }
}
