/// <summary>
/// A world and level number pair; two values are equal when both numbers match.
/// </summary>
[System.Serializable]
public struct LevelInfo : System.IEquatable<LevelInfo>
{
    public int worldNum;
    public int levelNum;

    public LevelInfo(int worldNum, int levelNum)
    {
        this.worldNum = worldNum;
        this.levelNum = levelNum;
    }

    public bool Equals(LevelInfo other)
    {
        return worldNum == other.worldNum && levelNum == other.levelNum;
    }

    public override bool Equals(object obj)
    {
        return obj is LevelInfo other && Equals(other);
    }

    public override int GetHashCode()
    {
        // World 2, level 5 gives 2005; a level number of 1000 or more shares hashes with the next
        // world.
        return worldNum * 1000 + levelNum;
    }
}
