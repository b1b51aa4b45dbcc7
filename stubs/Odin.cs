// Stand-in for Sirenix.OdinInspector, an editor extension: the game only names its namespace,
// which C# knows only once it holds a type.
namespace Sirenix.OdinInspector
{
    internal static class OdinNamespace { }
}
