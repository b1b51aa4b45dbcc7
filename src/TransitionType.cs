/// <summary>
/// Transition kinds: none, full, or outOnly.
/// </summary>
public enum TransitionType
{
    none,
    full,
    outOnly
}
