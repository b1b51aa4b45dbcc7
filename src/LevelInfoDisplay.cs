/*
 * Shows the details of the selected level button: its silhouette, its label and, for completed
 * levels, time, real time, jump count and gems. Selections arrive through the static
 * LevelButton.OnSelectNew event, which is subscribed only while the panel is enabled. Switching
 * challenge mode, with the toggle or the Start button of the first Rewired player, redraws the
 * stats from the challenge record instead of the normal one. Every redraw also writes
 * CurrentLevel.playType, so this panel sets the global play type.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelInfoDisplay : MonoBehaviour
{
    public BlueprintToSpriteOptionsSO blueprintToSpriteOptions;
    
    [Header("Assets")]
    public Sprite gemNotCaptured;
    public Sprite gemCaptured;
    public Sprite gemSuperCaptured;
    
    [Header("References")]
    public Text levelText;
    public Image levelSilhuette;
    public Text timeText;
    public Text realTimeText;
    public Text jumpText;
    public Image[] gemImages;
    public Toggle challengeToggle;
    public GameObject challengeArea;
    public GameObject statsArea;

    private LevelButton _levelButton;

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled panel ignores selections and
        // re-enabling adds no duplicate handlers.
        LevelButton.OnSelectNew += HandleSelectLevel;
        challengeToggle.onValueChanged.AddListener(HandleToggle);
    }

    private void OnDisable()
    {
        LevelButton.OnSelectNew -= HandleSelectLevel;
        challengeToggle.onValueChanged.RemoveListener(HandleToggle);
    }

    private void Update()
    {
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Start"))
        {
            // Changing isOn raises onValueChanged, so HandleToggle runs just as it would for a
            // click.
            challengeToggle.isOn = !challengeToggle.isOn;
        }
    }

    public void HandleSelectLevel(LevelButton levelButton)
    {
        _levelButton = levelButton;
        UpdateLevelInfo();
    }
    

    private void UpdateLevelInfo()
    {
        levelSilhuette.sprite = _levelButton.silhuetteSprite;
        levelSilhuette.color = Color.white;
        // DOComplete finishes any punch that is still running, so quick repeated selections do not
        // stack scale offsets.
        levelSilhuette.transform.DOComplete();
        levelSilhuette.transform.DOPunchScale(new Vector2(-0.05f, 0.05f), 0.2f, 10);
        
        levelText.text = _levelButton.levelText.text;
        levelText.color = _levelButton.levelText.color;
        levelText.transform.DOComplete();
        levelText.transform.DOPunchScale(new Vector2(-0.05f, 0.05f), 0.2f, 10);

        // The stats follow the toggle's current state, so a new selection keeps the mode already
        // chosen.
        RedrawStats(challengeToggle.isOn);
    }

    private void HandleToggle(bool isChallengeMode)
    {
        Audio.Event("ui_challenge");
        // Before any level is selected there is nothing to redraw, but the sound still plays.
        if (!_levelButton) return;
        RedrawStats(isChallengeMode);
        _levelButton.UpdatePlayButtonSprite();
    }

    private void RedrawStats(bool isChallengeMode)
    {
        LevelProgress levelProgress = ProgressLoaderSaver.GetLevelProgress(_levelButton.levelInfo);
            
        // The toggle appears only once the normal run is completed or in developer mode; in every
        // other case the play type is forced to story.
        challengeToggle.gameObject.SetActive(levelProgress.levelStats.isCompleted || DeveloperMode.isDevMode);
        if (levelProgress.levelStats.isCompleted || DeveloperMode.isDevMode)
        {
            CurrentLevel.playType = isChallengeMode ? PlayType.challenge : PlayType.replay;
        }
        else
        {
            CurrentLevel.playType = PlayType.story;
        }

        LevelStats levelStats;
        if (isChallengeMode)
        {
            levelStats = levelProgress.levelStatsChallenge; 
        }
        else
        {
            levelStats = levelProgress.levelStats;
        }

        // This gate checks the normal record even in challenge mode. An uncompleted level hides
        // both areas, while a completed level whose challenge record is not completed shows the
        // challenge area without stats.
        if (!levelProgress.levelStats.isCompleted)
        {
            statsArea.SetActive(false);
            challengeArea.gameObject.SetActive(false);
            return;
        }
        if (levelStats.isCompleted)
        {
            statsArea.SetActive(true);
            challengeArea.gameObject.SetActive(FeaturesManager.instance.enableChallengeMode);

            statsArea.transform.DOComplete();
            statsArea.transform.DOPunchScale(new Vector2(-0.05f, 0.05f), 0.2f, 10);
            challengeArea.transform.DOComplete();
            challengeArea.transform.DOPunchScale(new Vector2(-0.05f, 0.05f), 0.2f, 10);

            timeText.text = string.Format("{0:F2}", levelStats.time);
            realTimeText.text = string.Format("{0:F2}", levelStats.realtime);
            jumpText.text = string.Format("{0}", levelStats.jumps);

            // gems is indexed by image position, so it needs at least as many entries as
            // gemImages. A super gem overrides every image whatever the individual gem flags say.
            for (int i = 0; i < gemImages.Length; i++)
            {
                gemImages[i].sprite = levelStats.gems[i] ? gemCaptured : gemNotCaptured;

                if (levelStats.superGem)
                {
                    gemImages[i].sprite = gemSuperCaptured;
                }
            }
        }
        else
        {
            statsArea.SetActive(false);
            challengeArea.gameObject.SetActive(FeaturesManager.instance.enableChallengeMode);
        }
    }

    public void Activate()
    {
        // Does nothing when no level button is selected; otherwise it punches this panel and
        // clicks the selected button.
        if (LevelButton.selectedLevelButton)
        {
            transform.DOPunchScale(-0.05f * Vector3.one, 0.2f, 10);
            LevelButton.selectedLevelButton.Click();
        }
    }
}
