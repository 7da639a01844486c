// Stand-in for Android.Content.Context (Mono.Android): the system service the Droid notification manager asks for.
using Android.App;

namespace Android.Content
{
    public class Context
    {
        public const string NotificationService = "notification";

        NotificationManager notificationManager;

        public virtual object GetSystemService(string name)
        {
            if (name == NotificationService)
                return notificationManager ??= new NotificationManager();
            return null;
        }
    }
}
