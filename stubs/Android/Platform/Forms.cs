// Stand-in for Xamarin.Forms.Platform.Android's Forms and FormsMaterial (Init) and ColorExtensions.ToAndroid: sets Forms up to run on the screenless platform.
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>The activity that called Init.</summary>
        public static Context Context { get; private set; }

        /// <summary>
        /// Unlike Xamarin.Forms, whose Init sets up renderers and reads the real display, this Init
        /// ignores the bundle and starts the screenless platform on the activity instead.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            Context = activity;
            Screenless.Start(activity);
            IsInitialized = true;
        }
    }

    public static class FormsMaterial
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Context context, Bundle bundle)
        {
            if (!Forms.IsInitialized)
                throw new InvalidOperationException("Call Forms.Init() before FormsMaterial.Init().");
            IsInitialized = true;
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color)
        {
            byte Channel(double value) => (byte)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
            return new global::Android.Graphics.Color(Channel(color.R), Channel(color.G), Channel(color.B), Channel(color.A));
        }
    }
}
