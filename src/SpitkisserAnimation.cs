/// <summary>
/// Eight spitkisser animations, from sad through dancing.
/// </summary>
public enum SpitkisserAnimation
{
    sad,
    devastated,
    hiding,
    shocked,
    cute,
    angryShake1,
    angryShake2,
    dancing
}
