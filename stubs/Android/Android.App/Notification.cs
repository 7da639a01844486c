// Stand-in for Android.App.Notification, NotificationChannel and NotificationManager (Mono.Android): a shown notification is one `[notification] title: message` line.
using System.Collections.Generic;
using System.Diagnostics;
using Android.Content;

namespace Android.App
{
    public enum NotificationImportance
    {
        Low = 2,
        Default = 3,
        High = 4
    }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
    }

    public class Notification
    {
        Notification(string channelId, string title, string text)
        {
            ChannelId = channelId;
            Title = title;
            Text = text;
        }

        public string ChannelId { get; }
        internal string Title { get; }
        internal string Text { get; }

        public class Builder
        {
            readonly string channelId;
            string title;
            string text;

            public Builder(Context context, string channelId)
            {
                // The context is ignored in this stub; Android's Notification.Builder uses it to
                // build the notification.
                this.channelId = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                this.text = text;
                return this;
            }

            public Notification Build() => new Notification(channelId, title, text);
        }
    }

    public class NotificationManager
    {
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            // This stub replaces an existing channel outright, while Android only updates the name
            // and description of a channel that already exists.
            channels[channel.Id] = channel;
        }

        /// <summary>
        /// Shows the notification (the phone's notification shade is one trace line here); as on
        /// Android, one on a channel that was never created is dropped.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            if (channels.ContainsKey(notification.ChannelId))
                Trace.WriteLine("[notification] " + notification.Title + ": " + notification.Text);
        }
    }
}
