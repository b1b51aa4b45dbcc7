using System.Collections.Generic;

/// <summary>
/// Serializable pairing of a WorldInfo with its list of blueprints.
/// </summary>
[System.Serializable]
public struct World
{
    public WorldInfo worldInfo;
    public List<Blueprint> blueprints;
}
