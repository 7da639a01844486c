// Stand-in for MediaManager's MediaPlayerState.
namespace MediaManager.Player
{
    public enum MediaPlayerState
    {
        Stopped,
        Loading,
        Buffering,
        Playing,
        Paused
    }
}
