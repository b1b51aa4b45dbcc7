/// <summary>
/// Three play modes: story, replay and challenge.
/// </summary>
public enum PlayType
{
	story,
	replay,
	challenge,
}
