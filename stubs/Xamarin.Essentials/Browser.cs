// Stand-in for Xamarin.Essentials' Browser: opening a page shows it as a "[browser] <url>" trace line.
using System.Diagnostics;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred
    }

    public enum BrowserTitleMode
    {
        Show
    }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }
        public BrowserTitleMode TitleMode { get; set; }
        public System.Drawing.Color PreferredControlColor { get; set; }
        public System.Drawing.Color PreferredToolbarColor { get; set; }
    }

    public static class Browser
    {
        /// <summary>
        /// The options are ignored here; Xamarin.Essentials applies their launch mode and colours.
        /// </summary>
        public static Task OpenAsync(string uri, BrowserLaunchOptions options)
        {
            Trace.WriteLine($"[browser] {uri}");
            return Task.CompletedTask;
        }
    }
}
