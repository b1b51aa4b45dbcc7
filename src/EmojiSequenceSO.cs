using UnityEngine;

// The emoji a level shows at its start or end
public class EmojiSequenceSO : ScriptableObject
{
    public LevelInfo levelInfo;
    public EmojiPositioning positioning;
    public Sprite emoji;
}
