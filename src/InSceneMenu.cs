/*
 * Main menu scene state. After waiting one frame it toggles the menu canvas and ymerStuff. When
 * shown, it sets the audio, starts clearing the transition without waiting for it, raises
 * OnSetVisible and activates the PC reminder. When hidden, it clears the EventSystem selection.
 */
using System;
using System.Collections;
using UnityEngine;

public class InSceneMenu : InScene
{
    public static Action OnSetVisible;
    public GameObject canvas;
    public GameObject ymerStuff;
    public PcReminder pcReminder;

    public override Coroutine SetVisibility(bool setVisible)
    {
        return StartCoroutine(SetVisibilityCr(setVisible));
    }

    IEnumerator SetVisibilityCr(bool setVisible)
    {
        yield return null;
        
        canvas.SetActive(setVisible);
        ymerStuff.SetActive(setVisible);

        
        if (setVisible)
        {
            Audio.State("state_world", "ymers_garden");
            Audio.SetMusic(true);
            
            TransitionCanvas.instance.ActivateTransition(false);
            if (OnSetVisible != null)
                OnSetVisible();

            pcReminder.gameObject.SetActive(true);
        }
        else
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        }
    }
}
