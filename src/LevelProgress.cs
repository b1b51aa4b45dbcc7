/*
 * Saved progress of one level, with separate stats for normal and challenge play. Complete merges
 * a new run into the right set through Best.
 */
using UnityEngine;

[System.Serializable]
public class LevelProgress
{
    public LevelInfo levelInfo;
    public LevelStats levelStats = new LevelStats(true);
    public LevelStats levelStatsChallenge = new LevelStats(true);

    // Keeps the best of the old and new stats; returns the stats as they were before
    public LevelStats Complete(LevelStats newStats, bool isChallenge)
    {
        // LevelStats is a struct, so this is a copy, but its gems array reference is shared. Best
        // allocates a new array, so the returned old stats keep their own gems.
        LevelStats previousStats = isChallenge ? levelStatsChallenge : levelStats;
        LevelStats bestStats = Best(previousStats, newStats);
        if (isChallenge)
        {
            levelStatsChallenge = bestStats;
        }
        else
        {
            levelStats = bestStats;
        }
        return previousStats;
    }

    private static LevelStats Best(LevelStats oldStats, LevelStats newStats)
    {
        LevelStats bestStats = newStats;
        // A new array keeps the old and new stats' arrays unwritten. A gem counts if it was got
        // now or in an earlier completed run. newStats.gems needs at least three entries.
        bestStats.gems = new bool[3];
        for (int i = 0; i < bestStats.gems.Length; i++)
        {
            bestStats.gems[i] = newStats.gems[i] || (oldStats.isCompleted && oldStats.gems[i]);
        }
        // Before a first completion, the new stats stand as given. After it, each figure is kept
        // at its best separately: an old run of 12.5 s and 8 jumps and a new run of 10 s and 9
        // jumps give 10 s and 8 jumps.
        if (oldStats.isCompleted)
        {
            bestStats.isCompleted = true;
            bestStats.time = Mathf.Min(oldStats.time, newStats.time);
            bestStats.realtime = Mathf.Min(oldStats.realtime, newStats.realtime);
            bestStats.jumps = System.Math.Min(oldStats.jumps, newStats.jumps);
            bestStats.superGem = oldStats.superGem || newStats.superGem;
        }
        return bestStats;
    }
}
