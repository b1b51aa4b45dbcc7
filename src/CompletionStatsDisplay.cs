/*
 * Fills in the level-complete panel from the stats recorder, then reveals the new results one at a
 * time once the pause panel has slid in. OnEnable sets the static text and sprites and subscribes
 * DoStats to the panel's OnAppeared; OnDisable removes that handler. The coroutine swaps in
 * captured gem sprites and best-result badges, each after a short wait and with a scale pop and a
 * sound. Last, it shows the challenge images when the level was played as a challenge.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CompletionStatsDisplay : MonoBehaviour
{
    [Header("Assets")]
    public Sprite gemNotCaptured;
    public Sprite gemPreviouslyCaptured;
    public Sprite gemCaptured;
    public Sprite gemSuper;
    public Sprite bestTimeSprite;
    public Sprite bestRealtimeSprite;
    public Sprite bestJumpsSprite;
    public Sprite[] worldSprites;

    [Header("References")]
    public Text titleText;
    public Image worldImage;
    public Text timeText;
    public Image timeImage;
    public Text realTimeText;
    public Image realtimeImage;
    public Text jumpText;
    public Image jumpImage;
    public Image[] gemImages;
    public Image[] challangeImages;
    public Button nextLevelButton;
    public PauseAnimation pauseAnimation;

    private LevelStats _currentStats;
    private LevelStats _previousStats;
    private LevelStats _bestStats;
    public int bestFontSize = 60;

    private void OnEnable() {
        _currentStats = StatsRecorder.currentStats;
        _previousStats = StatsRecorder.previousStats;

        // An incomplete run leaves the panel untouched and never subscribes, so no reveal runs.
        if (!_currentStats.isCompleted) return;

        pauseAnimation.OnAppeared += DoStats;

        // The best stats come from saved progress: the challenge record in challenge play, and the
        // normal record otherwise.
        _bestStats = CurrentLevel.playType == PlayType.challenge ?
            ProgressLoaderSaver.GetLevelProgress(CurrentLevel.levelInfo).levelStatsChallenge :
            ProgressLoaderSaver.GetLevelProgress(CurrentLevel.levelInfo).levelStats;

        worldImage.sprite = worldSprites[CurrentLevel.levelInfo.worldNum];

        // Each line reads current / best, with the best part in its own colour and at
        // bestFontSize. A time of 12.3456 against a best of 11.2 shows as 12.35 / 11.20.
        timeText.text = string.Format("{0:F2}<color=#53B2FF> /</color> <size={1}><color=#FDF992>{2:F2}</color></size>", _currentStats.time, bestFontSize, _bestStats.time);
        realTimeText.text = string.Format("{0:F2}<color=#53B2FF> /</color> <size={1}><color=#FDF992>{2:F2}</color></size>", _currentStats.realtime, bestFontSize, _bestStats.realtime);
        jumpText.text = string.Format("{0}<color=#53B2FF> /</color> <size={1}><color=#FDF992>{2}</color></size>", _currentStats.jumps, bestFontSize, _bestStats.jumps);
        nextLevelButton.interactable = CurrentLevel.CheckNextLevel();
        nextLevelButton.Select();

        // Gems captured in earlier runs get the previous-capture sprite up front. The gem arrays
        // are read at every gemImages index, so they must be at least as long as gemImages.
        for (int a = 0; a < gemImages.Length; a++) {
            if (_previousStats.gems[a]) {
                gemImages[a].sprite = gemPreviouslyCaptured;
            }
        }
    }
    private void OnDisable() {
        pauseAnimation.OnAppeared -= DoStats;
    }

    private void DoStats() {
        StartCoroutine(DoStatsCr());
    }

    private IEnumerator DoStatsCr() {
        if (!_currentStats.isCompleted) yield break;

        // In a super gem run, every gem captured this run uses the super sprite.
        var captureSprite = _currentStats.superGem ? gemSuper : gemCaptured;
        for (int a = 0; a < gemImages.Length; a++) {
            if (_currentStats.gems[a]) {
                // The 0.18 s wait before each reveal staggers them. Each image starts at 1.6 scale
                // and eases back to 1.
                yield return new WaitForSeconds(0.18f);
                gemImages[a].sprite = captureSprite;
                gemImages[a].transform.localScale = Vector3.one * 1.6f;
                gemImages[a].transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
                Audio.Event("heart_count");
            }
        }

        // The time badge shows when the current time equals the saved best within 0.0001. The
        // realtime check below works the same way.
        if (Mathf.Abs(_currentStats.time - _bestStats.time) < 0.0001f) {
            yield return new WaitForSeconds(0.18f);
            timeImage.sprite = bestTimeSprite;
            timeImage.transform.localScale = Vector3.one * 1.6f;
            timeImage.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
            Audio.Event("heart_count");
        }

        if (Mathf.Abs(_currentStats.realtime - _bestStats.realtime) < 0.0001f) {
            yield return new WaitForSeconds(0.18f);
            realtimeImage.sprite = bestRealtimeSprite;
            realtimeImage.transform.localScale = Vector3.one * 1.6f;
            realtimeImage.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
            Audio.Event("heart_count");
        }
        
        // Jumps use a different test: the badge shows only when this run used fewer jumps than the
        // previous stats.
        if (_currentStats.jumps < _previousStats.jumps) {
            yield return new WaitForSeconds(0.18f);
            jumpImage.sprite = bestJumpsSprite;
            jumpImage.transform.localScale = Vector3.one * 1.6f;
            jumpImage.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
            Audio.Event("heart_count");
        }

        // Challenge play waits 0.2 s, then shakes and punches each challenge image with a sound.
        // In other play types the images are only disabled.
        if (CurrentLevel.playType == PlayType.challenge) {
            yield return new WaitForSeconds(0.2f);
        }
            
        for (int a = 0; a < challangeImages.Length; a++) {
            challangeImages[a].enabled = CurrentLevel.playType == PlayType.challenge;
            if (CurrentLevel.playType == PlayType.challenge) {
                challangeImages[a].transform.DOShakePosition(0.4f, 10f, 20);
                challangeImages[a].transform.DOPunchScale(0.1f * Vector3.one, 0.2f, 10);
                Audio.Event("ui_var_interact");
            }
        }
    }
}
