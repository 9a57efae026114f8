// Stands in for UniTask (Cysharp.Threading.Tasks): the game only names its namespace in a using, so the namespace is all there is.
namespace Cysharp.Threading.Tasks
{
    internal static class UniTaskNamespace
    {
    }
}
