/// <summary>
/// Lists seven block sprite shapes, including a none value and inside.
/// </summary>
public enum BlockSpriteType
{
    side,
    corner,
    horseshoe,
    twoSides,
    fourSides,
    none,
    inside
}
