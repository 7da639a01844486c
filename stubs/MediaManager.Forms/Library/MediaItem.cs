// Stand-in for MediaManager's MediaItem: the item the extractor creates for a url.
namespace MediaManager.Library
{
    internal sealed class MediaItem : IMediaItem
    {
        public MediaItem(string mediaUri)
        {
            MediaUri = mediaUri;
        }

        public string MediaUri { get; set; }
        public MediaType MediaType { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string AlbumArtist { get; set; }
        public object AlbumImage { get; set; }
        public object Image { get; set; }
        public object DisplayImage { get; set; }
        public string AlbumImageUri { get; set; }
        public string ImageUri { get; set; }
        public string DisplayImageUri { get; set; }
    }
}
