// Stand-in for the FFImageLoading core namespace: the app imports it (`using FFImageLoading;`) but calls nothing in it, so this only makes the namespace exist.
namespace FFImageLoading
{
    internal static class NamespaceMarker
    {
    }
}
