/// <summary>
/// Serializable pack metadata holding a single long modified value.
/// </summary>
[System.Serializable]
public struct WorldPackInfo
{
    public long modified;
}
