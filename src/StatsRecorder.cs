using UnityEngine;

// Records the current try and, on a win, saves it and keeps what was best before
public class StatsRecorder : MonoBehaviour
{
    public static LevelStats currentStats = new LevelStats(true);
    public static LevelStats previousStats = new LevelStats(true);

    private bool _isRecording;

    private void OnEnable()
    {
        Bubble.OnSpawn += HandleSpawn;
        ShotManager.OnUseAllShots += HandleJump;
        WinZone.OnPreWinLevel += HandleWin;
    }

    private void OnDisable()
    {
        Bubble.OnSpawn -= HandleSpawn;
        ShotManager.OnUseAllShots -= HandleJump;
        WinZone.OnPreWinLevel -= HandleWin;
    }

    private void HandleSpawn()
    {
        currentStats = new LevelStats(true);
        _isRecording = true;
    }

    private void HandleJump()
    {
        currentStats.jumps++;
    }

    private void Update()
    {
        // The clock runs only while the level is the scene on top and not fully covered
        if (!_isRecording || !(SceneBehaviour.current.inScene is InSceneLevel) || TransitionCanvas.instance.canvasGroup.alpha >= 1) return;
        currentStats.time += Time.deltaTime;
        currentStats.realtime += Time.unscaledDeltaTime;
    }

    private void HandleWin()
    {
        _isRecording = false;
        currentStats.isCompleted = true;
        previousStats = ProgressLoaderSaver.CompleteLevel(CurrentLevel.levelInfo, currentStats, CurrentLevel.playType == PlayType.challenge);
    }
}
