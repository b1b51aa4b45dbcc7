using System.Collections.Generic;

/// <summary>
/// Serializable pack: a WorldPackInfo plus its list of worlds.
/// </summary>
[System.Serializable]
public struct WorldPack
{
    public WorldPackInfo worldPackInfo;
    public List<World> worlds;
}
