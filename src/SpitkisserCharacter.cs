/// <summary>
/// Four character values, including crushAndSweetheart.
/// </summary>
public enum SpitkisserCharacter
{
    ymer,
    crush,
    sweetheart,
    crushAndSweetheart
}
