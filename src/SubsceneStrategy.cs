/// <summary>
/// Subscene handling: none or hide.
/// </summary>
public enum SubsceneStrategy
{
	none,
	hide
}
