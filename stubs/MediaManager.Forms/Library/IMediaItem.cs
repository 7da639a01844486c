// Stand-in for MediaManager's IMediaItem: what the player plays and the details it shows for it.
namespace MediaManager.Library
{
    public interface IMediaItem
    {
        string MediaUri { get; set; }
        MediaType MediaType { get; set; }
        string Title { get; set; }
        string Artist { get; set; }
        string Album { get; set; }
        string AlbumArtist { get; set; }
        // The app sets both Xamarin.Forms Images and ImageSources here.
        object AlbumImage { get; set; }
        object Image { get; set; }
        object DisplayImage { get; set; }
        string AlbumImageUri { get; set; }
        string ImageUri { get; set; }
        string DisplayImageUri { get; set; }
    }
}
