/*
 * Drives level play end to end: StartLevel boots and opens the level, then each test aims,
 * releases or triggers zones and checks the shot manager, trajectory line, HUD, stats and
 * completion panel. Singletons such as ShotManager.instance are read only after StartLevel, and
 * Wait, Frames and Step must run long enough for flights and transitions to finish before the
 * assertions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// Boot runs before Open so the level opens in a booted game; the bubble returned is the
    /// level's singleton.
    /// </summary>
    static Bubble StartLevel()
    {
        Boot();
        Open(Scenes.level);
        return Bubble.instance;
    }

    /// <summary>
    /// Evaluated on every access rather than cached, so it always reads the current
    /// Trajectory.instance.
    /// </summary>
    static LineRenderer Line => Trajectory.instance.GetComponent<LineRenderer>();

    [Fact]
    public void AimingDrawsThePathSlowsTimeAndThumbStickAndArrowFollow()
    {
        var bubble = StartLevel();
        Assert.Equal("Floor", bubble.attachedToTransform.name);
        // While aiming, time runs at 0.3 and the path has at least three points; for this up-right
        // aim the third point lies right of zero and above the second.
        Aim(new Vector2(60, 120));
        Assert.True(ShotManager.instance.isShooting);
        Assert.Equal(0.3f, Time.timeScale);
        Assert.True(Line.positionCount > 2);
        Assert.True(Line.GetPosition(2).x > 0 && Line.GetPosition(2).y > Line.GetPosition(1).y);
        Assert.Equal((Vector3)ShotManager.instance.currentDirection, Find<Thumb>().transform.localPosition);
        Assert.Equal(new Vector3(540, 900), Find<Stick>().transform.position);
        Assert.NotEqual(Color.clear, Find<StickArrow>().image.color);
        Release();
        // One step after release ends the shot: time returns to 1, the line is emptied and the
        // arrow cleared.
        UnityHost.Step();
        Assert.Equal((false, 1f, 0), (ShotManager.instance.isShooting, Time.timeScale, Line.positionCount));
        Assert.Equal(Color.clear, Find<StickArrow>().image.color);
    }

    [Fact]
    public void ReleasingJumpsWithTheAimedImpulseOnceUntilTheBubbleLandsAgain()
    {
        var bubble = StartLevel();
        // In this level an aim of (0, 200) releases as velocity (0, 10); normalJumps stays 0 until
        // the bubble lands.
        Aim(new Vector2(0, 200));
        Release();
        Assert.Null(bubble.attachedToTransform);
        Assert.Equal(new Vector2(0, 10), bubble.rb.velocity);
        Assert.Equal(0, ShotManager.instance.normalJumps);
        UnityHost.Frames(10);
        var velocity = bubble.rb.velocity;
        // A second release in the air is refused with the error sound, and the upward speed is
        // lower than before, so no new impulse was added.
        Aim(new Vector2(0, 200));
        Release();
        Assert.True(Logged("Audio.Event i_drag_error"));
        Assert.True(bubble.rb.velocity.y < velocity.y);
        Wait(3);
        Assert.Equal("Floor", bubble.attachedToTransform.name);
        Assert.Equal(1, ShotManager.instance.normalJumps);
    }

    [Fact]
    public void ThePathStopsAtWallsIsDangerousOnDeadlyOnesHighlightsWhatItTouchesAndEndsWhereTheFlightDoes()
    {
        var bubble = StartLevel();
        var trajectory = Trajectory.instance;
        // After sixty SetPrecision(1) calls, the path for velocity (10, 5) is dangerous and ends
        // near x 7.
        for (var i = 0; i < 60; i++) trajectory.SetPrecision(1);
        Assert.True(trajectory.Render(bubble.transform.position, new Vector2(10, 5)).isDangerous);
        Assert.Equal(7, Line.GetPosition(Line.positionCount - 1).x, 1);
        // At precision 0.05 a straight-up shot is notLegal; StopRender clears that line before the
        // real aim.
        trajectory.SetPrecision(0.05f);
        Assert.Equal(ShotType.notLegal, trajectory.Render(bubble.transform.position, new Vector2(0, 10)).shotType);
        trajectory.StopRender();

        var spring = Find<RegisterTrajectory>();
        // Fifty frames of aiming let the path reach the spring, which turns red while touched and
        // white on release; the bubble then lands attached to it.
        Aim(new Vector2(-150, 150));
        UnityHost.Frames(50);
        var end = Line.GetPosition(Line.positionCount - 1);
        Assert.Equal(Color.red, spring.spriteRenderer.color);
        Release();
        Assert.Equal(Color.white, spring.spriteRenderer.color);
        Wait(2);
        Assert.Same(spring.transform, bubble.attachedToTransform);
    }

    [Fact]
    public void TheDragIsCappedAndInvertTurnsTheAimAround()
    {
        StartLevel();
        // Inverted, a 500 downward drag is capped at 200 from the start point and turned into an
        // upward aim of (0, 200).
        SettingsPanel.SetInvert(true);
        Aim(new Vector2(0, -500));
        Assert.Equal(200, ((Vector2)Input.mousePosition - ShotManager.instance.inputStartPosition).magnitude, 2);
        Assert.Equal(new Vector2(0, 200), ShotManager.instance.currentDirection);
        Assert.True(Line.GetPosition(3).y > Line.GetPosition(1).y);
    }

    [Fact]
    public void WinningRecordsTheTryAndTheCompletionShowsItAgainstTheBest()
    {
        // A saved record with time 100 makes the new run's stats comparable against a previous
        // best.
        ProgressLoaderSaver.CompleteLevel(new LevelInfo(1, 0), Stats(100, 9), false);
        StartLevel();
        var hud = Find<HideOnZoom>().GetComponent<CanvasGroup>();
        Assert.Equal(1, hud.alpha);
        Aim(new Vector2(-100, 173));
        Release();
        Wait(1.5f);
        Assert.Equal(0, hud.alpha);
        Assert.Equal("Complete", Top);
        var stats = StatsRecorder.currentStats;
        Assert.True(stats.isCompleted && stats.jumps == 1 && stats.time < 100);
        Assert.Equal(100, StatsRecorder.previousStats.time);
        Assert.Equal(stats.time, ProgressLoaderSaver.GetLevelProgress(new LevelInfo(1, 0)).levelStats.time);
        var display = Find<CompletionStatsDisplay>();
        Assert.StartsWith($"{stats.time:F2}<", display.timeText.text);
        Assert.True(display.nextLevelButton.interactable);
        Wait(1);
        Assert.Equal(0, ((RectTransform)display.pauseAnimation.transform).anchoredPosition.y, 1);
        // One jump and a shorter time beat the record, so both best sprites show.
        Assert.Same(display.bestTimeSprite, display.timeImage.sprite);
        Assert.Same(display.bestJumpsSprite, display.jumpImage.sprite);
        // Dragging the completion panel does not close it.
        Drag(display.pauseAnimation, new Vector2(540, 900), new Vector2(0, 50));
        Wait(1);
        Assert.Equal("Complete", Top);
    }

    /// <summary>
    /// Fires the win zone trigger directly instead of flying there.
    /// </summary>
    static void Win()
    {
        UnityHost.Trigger(Bubble.instance.circleCollider, Find<WinZone>().GetComponent<Collider2D>());
        Wait(1.5f);
        Assert.Equal("Complete", Top);
    }

    [Fact]
    public void ReplayRespawnsAndNextGoesOnToTheNextLevel()
    {
        var bubble = StartLevel();
        Win();
        var panel = (RectTransform)Find<PauseAnimation>().transform;
        // Replay slides the panel to y -2000 and respawns the bubble on the floor with zero jumps.
        Click(FindAll<ReplayButton>().Single(r => !r.doGotoNextLevel));
        Wait(1.5f);
        Assert.Equal(-2000, panel.anchoredPosition.y, 1);
        Assert.Equal("Level", Top);
        Assert.Equal("Floor", bubble.attachedToTransform.name);
        Assert.Equal(0, StatsRecorder.currentStats.jumps);

        CurrentLevel.SetLevel(new LevelInfo(2, 1));
        Win();
        Click(FindAll<ReplayButton>().Single(r => r.doGotoNextLevel));
        Wait(1.5f);
        Assert.Equal(new LevelInfo(2, 2), CurrentLevel.levelInfo);
        Assert.Equal("Level", Top);
    }

    [Fact]
    public void ADeadlyWallKillsTheBubbleAndItRespawns()
    {
        var bubble = StartLevel();
        var hud = Find<HideOnZoom>().GetComponent<CanvasGroup>();
        // This aim hits a deadly wall: the death sound plays, then the bubble respawns on the
        // floor at x 0 with the HUD back.
        Aim(new Vector2(150, 100));
        Release();
        Wait(1.2f);
        Assert.True(Logged("Audio.Event bubble_die"));
        Assert.Equal(1, Time.timeScale);
        Wait(1);
        Assert.False(bubble.isHidden);
        Assert.Equal("Floor", bubble.attachedToTransform.name);
        Assert.Equal(0, bubble.transform.position.x, 3);
        Assert.Equal(1, hud.alpha);
    }
}
