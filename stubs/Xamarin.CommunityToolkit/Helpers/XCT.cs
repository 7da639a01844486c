// Stand-in for Xamarin.CommunityToolkit's XCT.Init, called by the Android head's XCTInitCaller.
namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        // Calling it is what matters: it loads this assembly, so XAML read at run time finds the
        // xct: namespace (its XmlnsDefinitions). The stand-in has no platform effects to register.
        public static void Init()
        {
        }
    }
}
