// Stand-in for Xamarin.Essentials' Android half (Platform.Init, Platform.OnRequestPermissionsResult): reads the app's package, version and build from its AndroidManifest.xml.
using System;
using System.IO;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        static readonly XNamespace AndroidNamespace = "http://schemas.android.com/apk/res/android";

        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;
            AppInfo.PackageName = (string)manifest.Attribute("package");
            AppInfo.VersionString = (string)manifest.Attribute(AndroidNamespace + "versionName");
            AppInfo.BuildString = (string)manifest.Attribute(AndroidNamespace + "versionCode");
        }

        /// <summary>Essentials finishes its own permission requests here; the stand-in device asks for none, so there is nothing waiting.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
