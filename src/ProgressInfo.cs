/*
 * Saved progress: a record per level plus the current level, which starts at world 1, level 0.
 */
using System.Collections.Generic;

[System.Serializable]
public class ProgressInfo
{
    public List<LevelProgress> progresses = new List<LevelProgress>();
    public LevelInfo currentLevel = new LevelInfo(1, 0);
}
