/*
 * Keeps shared static state for live channel playback: a fullscreen flag, the last channel played
 * and the channel list.
 */
using System.Collections.ObjectModel;
using PELRINIA.Models;
namespace PELRINIA
{
    public static class livePlayer
    {
        public static bool FullScreenRequested { get; set; }
        public static LiveModel LastPlaying { get; set; }
        public static ObservableCollection<LiveModel> LiveChannels { get; set; }
    }
}
