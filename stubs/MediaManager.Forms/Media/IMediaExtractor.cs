// Stand-in for MediaManager's media extractor: makes a media item from a url.
using System.Threading.Tasks;
using MediaManager.Library;

namespace MediaManager.Media
{
    public interface IMediaExtractor
    {
        Task<IMediaItem> CreateMediaItem(string url);
    }

    internal sealed class MediaExtractor : IMediaExtractor
    {
        // The stream type is read from the url's ending (.mpd is DASH, .m3u8 is HLS).
        public async Task<IMediaItem> CreateMediaItem(string url)
        {
            // Like the device's extractor, which opens the stream first, the item arrives on a later turn.
            await Task.Yield();
            IMediaItem item = new MediaItem(url);
            string path = url ?? "";
            int query = path.IndexOfAny(new[] { '?', '#' });
            if (query >= 0)
                path = path.Substring(0, query);
            path = path.ToLowerInvariant();
            if (path.EndsWith(".mpd"))
                item.MediaType = MediaType.Dash;
            else if (path.EndsWith(".m3u8"))
                item.MediaType = MediaType.Hls;
            return item;
        }
    }
}
