// Stand-in for Xamarin.Essentials' Launcher: opening a uri hands it to the browser, shown as a "[browser] <url>" trace line.
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Trace.WriteLine($"[browser] {uri}");
            return Task.CompletedTask;
        }
    }
}
