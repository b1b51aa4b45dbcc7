/*
 * Settings screen echelon. It slides the panel from its starting position toward disappearY in
 * proportion to the swipe transition. On activation it plays the options sound and logs a settings
 * screen event.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class SettingsEchelon : Echelon
{
    public float disappearY;
    [Header("References")]
    public RectTransform panelTransform;
    private Vector2 _startPosition;

    private void Awake()
    {
        // The authored position is captured before any transition moves the panel, so it serves as
        // the fully shown position.
        _startPosition = panelTransform.anchoredPosition;
    }
    private void Start()
    {
    }
    
    public override void SetTransition(float newTransition)
    {
        base.SetTransition(newTransition);
        var alteredPanelPosition = panelTransform.anchoredPosition;
        // The transition's absolute value is used, so swiping away in either direction hides the
        // panel equally. For example, start y 0, disappearY -800 and transition -0.5 give y =
        // -400. Lerp clamps values past 1 to disappearY.
        alteredPanelPosition.y = Mathf.Lerp(_startPosition.y, disappearY, Mathf.Abs(newTransition));
        panelTransform.anchoredPosition = alteredPanelPosition;
    }

    public override void Activate(bool setActive)
    {
        base.Activate(setActive);
        // This reads isActive as left by base.Activate, not the setActive argument.
        if (isActive)
        {
            Audio.Event("ui_select_options");
            AnalyticsManager.instance.ScreenEvent("settings");
        }
    }

    private IEnumerator AppearCr()
    {
        panelTransform.DOAnchorPosY(_startPosition.y, 0.4f)
            .SetEase(Ease.OutBack);
        yield return null;
    }

    private IEnumerator DisappearCr()
    {
        panelTransform.DOAnchorPosY(disappearY, 0.4f)
            .SetEase(Ease.InBack);
        yield return null;
    }
}
