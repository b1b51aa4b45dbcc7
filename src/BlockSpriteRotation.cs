/// <summary>
/// Names the four rotations of a block sprite: up, left, down, right.
/// </summary>
public enum BlockSpriteRotation
{
    up,
    left,
    down,
    right
}
