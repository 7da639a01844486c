// Stand-in for MediaManager's IMediaManager: the player the app drives through CrossMediaManager.Current (its Android half, Init(activity), is an extension in the Android stand-in).
using System;
using System.Threading.Tasks;
using MediaManager.Library;
using MediaManager.Media;
using MediaManager.Notifications;
using MediaManager.Playback;

namespace MediaManager
{
    public interface IMediaManager : IPlaybackManager, IDisposable
    {
        IMediaExtractor Extractor { get; }
        INotificationManager Notification { get; }
        bool ClearQueueOnPlay { get; set; }
        bool KeepScreenOn { get; set; }
        RepeatMode RepeatMode { get; set; }

        void Init();
        bool IsPlaying();
        Task Play(IMediaItem mediaItem);
        Task Play(IMediaItem mediaItem, TimeSpan startAt);
    }
}
