/// <summary>
/// Serializable value pairing a world number with whether it is custom.
/// </summary>
[System.Serializable]
public struct WorldInfo
{
    public int worldNum;
    public bool isCustomWorld;

    public WorldInfo(int worldNum, bool isCustomWorld)
    {
        this.worldNum = worldNum;
        this.isCustomWorld = isCustomWorld;
    }
}
