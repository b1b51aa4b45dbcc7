/// <summary>
/// Three responses to time scale: regular, none, reverse.
/// </summary>
public enum TimeScaleResponse
{
    regular,
    none,
    reverse
}
