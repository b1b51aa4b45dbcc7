/// <summary>
/// Three emoji positions: start, end, and spitRelease.
/// </summary>
public enum EmojiPositioning
{
    start,
    end,
    spitRelease
}
