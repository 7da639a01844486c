// Stand-in for Android.Views.Window, View and their flag enums (Mono.Android): the window flags MainActivity sets and the status bar colour, shown as `[status bar] #rrggbb`.
using System;
using System.Diagnostics;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80,
        Fullscreen = 0x400,
        ForceNotFullscreen = 0x800,
        TranslucentStatus = 0x4000000,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000)
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LowProfile = 0x1,
        HideNavigation = 0x2,
        Fullscreen = 0x4,
        ImmersiveSticky = 0x1000
    }

    public enum StatusBarVisibility
    {
        Visible = 0,
        Hidden = 1
    }

    public class View
    {
        public StatusBarVisibility SystemUiVisibility { get; set; }
    }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }

        public View DecorView { get; } = new View();

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;

        public void SetStatusBarColor(Android.Graphics.Color color)
        {
            // Unlike Android, this stub ignores the window flags and the alpha and only traces the
            // colour; Android applies it only with DrawsSystemBarBackgrounds set and
            // TranslucentStatus clear.
            Trace.WriteLine($"[status bar] #{color.R:x2}{color.G:x2}{color.B:x2}");
        }
    }
}
