// Stand-in for MediaManager's notification settings (the player's notification in the status bar).
namespace MediaManager.Notifications
{
    public interface INotificationManager
    {
        bool Enabled { get; set; }
        bool ShowNavigationControls { get; set; }
    }
}
