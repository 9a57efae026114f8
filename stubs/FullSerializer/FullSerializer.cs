// Stands in for FullSerializer: the game only names its namespace in a using, so the namespace is all there is.
namespace FullSerializer
{
    internal static class fsNamespace
    {
    }
}
