// Stand-in for Android.App.Instrumentation (Mono.Android): how the launcher, like Android, drives an activity's lifecycle.
using Android.OS;

namespace Android.App
{
    public class Instrumentation
    {
        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.PerformCreate(icicle);

        public void CallActivityOnStart(Activity activity) => activity.PerformStart();
    }
}
