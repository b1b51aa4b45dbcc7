/// <summary>
/// Two values identifying a spitkisser: one and two.
/// </summary>
public enum Spitkisser
{
    one,
    two
}
