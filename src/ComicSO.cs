using UnityEngine;

// A comic: its frames, shown before the level it belongs to
public class ComicSO : ScriptableObject
{
    public LevelInfo beforeLevel;
    public Sprite[] frames;
}
