// Stand-in for MediaManager's player: a plain device that keeps its item, state and position (advancing with the clock while playing), raises its events and writes a "[player]" line on play, pause and stop.
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using MediaManager.Library;
using MediaManager.Media;
using MediaManager.Notifications;
using MediaManager.Player;
using MediaManager.Playback;
using MediaManager.Queue;
using Xamarin.Forms;

namespace MediaManager
{
    internal sealed class MediaManagerImplementation : IMediaManager
    {
        internal static readonly MediaManagerImplementation Instance = new MediaManagerImplementation();

        static readonly TimeSpan StepSize = TimeSpan.FromSeconds(10);

        readonly MediaQueue queue = new MediaQueue();
        readonly Stopwatch clock = new Stopwatch(); // runs only while playing
        TimeSpan positionAtClockStart;
        bool reportingPosition;

        public IMediaExtractor Extractor { get; } = new MediaExtractor();
        public INotificationManager Notification { get; } = new NotificationManager();
        public bool ClearQueueOnPlay { get; set; }
        /// <summary>
        /// KeepScreenOn and RepeatMode are only stored and nothing in this stub reads them, so
        /// repeating and the screen are unaffected, unlike MediaManager, which applies both.
        /// </summary>
        public bool KeepScreenOn { get; set; }
        public RepeatMode RepeatMode { get; set; }

        public MediaPlayerState State { get; private set; } = MediaPlayerState.Stopped;
        public TimeSpan Position => positionAtClockStart + clock.Elapsed;
        // A live stream has no length; the stand-in plays no real media to read one from.
        public TimeSpan Duration => TimeSpan.Zero;

        internal IMediaItem CurrentItem => queue.Current;

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<Playback.PositionChangedEventArgs> PositionChanged;
#pragma warning disable CS0067 // the streams have no end the stand-in could reach
        public event EventHandler<MediaItemEventArgs> MediaItemFinished;
#pragma warning restore CS0067

        // The shared-code half has nothing to prepare: the device is ready once created.
        public void Init()
        {
        }

        public bool IsPlaying() => State == MediaPlayerState.Playing;

        public Task Play(IMediaItem mediaItem) => Play(mediaItem, TimeSpan.Zero);

        public Task Play(IMediaItem mediaItem, TimeSpan startAt)
        {
            if (mediaItem == null)
                throw new ArgumentNullException(nameof(mediaItem));
            if (State != MediaPlayerState.Stopped)
                SetState(MediaPlayerState.Stopped);
            if (ClearQueueOnPlay)
                queue.Clear();
            queue.Add(mediaItem);
            queue.Current = mediaItem;
            MoveTo(startAt);
            // This stub goes straight from Stopped to Playing and never reports Loading or
            // Buffering, which MediaManager's player passes through while it opens a stream.
            SetState(MediaPlayerState.Playing);
            return Task.CompletedTask;
        }

        public Task Play()
        {
            if (queue.Current != null && State != MediaPlayerState.Playing)
                SetState(MediaPlayerState.Playing);
            return Task.CompletedTask;
        }

        public Task Pause()
        {
            if (State == MediaPlayerState.Playing)
                SetState(MediaPlayerState.Paused);
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            if (State != MediaPlayerState.Stopped)
                SetState(MediaPlayerState.Stopped);
            MoveTo(TimeSpan.Zero);
            return Task.CompletedTask;
        }

        public Task PlayPause() => IsPlaying() ? Pause() : Play();

        public Task SeekTo(TimeSpan position)
        {
            MoveTo(position);
            return Task.CompletedTask;
        }

        public Task StepForward() => SeekTo(Position + StepSize);

        public Task StepBackward() => SeekTo(Position - StepSize);

        // Releases the current session: the player stops and forgets its items.
        public void Dispose()
        {
            Stop();
            queue.Clear();
        }

        void MoveTo(TimeSpan position)
        {
            positionAtClockStart = position < TimeSpan.Zero ? TimeSpan.Zero : position;
            if (clock.IsRunning)
                clock.Restart();
            else
                clock.Reset();
        }

        void SetState(MediaPlayerState state)
        {
            if (state == MediaPlayerState.Playing)
            {
                clock.Start();
            }
            else
            {
                positionAtClockStart += clock.Elapsed;
                clock.Reset();
            }
            State = state;

            var item = queue.Current;
            Trace.WriteLine($"[player] {state.ToString().ToLowerInvariant()} {item?.MediaUri} ({item?.MediaType}, {item?.Title})");
            StateChanged?.Invoke(this, new StateChangedEventArgs(state));

            if (state == MediaPlayerState.Playing)
                ReportPosition();
        }

        // While playing, listeners of PositionChanged hear the position once a second.
        void ReportPosition()
        {
            if (reportingPosition || PositionChanged == null)
                return;
            reportingPosition = true;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (State != MediaPlayerState.Playing)
                {
                    reportingPosition = false;
                    return false;
                }
                PositionChanged?.Invoke(this, new Playback.PositionChangedEventArgs(Position));
                return true;
            });
        }

        /// <summary>
        /// Both settings are only kept; this stub shows no status-bar notification, whereas
        /// MediaManager shows one when Enabled is true.
        /// </summary>
        sealed class NotificationManager : INotificationManager
        {
            public bool Enabled { get; set; }
            public bool ShowNavigationControls { get; set; }
        }
    }
}
