/// <summary>
/// Tracks the level being played and its saved progress. The choice is mirrored through
/// ProgressLoaderSaver, so the static constructor restores it on the next start. Navigation moves
/// forward across world boundaries but moves backward only within a world.
/// </summary>
public static class CurrentLevel
{
    public static LevelInfo levelInfo { get; private set; }
    public static LevelProgress progress { get; private set; }
    public static PlayType playType;

    public static LevelStats currentStats
    {
        get
        {
            // Challenge play reads the separate challenge stats of the same progress entry.
            return playType == PlayType.challenge ? progress.levelStatsChallenge : progress.levelStats;
        }
    }

    static CurrentLevel()
    {
        levelInfo = ProgressLoaderSaver.GetCurrentLevel();
        progress = ProgressLoaderSaver.GetLevelProgress(levelInfo);
    }

    public static void SetLevel(LevelInfo level)
    {
        levelInfo = level;
        ProgressLoaderSaver.SetCurrentLevel(level);
        progress = ProgressLoaderSaver.GetLevelProgress(levelInfo);
    }

    public static bool NextLevel()
    {
        if (CheckNextLevel(out LevelInfo nextLevel))
        {
            SetLevel(nextLevel);
            return true;
        }
        return false;
    }

    public static bool CheckNextLevel()
    {
        return CheckNextLevel(out LevelInfo nextLevel);
    }

    public static bool CheckNextLevel(out LevelInfo nextLevelInfo)
    {
        nextLevelInfo = new LevelInfo(levelInfo.worldNum, levelInfo.levelNum + 1);
        // For example, at level 9 of a world with 10 levels, the next level is level 0 of the
        // following world; false is returned when that world is beyond lastWorld.
        if (nextLevelInfo.levelNum >= BlueprintHolder.levelCount[nextLevelInfo.worldNum])
        {
            nextLevelInfo = new LevelInfo(nextLevelInfo.worldNum + 1, 0);
            if (nextLevelInfo.worldNum > FeaturesManager.instance.lastWorld)
            {
                return false;
            }
        }
        return true;
    }

    public static bool PreviousLevel()
    {
        // At level 0 nothing changes and false is returned.
        if (levelInfo.levelNum - 1 < 0)
        {
            return false;
        }
        SetLevel(new LevelInfo(levelInfo.worldNum, levelInfo.levelNum - 1));
        return true;
    }
}
