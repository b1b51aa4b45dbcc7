/*
 * Asset of two colours, a start offset and a level size, all set in the editor.
 */
using UnityEngine;

public class BlueprintToSpriteOptionsSO : ScriptableObject
{
    public Color32 baseColor;
    public Color32 lineColor;
    public Vector2Int startOffset;
    public Vector2Int levelSize;
}
