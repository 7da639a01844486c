// Stand-in for Xamarin.Essentials' FileSystem: the app's private files folder, a real folder under the temp folder named after the package (like /data/data/<package>/files on a phone).
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var dir = Path.Combine(Path.GetTempPath(), "android-data", AppInfo.PackageName ?? "app", "files");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }
}
