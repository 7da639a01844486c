// Stand-in for Xamarin.CommunityToolkit's MediaElement: a view that plays its Source like a plain device (opens it, plays, position advancing with the clock) and writes a "[player]" line when it starts.
using System;
using System.Diagnostics;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class MediaElement : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(MediaElement), null, propertyChanged: OnSourceChanged);

        public static readonly BindableProperty AspectProperty =
            BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(MediaElement), Aspect.AspectFit);

        public static readonly BindableProperty KeepScreenOnProperty =
            BindableProperty.Create(nameof(KeepScreenOn), typeof(bool), typeof(MediaElement), false);

        public static readonly BindableProperty ShowsPlaybackControlsProperty =
            BindableProperty.Create(nameof(ShowsPlaybackControls), typeof(bool), typeof(MediaElement), false);

        readonly Stopwatch clock = new Stopwatch(); // runs only while playing
        TimeSpan positionAtClockStart;

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Aspect Aspect
        {
            get => (Aspect)GetValue(AspectProperty);
            set => SetValue(AspectProperty, value);
        }

        public bool KeepScreenOn
        {
            get => (bool)GetValue(KeepScreenOnProperty);
            set => SetValue(KeepScreenOnProperty, value);
        }

        public bool ShowsPlaybackControls
        {
            get => (bool)GetValue(ShowsPlaybackControlsProperty);
            set => SetValue(ShowsPlaybackControlsProperty, value);
        }

        public TimeSpan Position
        {
            get => positionAtClockStart + clock.Elapsed;
            set
            {
                positionAtClockStart = value < TimeSpan.Zero ? TimeSpan.Zero : value;
                if (clock.IsRunning)
                    clock.Restart();
                else
                    clock.Reset();
            }
        }

        // Unknown for a stream; the stand-in has no real media to read a length from.
        public TimeSpan? Duration => null;

        public event EventHandler MediaOpened;
#pragma warning disable CS0067 // a stream of unknown length never reaches its end
        public event EventHandler MediaEnded;
#pragma warning restore CS0067

        public void Play()
        {
            if (string.IsNullOrEmpty(Source) || clock.IsRunning)
                return;
            clock.Start();
            Trace.WriteLine($"[player] playing {Source} (MediaElement, )");
        }

        // A new source is opened from the start and plays at once.
        static void OnSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var element = (MediaElement)bindable;
            element.clock.Reset();
            element.positionAtClockStart = TimeSpan.Zero;
            if (string.IsNullOrEmpty((string)newValue))
                return;
            element.MediaOpened?.Invoke(element, EventArgs.Empty);
            element.Play();
        }
    }
}
