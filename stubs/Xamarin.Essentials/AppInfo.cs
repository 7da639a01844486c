// Stand-in for Xamarin.Essentials' AppInfo: the app's package name, version and build, filled from the app's AndroidManifest.xml by the Android stand-in's Platform.Init.
namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string PackageName { get; internal set; }
        public static string VersionString { get; internal set; }
        public static string BuildString { get; internal set; }
    }
}
