/*
 * Holds the player's progress, per-level stats plus the current level, in one ProgressInfo object.
 * It is loaded on first use from the PlayerPrefs key Progress or from
 * persistentDataPath/progress.json, as a FeaturesManager flag selects, and the whole object is
 * written back after every change. CompleteLevel merges a result through LevelProgress.Complete,
 * saves, and raises OnCompleteLevel. Per-world and overall totals are cached and recomputed lazily
 * while a dirty flag is set; completions, loads and resets set it.
 */
using System;
using System.IO;
using UnityEngine;

public static class ProgressLoaderSaver
{
    /// <summary>
    /// When true, load failures and the raw loaded JSON are logged.
    /// </summary>
    private static readonly bool DEBUG = false;

    /// <summary>
    /// Invoked after the save with the incoming stats, not the merged stats that CompleteLevel
    /// returns.
    /// </summary>
    public static Action<LevelInfo, LevelStats, bool> OnCompleteLevel;

    //World progress tracking
    private static bool _totalProgressDirtyFlag = true;
    /// <summary>
    /// Valid only while the dirty flag is false; GetTotalProgress refreshes it.
    /// </summary>
    private static float _totalProgress;
    private static ProgressInfo _progress;
    /// <summary>
    /// Indexed by world number and sized to BlueprintHolder.worldCount at the last recompute.
    /// </summary>
    private static WorldProgress[] _worldProgresses;

    static ProgressLoaderSaver()
    {
        LoadProgress();
    }

    public static LevelStats CompleteLevel(LevelInfo levelInfo, LevelStats newStats, bool isChallenge)
    {
        LevelStats statsOut = new LevelStats(true);
        bool didFindLevelInfo = false;
        // check if levelProgress already exists
        // if so, complete that
        foreach (LevelProgress levelProgress in _progress.progresses)
        {
            // A linear search relying on LevelInfo equality; only the first matching entry is
            // completed.
            if (levelProgress.levelInfo.Equals(levelInfo))
            {
                statsOut = levelProgress.Complete(newStats, isChallenge);
                didFindLevelInfo = true;
                break;
            }
        }

        // if not, create new levelprogress and complete that
        if (!didFindLevelInfo)
        {
            LevelProgress progress = new LevelProgress
            {
                levelInfo = levelInfo
            };
            statsOut = progress.Complete(newStats, isChallenge);
            // The new entry joins the list only after it has been completed.
            _progress.progresses.Add(progress);
        }

        // Every completion writes the whole progress object to storage.
        _totalProgressDirtyFlag = true;
        SaveProgress();
        if (OnCompleteLevel != null)
            OnCompleteLevel(levelInfo, newStats, isChallenge);
        return statsOut;
    }

    /// <summary>
    /// Reading a level that has no entry creates an empty one and saves it, so merely asking for
    /// progress grows the saved list.
    /// </summary>
    public static LevelProgress GetLevelProgress(LevelInfo levelInfo)
    {
        foreach (LevelProgress levelProgress in _progress.progresses)
        {
            if (levelProgress.levelInfo.Equals(levelInfo))
            {
                return levelProgress;
            }
        }

        // if we can't find it, it doesn't exist
        LevelProgress progress = new LevelProgress
        {
            levelInfo = levelInfo
        };
        _progress.progresses.Add(progress);
        // We got progress to write on disk
        SaveProgress();
        return progress;
    }

    public static WorldProgress GetWorldProgress(int world)
    {
        // update totalprogress if dirty flag is set
        if (_totalProgressDirtyFlag)
        {
            GetTotalProgress();
        }
        // A world number beyond the cached array yields a zeroed WorldProgress rather than an
        // exception.
        if (world >= _worldProgresses.Length)
        {
            return new WorldProgress();
        }
        return _worldProgresses[world];
    }

    public static float GetTotalProgress()
    {
        if (!_totalProgressDirtyFlag)
        {
            return _totalProgress;
        }

        int totalLevelsCompleted = 0;
        int totalChallengesCompleted = 0;
        int totalGemsCompleted = 0;
        int totalSuperGemsCompleted = 0;
        // Every saved levelInfo.worldNum must be below BlueprintHolder.worldCount, or the indexing
        // below throws IndexOutOfRangeException.
        _worldProgresses = new WorldProgress[BlueprintHolder.worldCount];
        for (int i = 0; i < _worldProgresses.Length; i++)
        {
            _worldProgresses[i] = new WorldProgress() { worldNum = i };
        }
        foreach (LevelProgress levelProgress in _progress.progresses)
        {
            _worldProgresses[levelProgress.levelInfo.worldNum].levelsCompleted += levelProgress.levelStats.isCompleted ? 1 : 0;
            _worldProgresses[levelProgress.levelInfo.worldNum].challengesCompleted += levelProgress.levelStatsChallenge.isCompleted ? 1 : 0;
            foreach (bool gem in levelProgress.levelStats.gems)
            {
                _worldProgresses[levelProgress.levelInfo.worldNum].gems += gem ? 1 : 0;
            }
            foreach (bool gem in levelProgress.levelStatsChallenge.gems)
            {
                _worldProgresses[levelProgress.levelInfo.worldNum].gems += gem ? 1 : 0;
            }
            // Time, real time and jumps come from normal play only, while gems and super gems
            // count both normal and challenge stats.
            _worldProgresses[levelProgress.levelInfo.worldNum].totalJumps += levelProgress.levelStats.jumps;
            _worldProgresses[levelProgress.levelInfo.worldNum].totalTime += levelProgress.levelStats.time;
            _worldProgresses[levelProgress.levelInfo.worldNum].totalRealtime += levelProgress.levelStats.realtime;
            _worldProgresses[levelProgress.levelInfo.worldNum].superGems += levelProgress.levelStats.superGem ? 1 : 0;
            _worldProgresses[levelProgress.levelInfo.worldNum].superGems += levelProgress.levelStatsChallenge.superGem ? 1 : 0;

            totalLevelsCompleted += levelProgress.levelStats.isCompleted ? 1 : 0;
            totalChallengesCompleted += levelProgress.levelStatsChallenge.isCompleted ? 1 : 0;
            totalSuperGemsCompleted += levelProgress.levelStats.superGem  ? 1 : 0;
            totalSuperGemsCompleted += levelProgress.levelStatsChallenge.superGem ? 1 : 0;
            foreach (bool gem in levelProgress.levelStats.gems)
            {
                totalGemsCompleted += gem ? 1 : 0;
            }
            foreach (bool gem in levelProgress.levelStatsChallenge.gems)
            {
                totalGemsCompleted += gem ? 1 : 0;
            }
        }
        // For example, 40 levels, 20 challenges, 120 gems and 30 super gems give 40/80*0.6 +
        // 20/80*0.2 + 120/480*0.2 + 30/160*0.1 = 0.3 + 0.05 + 0.05 + 0.01875 = 0.41875.
        float totalComparisonValue = 80f;
        _totalProgress = totalLevelsCompleted / totalComparisonValue * 0.6f
            + totalChallengesCompleted / totalComparisonValue * 0.2f
            + totalGemsCompleted / (totalComparisonValue * 6f) * 0.2f
            + totalSuperGemsCompleted / (totalComparisonValue * 2f) * 0.1f;
        _totalProgressDirtyFlag = false;
        return _totalProgress;
    }

    /// <summary>
    /// The same flag picks the store in SaveProgress, so loading and saving use one store.
    /// </summary>
    private static void LoadProgress()
    {
        if (FeaturesManager.instance.saveProgressToPlayerPrefs)
        {
            LoadProgressPlayerPrefs();
        }
        else
        {
            LoadProgressDisk();
        }
    }

    private static void LoadProgressPlayerPrefs()
    {
        string json = PlayerPrefs.GetString("Progress", string.Empty);
        // The empty default marks a missing key, and progress then starts as a new ProgressInfo.
        if (json == string.Empty)
        {
            if (DEBUG)
            {
                Debug.LogError("Failed to load progress from PlayerPrefs");
            }
            _progress = new ProgressInfo();
            return;
        }
        if (DEBUG)
        {
            Debug.Log(json);
        }
        _progress = JsonUtility.FromJson<ProgressInfo>(json);
        _totalProgressDirtyFlag = true;
    }

    private static void LoadProgressDisk()
    {
        string path = GetProgressPath();
        // With no file, progress starts as a new ProgressInfo, as on a first start.
        if (!File.Exists(path))
        {
            if (DEBUG)
            {
                Debug.LogError("Failed to load progress from: " + path);
            }
            _progress = new ProgressInfo();
            return;
        }
        using (FileStream fs = new FileStream(path, FileMode.Open))
        {
            using (StreamReader sr = new StreamReader(fs))
            {
                string json = sr.ReadToEnd();
                if (DEBUG)
                {
                    Debug.Log(json);
                }
                _progress = JsonUtility.FromJson<ProgressInfo>(json);
            }
        }
        _totalProgressDirtyFlag = true;
    }

    private static void SaveProgress()
    {
        if (FeaturesManager.instance.saveProgressToPlayerPrefs)
        {
            SaveProgressPlayerPrefs();
        }
        else
        {
            SaveProgressDisk();
        }
    }

    private static void SaveProgressPlayerPrefs()
    {
        PlayerPrefs.SetString("Progress", JsonUtility.ToJson(_progress));
    }

    private static void SaveProgressDisk()
    {
        string path = GetProgressPath();
        // FileMode.Create replaces the whole file on each save.
        using (FileStream fs = new FileStream(path, FileMode.Create))
        {
            using (StreamWriter sw = new StreamWriter(fs))
            {
                sw.Write(JsonUtility.ToJson(_progress));
            }
        }
    }

    public static void SetCurrentLevel(LevelInfo currentLevel)
    {
        // Persisted immediately, so CurrentLevel's constructor reads it back on the next start.
        _progress.currentLevel = currentLevel;
        SaveProgress();
    }

    public static LevelInfo GetCurrentLevel()
    {
        return _progress.currentLevel;
    }

    public static void ResetProgress()
    {
        _progress = new ProgressInfo();
        _totalProgressDirtyFlag = true;
        SaveProgress();
        // DeleteAll clears every PlayerPrefs key. In PlayerPrefs mode that includes the Progress
        // key just written, which then reads back as empty progress.
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Completes every counted level in both normal and challenge mode with fixed stats. Each
    /// CompleteLevel call saves, so 3 worlds of 10 levels cause 60 writes and 60 OnCompleteLevel
    /// events.
    /// </summary>
    public static void UnlockAll()
    {
        LevelStats levelStats = new LevelStats(true)
        {
            isCompleted = true,
            time = 10f,
            jumps = 10,
            realtime = 10f,
            gems = new[] { true, true, true },
            superGem = true
        };
        for (int worldNum = 0; worldNum < BlueprintHolder.worldCount; worldNum++)
        {
            for (int levelNum = 0; levelNum < BlueprintHolder.levelCount[worldNum]; levelNum++)
            {
                CompleteLevel(new LevelInfo(worldNum, levelNum), levelStats, false);
                CompleteLevel(new LevelInfo(worldNum, levelNum), levelStats, true);
            }
        }
    }

    private static string GetProgressPath()
    {
        return GetRootDirectory() + "/progress.json";
    }

    private static string GetRootDirectory()
    {
        return Application.persistentDataPath;
    }

    /// <summary>
    /// Returned by value from GetWorldProgress, so changes to a returned copy do not reach the
    /// cache.
    /// </summary>
    public struct WorldProgress
    {
        public int worldNum;
        public int levelsCompleted;
        public float totalTime;
        public float totalRealtime;
        public int totalJumps;
        public int challengesCompleted;
        public int gems;
        public int superGems;
    }
}
