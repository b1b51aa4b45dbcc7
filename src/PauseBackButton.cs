/*
 * Closes the pause panel on a click, or on Escape, Start or B from the first Rewired player. It
 * plays a sound and a shrink punch, waits for the panel to slide out, then asks the scene loader
 * to go back.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;

public class PauseBackButton : MonoBehaviour
{
    public PauseAnimation pauseAnimation;
    private Player _player;

    private void Awake() {
        _player = ReInput.players.GetPlayer(0);
    }

    public void Click() {
        StartCoroutine(ClickCr());
    }

    private System.Collections.IEnumerator ClickCr() {

        Audio.Event("ui_pop_up");
        transform.DOPunchScale(-0.1f * Vector3.one, 0.2f, 3, 0).SetUpdate(true);

        yield return pauseAnimation.AnimateOutCr();
        SceneLoader.instance.Back();
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) || _player.GetButtonDown("Start") || _player.GetButtonDown("B")) {
            Click();
        }
    }
}
