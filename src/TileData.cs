/*
 * One tile of a blueprint: its block type and its local position.
 */
using UnityEngine;

[System.Serializable]
public struct TileData
{
    public BlockType blockType;
    public Vector2 localPosition;
}
