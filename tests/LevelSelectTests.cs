/*
 * Checks the level select as a player reaches it from the menu after completing chosen levels of
 * world 1. It covers the buttons' lock, star and silhouette, selecting and playing by click or
 * pad, which world columns exist, the info display and its challenge toggle, and swipes between
 * worlds and scrolling within a column.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelSelectTests : GameTest
{
    static void Complete(int world, params int[] levels)
    {
        // Each given level is completed in story play with time 5, two jumps and only the first
        // gem.
        foreach (var level in levels) ProgressLoaderSaver.CompleteLevel(new LevelInfo(world, level), Stats(5, 2, true, false, false), false);
    }

    static void OpenLevelSelect(LevelInfo current)
    {
        // Set before Boot, so the level select opens with this level selected.
        CurrentLevel.SetLevel(current);
        Boot();
        Click(LevelsButton);
        Wait(2);
        Assert.Equal("LevelSelect", Top);
    }

    static LevelButton Button(int world, int level) => FindAll<LevelButton>().Single(b => b.levelInfo.Equals(new LevelInfo(world, level)));

    [Fact]
    public void ButtonsShowLocksStarsAndSilhouettesAndTheCurrentLevelIsSelected()
    {
        Complete(1, 0, 1);
        OpenLevelSelect(new LevelInfo(1, 2));
        // World 1 is not fully completed, so its column is the only one.
        Assert.Equal(new[] { 1 }, FindAll<LevelButtonSpawner>().Select(s => s.worldNum));
        // Stars show on the two completed levels; 1,2 after them is open and 1,3 is locked.
        Assert.Equal(new[] { true, true, false, false }, Enumerable.Range(0, 4).Select(i => Button(1, i).starImage.enabled));
        Assert.Equal(new[] { false, false, false, true }, Enumerable.Range(0, 4).Select(i => Button(1, i).lockedImage.enabled));
        Assert.NotNull(Button(1, 2).silhuetteSprite);
        Assert.Null(Button(1, 3).silhuetteSprite);
        Assert.Same(Button(1, 2), LevelButton.selectedLevelButton);
        Assert.True(Button(1, 2).playImageContainer.gameObject.activeSelf);
    }

    [Fact]
    public void FirstClickSelectsSecondPlaysAndALockedButtonShakes()
    {
        Complete(1, 0, 1);
        OpenLevelSelect(new LevelInfo(1, 2));
        // The selected button is shown at 1.2 scale.
        Assert.Equal(1.2f, Button(1, 2).transform.localScale.x, 3);
        // A locked button shakes its lock and plays the lock sound.
        Click(Button(1, 3));
        UnityHost.Frames(5);
        Assert.NotEqual(Quaternion.identity.w, Button(1, 3).lockedImage.transform.localRotation.w);
        Assert.True(Logged("Audio.Event ui_lock_locked"));
        // A first click on an open level selects it, returns the old one to scale 1, hides its
        // play image and stays in the level select; a second click plays it.
        Click(Button(1, 1));
        Wait(0.5f);
        Assert.Same(Button(1, 1), LevelButton.selectedLevelButton);
        Assert.False(Button(1, 2).playImageContainer.gameObject.activeSelf);
        Assert.Equal((1.2f, 1f), (Button(1, 1).transform.localScale.x, Button(1, 2).transform.localScale.y));
        Assert.Equal("LevelSelect", Top);
        Click(Button(1, 1));
        Wait(2);
        Assert.Equal("Level", Top);
        Assert.Equal(new LevelInfo(1, 1), CurrentLevel.levelInfo);
    }

    [Fact]
    public void TheNextWorldAppearsOnceAWorldIsCompletedUpToTheLastWorld()
    {
        Complete(1, 0, 1, 2, 3);
        OpenLevelSelect(new LevelInfo(1, 0));
        // With all four levels of world 1 done, world 2's column appears with only its first level
        // open.
        Assert.Equal(new[] { 1, 2 }, FindAll<LevelButtonSpawner>().Select(s => s.worldNum).OrderBy(w => w));
        Assert.False(Button(2, 0).lockedImage.enabled);
        Assert.True(Button(2, 1).lockedImage.enabled);
        // With lastWorld at 1, a redraw drops world 2's column again.
        FeaturesManager.instance.lastWorld = 1;
        Find<WorldButtonSpawner>().Redraw();
        Wait(1);
        FeaturesManager.instance.lastWorld = 2;
        Assert.Equal(new[] { 1 }, FindAll<LevelButtonSpawner>().Select(s => s.worldNum));
    }

    [Fact]
    public void LevelInfoDisplayShowsTheSelectedLevelsStatsAndSwitchesToChallenge()
    {
        Complete(1, 0);
        OpenLevelSelect(new LevelInfo(1, 0));
        var display = Find<LevelInfoDisplay>();
        // Level index 0 shows as "1", and the time shows with two decimals.
        Assert.Equal("1", display.levelText.text);
        Assert.Equal("5.00", display.timeText.text);
        // Sprites of the first two gem images in order: only the first gem was taken.
        Assert.Equal(new[] { display.gemCaptured, display.gemNotCaptured }, display.gemImages.Skip(1).Select(i => i.sprite).Prepend(display.gemImages[0].sprite).Take(2));
        Assert.True(display.challengeToggle.gameObject.activeSelf);
        Assert.Equal(PlayType.replay, CurrentLevel.playType);

        // Pad button 7 turns the challenge toggle on: challenge play, stats hidden, and the play
        // image set to the button's lonelynessSprite.
        Press(KeyCode.JoystickButton7);
        Assert.True(display.challengeToggle.isOn);
        Assert.Equal(PlayType.challenge, CurrentLevel.playType);
        Assert.False(display.statsArea.activeSelf);
        Assert.Same(Button(1, 0).lonelynessSprite, Button(1, 0).playImage.sprite);

        // Level 1,1 is not completed, so selecting it goes back to story play and hides the
        // toggle.
        Button(1, 1).Click();
        Assert.Equal(PlayType.story, CurrentLevel.playType);
        Assert.False(display.challengeToggle.gameObject.activeSelf);
        display.Activate();
        Wait(2);
        Assert.True(SceneBehaviour.sceneBehaviours["Level"].isLoaded);
    }

    [Fact]
    public void DragsAndArrowsSwipeBetweenWorldsClampedAtTheEnds()
    {
        Complete(1, 0, 1, 2, 3);
        OpenLevelSelect(new LevelInfo(1, 0));
        var swipe = Find<SwipeWorlds>();
        var arrows = FindAll<ArrowHider>();
        ArrowHider Arrow(bool right) => arrows.Single(a => a.isRightArrow == right);
        // Two positions, one per world column; on the first only the right arrow shows.
        Assert.Equal((0, 2), (swipe.positionIndex, swipe.positionCount));
        Assert.Equal((Color.clear, Color.white), (Arrow(false).image.color, Arrow(true).image.color));

        // Five steps of -100 drag 500 px left; meanwhile the buttons are stretched wider and
        // squashed to a height between 0.5 and 1.
        Drag(swipe, new Vector2(800, 900), new Vector2(-100, 0));
        var squashed = FindAll<LevelButtonAnimator>().Select(a => a.transform.localScale).Where(v => v.x > 1.01f).ToList();
        Assert.NotEmpty(squashed);
        Assert.All(squashed, v => Assert.InRange(v.y, 0.5f, 1));
        Wait(1);
        Assert.Equal(1, swipe.positionIndex);
        // Once the swipe settles on position 1, the content sits near x -1080 and world 2's column
        // is the current scrollable.
        Assert.InRange(((RectTransform)swipe.transform).anchoredPosition.x, -1081, -1079);
        Assert.Equal((Color.white, Color.clear), (Arrow(false).image.color, Arrow(true).image.color));
        Assert.Equal(2, VerticalScrollable.currentVerticalScrollable.levelButtonSpawner.worldNum);

        // The right arrow at the last position leaves the index at 1; the left arrow goes back to
        // 0.
        arrows.Single(a => a.isRightArrow).GetComponent<ArrowClicker>().Click();
        Wait(1);
        Assert.Equal(1, swipe.positionIndex);
        arrows.Single(a => !a.isRightArrow).GetComponent<ArrowClicker>().Click();
        Wait(1);
        Assert.Equal(0, swipe.positionIndex);
        // Ordered by x, the left column's canvas is on and the other is off.
        Assert.Equal(new[] { true, false }, FindAll<HideLevelsOffScreen>().OrderBy(h => h.transform.position.x).Select(h => h.canvas.enabled));
    }

    [Fact]
    public void TheColumnOnScreenIsCurrentScrollsVerticallyAndSettlesInsideItsBounds()
    {
        Complete(1, 0, 1, 2, 3);
        OpenLevelSelect(new LevelInfo(1, 0));
        var columns = FindAll<VerticalScrollable>().OrderBy(v => v.levelButtonSpawner.worldNum).ToArray();
        Assert.Same(columns[0], VerticalScrollable.currentVerticalScrollable);
        // A press far outside every column leaves none current.
        UnityHost.mousePosition = new Vector2(5000, 5000);
        UnityHost.keys.Add(KeyCode.Mouse0);
        UnityHost.Step();
        UnityHost.keys.Clear();
        Assert.Null(VerticalScrollable.currentVerticalScrollable);
        var arrows = FindAll<ArrowClicker>();
        // The arrow with negative direction makes world 2's column current; the positive one
        // returns to world 1's.
        Click(arrows.Single(a => a.direction < 0));
        Wait(1);
        Assert.Same(columns[1], VerticalScrollable.currentVerticalScrollable);
        Click(arrows.Single(a => a.direction > 0));
        Wait(1);
        Assert.Same(columns[0], VerticalScrollable.currentVerticalScrollable);

        // Five steps of 60 scroll the column up 300 while dragging; once released it settles back
        // to 0.
        Drag(Find<SwipeWorlds>(), new Vector2(540, 900), new Vector2(0, 60));
        Assert.Equal(300, columns[0].content.anchoredPosition.y, 0);
        Wait(1);
        Assert.Equal(0, columns[0].content.anchoredPosition.y, 0);
        // With 600 per level, placing level 1,3 gives 4×600 - 1400 = 1000.
        columns[0].levelHeight = 600;
        columns[0].SetPosition(new LevelInfo(1, 3), true);
        Assert.Equal(4 * 600 - 1400, columns[0].content.anchoredPosition.y, 0);
    }

    [Fact]
    public void ThePadMovesTheSelectionBetweenUnlockedButtons()
    {
        Complete(1, 0, 1);
        OpenLevelSelect(new LevelInfo(1, 0));
        // One step of Joy Y at -1 moves the selection down from 1,0 to 1,1.
        UnityHost.axes["Joy Y"] = -1;
        UnityHost.Step();
        UnityHost.axes["Joy Y"] = 0;
        Wait(0.5f);
        Assert.Same(Button(1, 1), LevelButton.selectedLevelButton);
        // Held for two frames it moves on to 1,2; held half a second more it stays there, because
        // 1,3 is locked.
        UnityHost.axes["Joy Y"] = -1;
        UnityHost.Frames(2);
        UnityHost.axes["Joy Y"] = 0;
        Assert.Same(Button(1, 2), LevelButton.selectedLevelButton);
        UnityHost.axes["Joy Y"] = -1;
        Wait(0.5f);
        UnityHost.axes.Clear();
        Assert.Same(Button(1, 2), LevelButton.selectedLevelButton);
        Press(KeyCode.JoystickButton0);
        Wait(2);
        Assert.Equal("Level", Top);
    }
}
