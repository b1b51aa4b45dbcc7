/*
 * End scene state. Becoming visible sets the music state and waits for the transition to clear.
 * HitBottom loads the main menu scene one frame later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InSceneEnd : InScene
{
    public SceneSO mainMenuScene;
    
    private bool _isFadingOut;
    
    public override Coroutine SetVisibility(bool setVisible)
    {
        return StartCoroutine(SetVisibilityCr(setVisible));
    }

    IEnumerator SetVisibilityCr(bool setVisible)
    {
        if (setVisible)
        {
            Audio.State("state_world", "falling_in_love");
            yield return TransitionCanvas.instance.ActivateTransition(false);
        }

        yield return null;
    }

    public void HitBottom()
    {
        // The flag makes repeated hits start the load only once.
        if(_isFadingOut)
            return;
        
        _isFadingOut = true;
        StartCoroutine(FadeOutCr());
    }

    IEnumerator FadeOutCr()
    {
        yield return null;
        
        SceneLoader.instance.LoadScene(mainMenuScene);
    }
}
