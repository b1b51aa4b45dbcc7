/*
 * Serializable level layout: which level it is, its blueprint info and its placed tiles.
 */
using System.Collections.Generic;

[System.Serializable]
public class Blueprint
{
    public LevelInfo levelInfo;
    public BlueprintInfo blueprintInfo;
    public List<TileData> tileDataList = new List<TileData>();
}
