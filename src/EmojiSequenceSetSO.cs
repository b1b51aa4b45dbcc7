/*
 * GetSequence searches the sequences in order and returns the first whose level and start-or-end
 * positioning both match, or null if none does.
 */
using UnityEngine;

public class EmojiSequenceSetSO : ScriptableObject
{
    public EmojiSequenceSO[] sequences;

    public EmojiSequenceSO GetSequence(LevelInfo levelInfo, bool isStart)
    {
        var positioning = isStart ? EmojiPositioning.start : EmojiPositioning.end;
        foreach (var sequence in sequences)
        {
            if (sequence.levelInfo.Equals(levelInfo) && sequence.positioning == positioning)
            {
                return sequence;
            }
        }
        return null;
    }
}
