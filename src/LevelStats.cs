[System.Serializable]
public struct LevelStats
{
    public bool isCompleted;
    public float time;
    public float realtime;
    public int jumps;
    public bool[] gems;
    public bool superGem;

    // The empty stats of a level not yet completed, with room for its three gems
    public LevelStats(bool withGems)
    {
        isCompleted = false;
        time = 0f;
        realtime = 0f;
        jumps = 0;
        gems = withGems ? new bool[3] : null;
        superGem = false;
    }
}
