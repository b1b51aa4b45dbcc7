/// <summary>
/// Six expression kinds, from happy through idle.
/// </summary>
public enum ExpressionType
{
    happy,
    loving,
    sad,
    angry,
    shocked,
    idle
}
