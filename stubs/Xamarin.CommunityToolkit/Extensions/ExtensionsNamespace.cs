// Stand-in for the Xamarin.CommunityToolkit.Extensions namespace, which the app imports but calls nothing from: this empty internal class only makes the namespace exist.
namespace Xamarin.CommunityToolkit.Extensions
{
    internal static class ExtensionsNamespace
    {
    }
}
