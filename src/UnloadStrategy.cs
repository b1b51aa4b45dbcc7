/// <summary>
/// Two strategies for leaving a scene: unload or hide.
/// </summary>
public enum UnloadStrategy
{
	unload,
	hide
}
