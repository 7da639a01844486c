// Stand-in for MediaManager's MediaType: the kind of stream an item is.
namespace MediaManager.Library
{
    public enum MediaType
    {
        Default,
        Audio,
        Hls,
        Dash,
        RadioStream
    }
}
