// Stand-in for Xamarin.Essentials' VersionTracking: the current build is the app's build number (AppInfo.BuildString).
namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        // Track keeps a history of the versions run on the device. The stand-in device starts fresh
        // on every run and the app reads no history, so there is nothing to record.
        public static void Track()
        {
        }

        public static string CurrentBuild => AppInfo.BuildString;
    }
}
