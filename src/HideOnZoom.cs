/*
 * Fades a CanvasGroup and an optional Button with the level flow: it starts invisible, fades in
 * over 0.2 seconds when a Bubble spawns, and fades out, no longer interactable, when WinZone
 * raises OnPreWinLevel. The game events are subscribed only while enabled, but the developer
 * hide-UI event stays subscribed from Awake until destruction. While that developer flag is set,
 * every fade method returns early.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HideOnZoom : MonoBehaviour
{
    public Button button;
    
    private CanvasGroup _canvasGroup;
    
    private bool _isDevDisabled;
    
    void Awake ()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.alpha = 0;
        DeveloperMode.OnHideUI += HandleHideUi;
    }

    void OnDestroy()
    {
        DeveloperMode.OnHideUI -= HandleHideUi;
    }

    void OnEnable()
    {
        WinZone.OnPreWinLevel += FadeOut;
        Bubble.OnSpawn += FadeIn;
    }

    void OnDisable()
    {
        WinZone.OnPreWinLevel -= FadeOut;
        Bubble.OnSpawn -= FadeIn;
        
        // Resets to invisible so a re-enabled object stays hidden until the next spawn.
        _canvasGroup.alpha = 0;
    }
    
    private void FadeIn()
    {
        if(_isDevDisabled) return;
        
        _canvasGroup.interactable = true;
        if(button)
            button.interactable = true;
        _canvasGroup.DOFade(1, 0.2f);
    }
    
    private void FadeInInstant()
    {
        if(_isDevDisabled) return;
        
        _canvasGroup.interactable = true;
        if(button)
            button.interactable = true;
        _canvasGroup.alpha = 1;
    }
    
    private void FadeOut()
    {
        if(_isDevDisabled) return;
        
        _canvasGroup.interactable = false;
        if(button)
            button.interactable = false;
        _canvasGroup.DOFade(0, 0.2f);
    }
    
    private void FadeOutInstant()
    {
        if(_isDevDisabled) return;
        
        _canvasGroup.interactable = false;
        if(button)
            button.interactable = false;
        _canvasGroup.alpha = 0;
    }

    private void HandleHideUi(bool doHide)
    {
        _isDevDisabled = doHide;
        // Sets alpha directly and leaves interactable as the last fade left it.
        _canvasGroup.alpha = (doHide ? 0 : 1);
    }
}
