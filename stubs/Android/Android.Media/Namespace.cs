// Stand-in for the Android.Media namespace (Mono.Android): MainActivity imports it but uses none of its types, so it only needs to exist.
namespace Android.Media
{
    internal static class NamespaceAnchor
    {
    }
}
