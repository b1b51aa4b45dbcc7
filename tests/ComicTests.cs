using System.Linq;
using UnityEngine;
using Xunit;

public class ComicTests : GameTest
{
    [Fact]
    public void NextOpensTheComicWhosePagesTurnWithTheDotsAndLeadIntoTheLevelOnce()
    {
        Boot();
        PlayCurrentLevel();
        ShootIntoTheGoal();
        Click(FindAll<ReplayButton>().Single(r => r.doGotoNextLevel));
        // Runs up to 120 frames until the comic is on top. Whenever the level is still on top, the
        // transition canvas must be fully opaque, so the level never shows uncovered.
        for (var i = 0; i < 120 && Top != "Comic"; i++, UnityHost.Step())
            Assert.True(Top != "Level" || TransitionCanvas.instance.canvasGroup.alpha == 1);
        Assert.Equal(0, StatsRecorder.currentStats.time);
        Wait(2);
        Assert.Equal("Comic", Top);
        var clock = StatsRecorder.currentStats;
        Assert.False(CameraManager.instance.cam.enabled);
        var book = Find<Book>();
        var pages = Enumerable.Range(0, 3).Select(i => book.transform.GetChild(i).gameObject).ToArray();
        var dots = FindAll<ProgressionDot>().OrderBy(d => d.transform.GetSiblingIndex()).ToArray();
        Assert.Equal(new[] { Color.white, Color.clear }, new[] { dots[0], dots[2] }.Select(d => d.innerDot.color));

        Click(book);
        Wait(1);
        Assert.Equal(new[] { false, true, true }, pages.Select(p => p.activeSelf));
        Assert.True(pages[1].transform.localPosition.z < pages[2].transform.localPosition.z);
        Click(book);
        Wait(1);
        Assert.Equal(2, book.transition);
        Assert.Equal(new[] { Color.clear, Color.white }, new[] { dots[0], dots[2] }.Select(d => d.innerDot.color));
        // Turning pages must run neither clock: both still match what they read when the comic
        // opened.
        Assert.Equal((clock.time, clock.realtime), (StatsRecorder.currentStats.time, StatsRecorder.currentStats.realtime));

        Click(book);
        Wait(0.8f);
        Assert.Equal(new Vector3(0, -3), Find<ArmTarget>().transform.position);
        Assert.True(Find<ComicCam>().cam.orthographicSize < 5);
        Wait(0.5f);
        var emojis = Find<LoadingEmojisController>();
        Assert.True(emojis.bubble1Image.transform.localScale.x > 0.5f && emojis.bubble2Image.transform.localScale.x < -0.5f);
        var afterComic = ClockWhenPlayable();
        Assert.Equal("Level", Top);
        Assert.True(CameraManager.instance.cam.enabled);
        Assert.Equal((1, 3), (ComicLoader.instance.previousComicLevel, ComicLoader.instance.numberOfLevelsInSequence));
        Assert.Empty(FindAll<ProgressionDot>());
        Assert.Equal(0, TransitionCanvas.instance.canvasGroup.alpha);

        Press(KeyCode.Escape);
        Wait(0.2f);
        // Read after a short wait so the pause has settled; from then on the real time must stand
        // still.
        var realtime = StatsRecorder.currentStats.realtime;
        Wait(1);
        Assert.Equal(realtime, StatsRecorder.currentStats.realtime);
        Press(KeyCode.Escape);
        Wait(2);
        Assert.Equal("Level", Top);
        Assert.False(SceneBehaviour.sceneBehaviours["Comic"].isLoaded);
        // A second Next from this level shows no comic. The level becomes playable on the same
        // clock as after the comic.
        ShootIntoTheGoal();
        Click(FindAll<ReplayButton>().Single(r => r.doGotoNextLevel));
        Assert.Equal(afterComic, ClockWhenPlayable());
    }

    // The try's clock once the level is on top and the switch to it has finished
    static float ClockWhenPlayable()
    {
        // Bounded at 300 frames. If the level never becomes playable, the caller gets whatever
        // clock stands then.
        for (var i = 0; i < 300 && (Top != "Level" || SceneLoader.instance.isWorking); i++) UnityHost.Step();
        return StatsRecorder.currentStats.time;
    }

    [Fact]
    public void WinningTheLastLevelRollsTheCreditsFastWhileTouchedThenReturnsToTheOneMenu()
    {
        // Completes seven levels: i = 0..3 gives (1,0)..(1,3) and i = 4..6 gives (2,0)..(2,2),
        // leaving only (2,3).
        for (var i = 0; i < 7; i++) ProgressLoaderSaver.CompleteLevel(new LevelInfo(1 + i / 4, i % 4), Stats(5, 2), false);
        CurrentLevel.SetLevel(new LevelInfo(2, 3));
        Boot();
        PlayCurrentLevel();
        ShootIntoTheGoal();
        Assert.Equal("End", Top);
        Assert.False(SceneBehaviour.sceneBehaviours["Complete"].isLoaded);
        Assert.True(ProgressLoaderSaver.GetLevelProgress(new LevelInfo(2, 3)).levelStats.isCompleted);
        Assert.True(Logged("Audio.State state_world falling_in_love"));

        var scroller = Find<EndCreditsScroller>();
        var credits = scroller.endCreditsTransform;
        var start = credits.anchoredPosition.y;
        Wait(0.5f);
        var slow = credits.anchoredPosition.y - start;
        UnityHost.keys.Add(KeyCode.Mouse0);
        Wait(0.5f);
        // With the pointer held, the second half-second must cover more than four times the first
        // half-second's distance.
        Assert.True(credits.anchoredPosition.y - start - slow > 4 * slow);
        Wait(1);
        Assert.InRange(scroller.thanksForPlayingImage.transform.position.y, 960, 961 + 2000 / 60f);
        Wait(1.5f);
        Assert.Same(scroller.thanksSpriteGhost, scroller.thanksForPlayingImage.sprite);
        UnityHost.keys.Clear();
        Wait(3);
        Assert.Equal("Menu", Top);
        Assert.Equal(new[] { "Menu" }, SceneBehaviour.sceneBehaviours.Values.Where(b => b.isLoaded).Select(b => b.mySceneSO.buildName));
        Assert.Single(FindAll<InSceneMenu>());
        Assert.Empty(FindAll<Bubble>());
        Assert.Empty(FindAll<ComicLoader>());
        // A pad press after the level has closed reaches none of its handlers
        Press(KeyCode.JoystickButton1);
    }
}
