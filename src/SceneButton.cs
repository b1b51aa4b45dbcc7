/*
 * Loads a configured scene when clicked, on Escape, on a named Rewired button, or when the app is
 * paused. Click first bails out if the button is tied to another scene or a load or transition is
 * running. It then may set the current level, plays sounds, may stop the music, and asks the scene
 * loader to load.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneButton : MonoBehaviour
{
    public SceneSO gotoScene;
    public bool doesSetLevel;
    public LevelInfo levelInfo;
    public bool doTransition;
    public string triggerAudioEvent;
    public bool stopMusic;
    public bool triggerOnEscape;
    public bool triggerOnEscapeAndroidOnly;
    public bool triggerOnPause;
    public string triggerOnButton;
    public CanvasGroup canvasGroupDependent;
    public SceneSO onlyClickableInThisScene;
    private Player _player;

    private void Awake() {
        _player = ReInput.players.GetPlayer(0);
    }

    public void Click() {
        // When onlyClickableInThisScene is set, clicks are blocked unless it is the current scene.
        if (onlyClickableInThisScene && SceneBehaviour.current.mySceneSO != onlyClickableInThisScene) return;
        if (SceneLoader.instance.isWorking) return;
        if (TransitionCanvas.instance.isWorking) return;
        if (doesSetLevel) {
            CurrentLevel.SetLevel(levelInfo);
        }

        Audio.Event("ui_pop_up");
        transform.DOPunchScale(-0.1f * Vector3.one, 0.2f, 3, 0).SetUpdate(true);

        // An empty name skips the extra audio event.
        if (triggerAudioEvent != string.Empty) {
            Audio.Event(triggerAudioEvent);
        }

        if (stopMusic) {
            Audio.SetMusic(false);
        }

        SceneLoader.instance.LoadScene(gotoScene, doTransition);
    }

    private void Update() {
        if (triggerOnEscape && Input.GetKeyDown(KeyCode.Escape)) {
            // Key and button triggers are ignored while the dependent canvas group is not
            // interactable; with no group assigned, they always fire.
            if (!canvasGroupDependent || canvasGroupDependent.interactable) {
                Click();
            }
        }
        if (triggerOnButton != string.Empty && _player.GetButtonDown(triggerOnButton)) {
            if (!canvasGroupDependent || canvasGroupDependent.interactable) {
                Click();
            }
        }
    }

    private void OnApplicationPause(bool pauseStatus) {
        
        if (!triggerOnPause) return;
        // Only pausing, not resuming, triggers a click.
        if (pauseStatus) {
            Click();
        }
    }
}
