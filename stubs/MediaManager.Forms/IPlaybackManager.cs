// Stand-in for MediaManager's IPlaybackManager: play, seek and the playback events.
using System;
using System.Threading.Tasks;
using MediaManager.Media;
using MediaManager.Player;
using MediaManager.Playback;

namespace MediaManager
{
    public interface IPlaybackManager
    {
        MediaPlayerState State { get; }
        TimeSpan Position { get; }
        TimeSpan Duration { get; }

        Task Play();
        Task Pause();
        Task Stop();
        Task PlayPause();
        Task SeekTo(TimeSpan position);
        Task StepForward();
        Task StepBackward();

        event EventHandler<StateChangedEventArgs> StateChanged;
        event EventHandler<PositionChangedEventArgs> PositionChanged;
        event EventHandler<MediaItemEventArgs> MediaItemFinished;
    }
}
