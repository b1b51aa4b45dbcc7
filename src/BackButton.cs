/*
 * Sends the player back a scene with a small punch animation and a back sound. The trigger can be
 * a call to Click from the UI, the Escape key, or either of two Rewired actions on player 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class BackButton : MonoBehaviour {

    public bool doTransition;

    public string clickOnButton;

    public string clickOnButton2;

    private Player _player;

    private void Awake()
    {
        _player = ReInput.players.GetPlayer(0);
    }

    public void Click()
    {
        // Presses are ignored while SceneLoader is busy, so repeated presses during a transition
        // do not queue extra Back calls.
        if(SceneLoader.instance.isWorking) return;
        Audio.Event("ui_back");
        transform.DOPunchScale(-0.07f * Vector3.one, 0.1f);
        SceneLoader.instance.Back(doTransition);
    }

    private void Update()
    {
        // The else-if chain allows at most one Click per frame, even when several inputs fire at
        // once.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Click();
        }
        else if (clickOnButton != string.Empty
                 && _player.GetButtonDown(clickOnButton))
        {
            Click();
        }
        else if (clickOnButton2 != string.Empty
                 && _player.GetButtonDown(clickOnButton2))
        {
            Click();
        }
    }
}
