/*
 * Event data type carrying a title and message string, derived from EventArgs.
 */
using System;

namespace PELRINIA
{
    public class NotificationEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message{ get; set; }
    }
}
