/*
 * Checks how levels and progress are stored and read: the shipped world pack copied to the data
 * folder, dev-mode edits that move and rewrite level files, kept best stats and progress totals,
 * stepping of the current level, and drawing a blueprint into a sprite. Where a later process
 * start matters, a FreshStart on a data folder loads the game anew. Its values are reached by name
 * and reflection, because its types come from a separate load and are not the types this code
 * compiles against. The other checks call the game's static classes in the state the base
 * constructor resets.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelDataTests : GameTest
{
    /// <summary>
    /// Zero-pads both numbers to three digits, e.g. world 1, level 3 gives
    /// World001/Blueprint003.json under dir.
    /// </summary>
    static string LevelFile(string dir, int world, int level) => Path.Combine(dir, $"World{world:000}", $"Blueprint{level:000}.json");

    [Fact]
    public void FirstStartCopiesTheWorldPackAndLaterStartsLoadFromTheCopy()
    {
        var dir = NewDataPath();
        // A fresh folder makes this first start copy the pack; reading worldCount is what loads
        // the levels.
        Assert.Equal(3, new FreshStart(dir).Get("BlueprintHolder", "worldCount"));
        Assert.Contains("Narrow", File.ReadAllText(LevelFile(dir, 1, 3)));
        // Renames level 1,1 in the copy only, so the title read below shows which source the next
        // start uses.
        File.WriteAllText(LevelFile(dir, 1, 1), File.ReadAllText(LevelFile(dir, 1, 1)).Replace("Up we go", "Local"));

        var next = new FreshStart(dir);
        Assert.Equal(new[] { 1, 4, 4 }, (System.Collections.Generic.List<int>)next.Get("BlueprintHolder", "levelCount"));
        Assert.Equal("Local", FreshStart.Field(next.Call("BlueprintHolder", "GetBlueprint", next.Level(1, 1)), "blueprintInfo.title"));
    }

    [Fact]
    public void NewerShippedPackUpdatesTheCopyButKeepsCustomLevels()
    {
        var dir = NewDataPath();
        // This start only creates the copy; the stamp and level edits below then stand for an
        // older copy.
        new FreshStart(dir).Get("BlueprintHolder", "worldCount");
        File.WriteAllText(Path.Combine(dir, "worldPackInfo.json"), "{\"modified\":5}");
        // Changes a shipped level, which the next start restores; the world 0 level below is
        // custom and its edit survives.
        File.WriteAllText(LevelFile(dir, 1, 0), File.ReadAllText(LevelFile(dir, 1, 0)).Replace("Hello Ymer", "Old").Replace(":1000", ":1"));
        File.WriteAllText(LevelFile(dir, 0, 0), File.ReadAllText(LevelFile(dir, 0, 0)).Replace("My first level", "Mine"));

        new FreshStart(dir).Get("BlueprintHolder", "worldCount");
        Assert.Contains("Hello Ymer", File.ReadAllText(LevelFile(dir, 1, 0)));
        Assert.Contains("Mine", File.ReadAllText(LevelFile(dir, 0, 0)));
        Assert.Equal("{\"modified\":1001}", File.ReadAllText(Path.Combine(dir, "worldPackInfo.json")));
    }

    [Fact]
    public void WithoutLocalStorageLevelsLoadStraightFromResources()
    {
        var dir = NewDataPath();
        // The feature is set in the constructor, before any member of BlueprintHolder is read, so
        // loading already sees it.
        var game = new FreshStart(dir, "disableCopyLevelsToLocalStorage");
        Assert.Equal(3, game.Get("BlueprintHolder", "worldCount"));
        Assert.Equal("Narrow", FreshStart.Field(game.Call("BlueprintHolder", "GetBlueprint", game.Level(1, 3)), "blueprintInfo.title"));
        Assert.False(Directory.Exists(Path.Combine(dir, "World001")));
    }

    [Fact]
    public void DevModeLevelButtonsEditTheLevelsAndRewriteTheirFiles()
    {
        // With a debug build each level button carries dev buttons, found by name under its
        // devButtons object.
        UnityHost.debugBuild = true;
        ProgressLoaderSaver.CompleteLevel(new LevelInfo(1, 0), Stats(5, 2), false);
        Boot();
        Open(Scenes.levelSelect);
        LevelButton Button(int w, int l) => FindAll<LevelButton>().Single(b => b.levelInfo.Equals(new LevelInfo(w, l)));
        string Title(int w, int l) => BlueprintHolder.GetBlueprint(new LevelInfo(w, l)).blueprintInfo.title;
        void Dev(int w, int l, string name) => Click(FindAll<UnityEngine.UI.Button>().Single(b => b.name == name && b.transform.parent == Button(w, l).devButtons.transform));

        // MoveRight swaps levels 1,0 and 1,1, so the title and the file of each change places;
        // MoveLeft on 1,1 swaps them back.
        Dev(1, 0, "MoveRight");
        Assert.Equal("Up we go", Title(1, 0));
        Assert.Contains("Hello Ymer", File.ReadAllText(LevelFile(DataPath, 1, 1)));
        Dev(1, 1, "MoveLeft");
        Assert.Equal("Hello Ymer", Title(1, 0));

        Dev(1, 3, "Duplicate");
        Wait(0.5f);
        Assert.Contains("Narrow", File.ReadAllText(LevelFile(DataPath, 1, 4)));
        // Two Remove clicks leave world 1 at five levels; only the third removes level 1,4 and its
        // file.
        Dev(1, 4, "Remove");
        Dev(1, 4, "Remove");
        Assert.Equal(5, BlueprintHolder.levelCount[1]);
        Dev(1, 4, "Remove");
        Assert.Equal(4, BlueprintHolder.levelCount[1]);
        Assert.False(File.Exists(LevelFile(DataPath, 1, 4)));

        // WorldLeft sends 2,2 to the end of world 1 as 1,4, so the counts go from 4,4 to 5,3;
        // WorldRight sends it back as the last level 2,3.
        Dev(2, 2, "WorldLeft");
        Wait(1);
        Assert.Equal((5, 3), (BlueprintHolder.levelCount[1], BlueprintHolder.levelCount[2]));
        Assert.Equal("Last jump", Title(1, 4));
        Dev(1, 4, "WorldRight");
        Wait(1);
        Assert.Equal((4, 4), (BlueprintHolder.levelCount[1], BlueprintHolder.levelCount[2]));
        Assert.Equal("Last jump", Title(2, 3));
        // The first click selects; in a debug build the second opens the Builder scene.
        Click(Button(1, 0));
        Click(Button(1, 0));
        Wait(2);
        Assert.Equal("Builder", Top);
    }

    [Fact]
    public void CompleteLevelKeepsTheBestStoryAndChallengeStatsAndReturnsThoseBefore()
    {
        var level = new LevelInfo(1, 2);
        // CompleteLevel returns the stats held before the call: none on the first run, then the
        // first run's time of 10.
        Assert.False(ProgressLoaderSaver.CompleteLevel(level, Stats(10, 5, true, false, false), false).isCompleted);
        Assert.Equal(10, ProgressLoaderSaver.CompleteLevel(level, Stats(12, 3, false, true, false), false).time);
        var progress = ProgressLoaderSaver.GetLevelProgress(level);
        // The faster run's time and realtime (10 and 10+1) are kept, the fewer jumps (3) come from
        // the second run, and the gems of both runs are merged.
        Assert.Equal((10f, 11f, 3), (progress.levelStats.time, progress.levelStats.realtime, progress.levelStats.jumps));
        Assert.Equal(new[] { true, true, false }, progress.levelStats.gems);
        Assert.False(progress.levelStatsChallenge.isCompleted);

        // A challenge run is stored apart: the challenge time is 20 while the story time stays 10.
        ProgressLoaderSaver.CompleteLevel(level, Stats(20, 9), true);
        Assert.Equal((20f, 10f), (ProgressLoaderSaver.GetLevelProgress(level).levelStatsChallenge.time, ProgressLoaderSaver.GetLevelProgress(level).levelStats.time));
    }

    [Fact]
    public void WorldAndTotalProgressCountWhatIsCompleted()
    {
        for (var i = 0; i < 4; i++) ProgressLoaderSaver.CompleteLevel(new LevelInfo(1, i), Stats(2, 1, true, true, true), false);
        ProgressLoaderSaver.CompleteLevel(new LevelInfo(1, 0), Stats(3, 1), true);
        var world = ProgressLoaderSaver.GetWorldProgress(1);
        // 4 levels, 1 challenge, 4×3 gems, 4 jumps and 4×2 time: the challenge run's time and jump
        // add nothing.
        Assert.Equal((4, 1, 12, 4, 8f), (world.levelsCompleted, world.challengesCompleted, world.gems, world.totalJumps, world.totalTime));
        Assert.Equal(0, ProgressLoaderSaver.GetWorldProgress(2).levelsCompleted);
        // Weights 0.6, 0.2 and 0.2 give 0.03 + 0.0025 + 0.005 = 0.0375, compared to five decimals.
        Assert.Equal(4 / 80f * 0.6f + 1 / 80f * 0.2f + 12 / 480f * 0.2f, ProgressLoaderSaver.GetTotalProgress(), 5);
    }

    [Fact]
    public void ProgressIsReadBackOnTheNextStartFromDiskOrPlayerPrefs()
    {
        ProgressLoaderSaver.CompleteLevel(new LevelInfo(1, 1), Stats(7, 2), false);
        var next = new FreshStart(DataPath);
        Assert.Equal(7f, FreshStart.Field(next.Call("ProgressLoaderSaver", "GetLevelProgress", next.Level(1, 1)), "levelStats.time"));

        var dir = NewDataPath();
        var first = new FreshStart(dir, "saveProgressToPlayerPrefs");
        // Built inside the new load, because its CompleteLevel takes that load's LevelStats, not
        // this code's.
        var stats = System.Activator.CreateInstance(first.Type("LevelStats"), new object[] { true });
        stats.GetType().GetField("time").SetValue(stats, 4f);
        first.Call("ProgressLoaderSaver", "CompleteLevel", first.Level(1, 0), stats, false);
        // With progress kept in PlayerPrefs no progress.json is written, yet the second start on
        // the folder reads time 4 back.
        Assert.False(File.Exists(Path.Combine(dir, "progress.json")));
        var second = new FreshStart(dir, "saveProgressToPlayerPrefs");
        Assert.Equal(4f, FreshStart.Field(second.Call("ProgressLoaderSaver", "GetLevelProgress", second.Level(1, 0)), "levelStats.time"));
    }

    [Fact]
    public void SettingsPanelUnlocksAllThenResetsProgress()
    {
        Boot();
        UnityEngine.UI.Button Control(string name) => FindAll<UnityEngine.UI.Button>().Single(b => b.name == name);
        // Unlock All marks all four levels of world 2 completed and sets the challenge super gem
        // of 1,3.
        Click(Control("UnlockAll"));
        Assert.Equal(4, ProgressLoaderSaver.GetWorldProgress(2).levelsCompleted);
        Assert.True(ProgressLoaderSaver.GetLevelProgress(new LevelInfo(1, 3)).levelStatsChallenge.superGem);
        // Set before the reset so the check below shows the reset deletes this key too; GetInt
        // returns the default -1 only when the key is gone.
        PlayerPrefs.SetInt("invert", 1);
        Click(Control("ResetProgress"));
        Assert.Equal(0, ProgressLoaderSaver.GetTotalProgress());
        Assert.Equal(-1, PlayerPrefs.GetInt("invert", -1));
    }

    [Fact]
    public void CurrentLevelPersistsAndMovesAcrossWorldsUntilTheLastWorld()
    {
        CurrentLevel.SetLevel(new LevelInfo(1, 3));
        // SetLevel saves the level, so a new start reads 1,3 back.
        var saved = new FreshStart(DataPath).Call("ProgressLoaderSaver", "GetCurrentLevel");
        Assert.Equal((1, 3), ((int)FreshStart.Field(saved, "worldNum"), (int)FreshStart.Field(saved, "levelNum")));
        // From 1,3, the last of world 1's four levels, NextLevel crosses to 2,0 and returns true;
        // PreviousLevel from 2,0 returns false.
        Assert.True(CurrentLevel.NextLevel());
        Assert.Equal(new LevelInfo(2, 0), CurrentLevel.levelInfo);
        Assert.False(CurrentLevel.PreviousLevel());
        CurrentLevel.SetLevel(new LevelInfo(2, 3));
        // At 2,3 NextLevel returns false and keeps the level; stepping back to 2,2 is saved and
        // reaches the progress entry too.
        Assert.False(CurrentLevel.NextLevel());
        Assert.Equal(new LevelInfo(2, 3), CurrentLevel.levelInfo);
        Assert.True(CurrentLevel.PreviousLevel());
        Assert.Equal(new LevelInfo(2, 2), CurrentLevel.levelInfo);
        Assert.Equal(new LevelInfo(2, 2), ProgressLoaderSaver.GetCurrentLevel());
        Assert.Equal(new LevelInfo(2, 2), CurrentLevel.progress.levelInfo);
    }

    [Fact]
    public void BlueprintToSpriteDrawsRegularAndDeadlyTilesSideBySide()
    {
        var options = ScriptableObject.CreateInstance<BlueprintToSpriteOptionsSO>();
        options.lineColor = new Color32(255, 255, 255, 255);
        options.levelSize = new Vector2Int(32, 32);
        var blueprint = new Blueprint();
        blueprint.tileDataList.Add(new TileData { blockType = BlockType.regular, localPosition = new Vector2(2, 0) });
        blueprint.tileDataList.Add(new TileData { blockType = BlockType.deadly, localPosition = new Vector2(3, 1) });
        blueprint.tileDataList.Add(new TileData { blockType = BlockType.start, localPosition = new Vector2(4, 2) });
        // Resets the placement so the first sprite sits at x 0 and the next at x 32, one level
        // width along.
        BlueprintToSprite.ResetCount();
        var first = BlueprintToSprite.Generate(blueprint, options);
        var second = BlueprintToSprite.Generate(blueprint, options);
        var pixels = second.texture.GetPixels32();
        // Index x + y×512 reads column x of row y: the regular and deadly tiles at local x 2 and 3
        // are drawn, the start tile at x 4 is not, and x 32+2 is the second sprite's regular tile.
        Assert.Equal(new[] { 255, 255, 0, 255 }, new[] { 2 + 9 * 512, 3 + 10 * 512, 4 + 11 * 512, 32 + 2 + 9 * 512 }.Select(i => (int)pixels[i].a));
        Assert.Equal((0f, 32f, 32f), (first.rect.x, second.rect.x, second.rect.width));
    }
}
