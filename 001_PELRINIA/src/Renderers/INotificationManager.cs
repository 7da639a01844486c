/*
 * Declares a notification service: initialize it, send, receive or schedule messages, and raise
 * NotificationReceived for listeners.
 */
using System;

namespace PELRINIA.Renderers
{
    public interface INotificationManager
    {
        event EventHandler NotificationReceived;
        void Initialize();
        void SendNotification(string title, string message, DateTime? notifyTime = null);
        void ReceiveNotification(string title, string message);
        void ScheduleNotification(string title, string message, DateTime start, int minutesBefore, string channel);
    }
}
