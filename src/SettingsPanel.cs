/*
 * Binds the volume sliders, mute buttons and invert toggle to PlayerPrefs and the audio system.
 * OnEnable loads the stored values, registers the handlers and pushes both volumes to audio once.
 * OnDisable removes the handlers, so each enable starts with a single set. Any slider change,
 * including one made by a mute button, saves the value and updates its audio parameter in one
 * step.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
    public Slider musicSlider;
    public Slider effectsSlider;
    public Button musicButton;
    public Button effectsButton;
    public Toggle invertToggle;
    public Button backButton;
    public Button playButton;

    /// <summary>
    /// Restored by a mute button when no nonzero value was saved this session, so a stored music
    /// value of 0 comes back as 80.
    /// </summary>
    private float _savedMusicValue   = 80;
    private float _savedEffectsValue = 80;
    
    private void OnEnable()
    {
        musicSlider.enabled = true;
        effectsSlider.enabled = true;
        
        musicSlider.value = PlayerPrefs.GetFloat("music", 100);
        effectsSlider.value = PlayerPrefs.GetFloat("effects", 100);
        
        // Values are set before the listeners are added, so loading fires no handler; the two
        // explicit calls below apply the loaded volumes instead.
        musicSlider.onValueChanged.AddListener(a => HandleChangeMusic());
        effectsSlider.onValueChanged.AddListener(a => HandleChangeEffects());
        musicButton.onClick.AddListener(HandleMusicButton);
        effectsButton.onClick.AddListener(HandleEffectsButton);
        invertToggle.onValueChanged.AddListener(HandleInvertToggle);
        HandleChangeMusic();
        HandleChangeEffects();

        // Assigned after its listener exists, so a stored state that differs from the toggle's
        // current one runs HandleInvertToggle, playing the sound and calling SetInvert.
        invertToggle.isOn = 1 == PlayerPrefs.GetInt("invert", 0);
        
        if (playButton)
        {
            playButton.Select();
        }
        
        if (backButton)
        {
            // Interactable only once LevelInfo(1, 0) is recorded as completed.
            backButton.interactable = ProgressLoaderSaver.GetLevelProgress(new LevelInfo(1, 0)).levelStats.isCompleted;
        }
    }

    private void OnDisable()
    {
        // The slider handlers are anonymous lambdas, so all listeners are cleared rather than
        // removed one by one.
        musicSlider.onValueChanged.RemoveAllListeners();
        effectsSlider.onValueChanged.RemoveAllListeners();
        musicButton.onClick.RemoveListener(HandleMusicButton);
        effectsButton.onClick.RemoveListener(HandleEffectsButton);
        invertToggle.onValueChanged.RemoveListener(HandleInvertToggle);
    }

    void HandleChangeMusic()
    {
        PlayerPrefs.SetFloat("music", musicSlider.value);
        Audio.Rtpc("rtpc_options_vol_music", musicSlider.value);
    }

    void HandleChangeEffects()
    {
        PlayerPrefs.SetFloat("effects", effectsSlider.value);
        Audio.Rtpc("rtpc_options_vol_sfx", effectsSlider.value);
    }

    void HandleMusicButton()
    {
        // At 65, a press saves 65 and sets 0, and the next press restores 65; each assignment
        // fires HandleChangeMusic, which saves the value.
        if (musicSlider.value > 0)
        {
            _savedMusicValue = musicSlider.value;
            musicSlider.value = 0;
        }
        else
        {
            musicSlider.value = _savedMusicValue;
        }
    }

    void HandleEffectsButton()
    {
        if (effectsSlider.value > 0)
        {
            _savedEffectsValue = effectsSlider.value;
            effectsSlider.value = 0;
        }
        else
        {
            effectsSlider.value = _savedEffectsValue;
        }
    }
    
    void HandleInvertToggle(bool isOn)
    {
        Audio.Event("ui_bird");
        SetInvert(isOn);
    }

    /// <summary>
    /// Static, so it can run without a panel; ShotManager is updated only if an instance exists.
    /// </summary>
    public static void SetInvert(bool setOn)
    {
        PlayerPrefs.SetInt("invert", setOn ? 1 : 0);
        if (ShotManager.instance)
        {
            ShotManager.instance.invert = setOn ? 1 : 0;
        }
    }

    public void ResetProgress()
    {
        ProgressLoaderSaver.ResetProgress();
    }

    public void UnlockAll()
    {
        ProgressLoaderSaver.UnlockAll();
    }
}
