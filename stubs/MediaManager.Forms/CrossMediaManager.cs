// Stand-in for MediaManager's CrossMediaManager: the one media player of the device.
namespace MediaManager
{
    public static class CrossMediaManager
    {
        public static IMediaManager Current => MediaManagerImplementation.Instance;
    }
}
