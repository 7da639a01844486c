// Stand-in for Rg.Plugins.Popup's Android half (Popup.Init): records that popups were set up on this activity.
using Android.Content;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static bool IsInitialized { get; private set; }

        public static Context Context { get; private set; }

        public static void Init(Context context)
        {
            Context = context;
            IsInitialized = true;
        }
    }
}
