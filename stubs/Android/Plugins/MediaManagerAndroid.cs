// Stand-in for MediaManager's Android half (CrossMediaManager.Current.Init(activity)): records the activity the player belongs to.
using System.Runtime.CompilerServices;
using Android.App;

namespace MediaManager
{
    public static class MediaManagerAndroidExtensions
    {
        static readonly ConditionalWeakTable<IMediaManager, Activity> activities = new ConditionalWeakTable<IMediaManager, Activity>();

        public static void Init(this IMediaManager mediaManager, Activity activity)
        {
            activities.AddOrUpdate(mediaManager, activity);
        }
    }
}
