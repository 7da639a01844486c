// Stand-in for MediaManager's VideoAspectMode: how a VideoView fits the picture.
namespace MediaManager.Video
{
    public enum VideoAspectMode
    {
        AspectFit,
        AspectFill
    }
}
