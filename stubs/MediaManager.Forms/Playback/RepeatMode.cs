// Stand-in for MediaManager's RepeatMode.
namespace MediaManager.Playback
{
    public enum RepeatMode
    {
        Off,
        One
    }
}
