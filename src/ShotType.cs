/// <summary>
/// Two shot kinds: notLegal and normal.
/// </summary>
public enum ShotType
{
	notLegal,
	normal,
}
