using System;
using Android.App;
using PELRINIA.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(PELRINIA.Droid.AndroidNotificationManager))]
namespace PELRINIA.Droid
{
    /// <summary>
    /// Programme reminders as Android notifications. A booked reminder waits on the main thread's
    /// timer; when it is due the notification is shown and NotificationReceived is raised with its
    /// title and message.
    /// </summary>
    public class AndroidNotificationManager : INotificationManager
    {
        const string DefaultChannelId = "default";
        const string DefaultChannelName = "GARVORA NOW";

        int messageId;

        public event EventHandler NotificationReceived;

        /// <summary>
        /// Creates the default channel. Android shows nothing on a channel that was never created,
        /// so every send or booking makes sure of its channel first.
        /// </summary>
        public void Initialize()
        {
            CreateChannel(DefaultChannelId, DefaultChannelName);
        }

        public void SendNotification(string title, string message, DateTime? notifyTime = null)
        {
            Initialize();
            if (notifyTime.HasValue)
                Book(title, message, notifyTime.Value, DefaultChannelId);
            else
                Show(title, message, DefaultChannelId);
        }

        public void ReceiveNotification(string title, string message)
        {
            NotificationReceived?.Invoke(this, new NotificationEventArgs { Title = title, Message = message });
        }

        /// <summary>
        /// Books the reminder for minutesBefore minutes ahead of start, on the station's own channel.
        /// </summary>
        public void ScheduleNotification(string title, string message, DateTime start, int minutesBefore, string channel)
        {
            CreateChannel(channel, channel);
            Book(title, message, start.AddMinutes(-minutesBefore), channel);
        }

        void Book(string title, string message, DateTime when, string channel)
        {
            var delay = when - DateTime.Now;
            if (delay <= TimeSpan.Zero)
            {
                Show(title, message, channel);
                return;
            }
            Device.StartTimer(delay, () =>
            {
                Show(title, message, channel);
                return false;
            });
        }

        void Show(string title, string message, string channel)
        {
            var notification = new Notification.Builder(Forms.Context, channel)
                .SetContentTitle(title)
                .SetContentText(message)
                .Build();
            Manager.Notify(messageId++, notification);
            ReceiveNotification(title, message);
        }

        void CreateChannel(string id, string name)
        {
            Manager.CreateNotificationChannel(new NotificationChannel(id, name, NotificationImportance.Default));
        }

        static NotificationManager Manager =>
            (NotificationManager)Forms.Context.GetSystemService(global::Android.Content.Context.NotificationService);
    }
}
