using Android.App;
using Android.Views;
using PELRINIA.Renderers;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.Dependency(typeof(PELRINIA.Droid.StatusBarRenderer))]
namespace PELRINIA.Droid
{
    /// <summary>
    /// Colours the status bar of the activity that runs Forms. The window must draw the system bar
    /// backgrounds and not be translucent, or Android ignores the colour.
    /// </summary>
    public class StatusBarRenderer : IStatusBarRenderer
    {
        public void SetStatusBarColor(Xamarin.Forms.Color color)
        {
            var window = ((Activity)Forms.Context).Window;
            window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            window.ClearFlags(WindowManagerFlags.TranslucentStatus);
            window.SetStatusBarColor(color.ToAndroid());
        }
    }
}
