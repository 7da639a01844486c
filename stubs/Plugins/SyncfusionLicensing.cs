// Stand-in for Syncfusion.Licensing: the app imports the namespace (`using Syncfusion.Licensing;`) but calls nothing in it, so this only makes the namespace exist.
namespace Syncfusion.Licensing
{
    internal static class NamespaceMarker
    {
    }
}
