/*
 * Draws level thumbnails into one shared 512 by 512 point-filtered texture, used as an atlas of
 * 32-pixel cells with 16 per row. Each Generate plots a blueprint's tiles into cell number _count,
 * cuts a Sprite from that cell and advances _count. When _count is zero, the whole atlas is first
 * filled with the base color. ResetCount makes the next Generate wipe the atlas and restart; since
 * all sprites share the texture, earlier sprites then show the new pixels.
 */
using UnityEngine;

public static class BlueprintToSprite
{
    private static readonly int FULL_DIM;
    private static readonly int SPRITE_DIM;
    private static readonly int SPRITES_PER_ROW;

    private static Texture2D _tex;

    private static Color32[] _cols;

    private static int _count;

    static BlueprintToSprite()
    {
        FULL_DIM = 512;
        SPRITE_DIM = 32;
        SPRITES_PER_ROW = FULL_DIM / SPRITE_DIM; //16
        _tex = new Texture2D(FULL_DIM, FULL_DIM, TextureFormat.RGBA32, false);
        _count = 0;
        // Pixels are edited in this CPU-side array and reach the texture only when Apply runs.
        _cols = _tex.GetPixels32();
        _tex.filterMode = FilterMode.Point;
    }

    public static void ResetCount()
    {
        _count = 0;
    }

    private static void Clear(BlueprintToSpriteOptionsSO options)
    {
        for (int i = 0; i < _cols.Length; i++)
        {
            _cols[i] = options.baseColor;
        }
        _count = 0;
        Apply();
    }

    public static Sprite Generate(Blueprint blueprint, BlueprintToSpriteOptionsSO options)
    {
        if (_count == 0)
        {
            Clear(options);
        }
        foreach (TileData tile in blueprint.tileDataList)
        {
            if (tile.blockType > BlockType.deadly)
            {
                continue;
            }
            int x = (int)tile.localPosition.x;
            int y = (int)tile.localPosition.y + 9;
            int index = IndexFromCoordinates(x, y, _count);
            // Only indices outside the whole atlas are dropped.
            if (index < _cols.Length && index >= 0)
            {
                _cols[index] = options.lineColor;
            }
        }
        Vector2Int offset = GetOffsetOf(_count) + options.startOffset;
        Sprite sprite = Sprite.Create(_tex, new Rect(offset.x, offset.y, options.levelSize.x, options.levelSize.y), Vector2.one * 0.5f);
        Apply();
        _count++;
        return sprite;
    }

    private static void Apply()
    {
        _tex.SetPixels32(_cols);
        _tex.Apply();
    }

    /// <summary>
    /// For sprite 17 and tile (3, 4), the cell origin is (32, 32), so the index is 35 + 36 * 512 =
    /// 18467.
    /// </summary>
    private static int IndexFromCoordinates(int x, int y, int spriteNum)
    {
        Vector2Int off = GetOffsetOf(spriteNum);
        int wx = x + off.x;
        int wy = y + off.y;
        int index = wx + wy * FULL_DIM;
        return index;
    }

    private static Vector2Int GetOffsetOf(int spriteNum)
    {
        int col = spriteNum % SPRITES_PER_ROW;
        int row = spriteNum / SPRITES_PER_ROW;
        int x = col * SPRITE_DIM;
        int y = row * SPRITE_DIM;
        return new Vector2Int(x, y);
    }
}
