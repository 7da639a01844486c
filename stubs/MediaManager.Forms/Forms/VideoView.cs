// Stand-in for MediaManager.Forms' VideoView: the view that shows the player; given an item or a url as Source, it plays it.
using MediaManager.Library;
using MediaManager.Video;
using Xamarin.Forms;

namespace MediaManager.Forms
{
    public class VideoView : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(object), typeof(VideoView), propertyChanged: OnSourceChanged);

        public static readonly BindableProperty ShowControlsProperty =
            BindableProperty.Create(nameof(ShowControls), typeof(bool), typeof(VideoView), true);

        public static readonly BindableProperty VideoAspectProperty =
            BindableProperty.Create(nameof(VideoAspect), typeof(VideoAspectMode), typeof(VideoView), VideoAspectMode.AspectFit);

        public static readonly BindableProperty IsFullWindowProperty =
            BindableProperty.Create(nameof(IsFullWindow), typeof(bool), typeof(VideoView), false);

        // An IMediaItem, a url string, or the player itself (which only shows what it plays).
        public object Source
        {
            get => GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool ShowControls
        {
            get => (bool)GetValue(ShowControlsProperty);
            set => SetValue(ShowControlsProperty, value);
        }

        public VideoAspectMode VideoAspect
        {
            get => (VideoAspectMode)GetValue(VideoAspectProperty);
            set => SetValue(VideoAspectProperty, value);
        }

        public bool IsFullWindow
        {
            get => (bool)GetValue(IsFullWindowProperty);
            set => SetValue(IsFullWindowProperty, value);
        }

        static async void OnSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var player = MediaManagerImplementation.Instance;
            IMediaItem item = newValue as IMediaItem;
            if (item == null && newValue is string url && url.Length > 0)
                item = await player.Extractor.CreateMediaItem(url);
            if (item == null)
                return;
            // The app usually starts the item itself and then hands it to the view.
            if (ReferenceEquals(player.CurrentItem, item) && player.State != Player.MediaPlayerState.Stopped)
                return;
            await player.Play(item);
        }
    }
}
