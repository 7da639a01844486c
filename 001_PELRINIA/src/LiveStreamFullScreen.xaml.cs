/*
 * Shows a live stream in full screen and keeps its overlay controls in step with the shared media
 * player. The constructor sends orientation and full-screen messages, stores the channel name, URL
 * and logo, and starts with the controls hidden. OnAppearing copies the player's current state
 * onto the play button and spinner and subscribes to state changes, which Current_StateChanged
 * then applies. OnDisappearing sends the opposite messages, unsubscribes, and may push a
 * LiveStreaming page. Taps on the video toggle the controls, and the cast tap either stops a
 * running cast session or opens a cast popup with the stream URL.
 */
using System;
using PELRINIA.Models;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MediaManager.Player;
using MediaManagerPlayer = MediaManager.Player;
using MediaManager;
using MediaManager.Playback;

namespace PELRINIA
{
    public partial class LiveStreamFullScreen : ContentPage
    {
        bool touchedinside = false;

        /// <summary>
        /// Tracks whether the three overlay groups are shown; only ShowControles and HideControles
        /// change it, and the video tap handler reads it to choose which of the two to call.
        /// </summary>
        private bool IsControlesVisible { get; set; }
        public string Logo { get; set; }
        public string LiveStreamUrl { get; set; }
        public string CName { get; set; }
        public LiveStreamFullScreen(string ChannelName, string Url, string ChannelLogo)
        {
            InitializeComponent();
            // Both messages are answered in OnDisappearing by preventLandScape and NoFullScreen,
            // so each time the page is shown and then leaves, one pair goes out in each direction.
            MessagingCenter.Send(this, "allowLandScapePortrait");

            MessagingCenter.Send(this, "FullScreen");
            LiveStreamUrl = Url;
            Logo = ChannelLogo;
            CName = ChannelName;
            // Controls start hidden, so the first tap on the video shows them.
            HideControles();

        }
        protected override void OnAppearing()
        {

            // The three checks are separate ifs, each reading the player state afresh; any state
            // other than Buffering, Playing or Paused leaves the button and spinner as they were.
            if (MediaManager.CrossMediaManager.Current.State == MediaManagerPlayer.MediaPlayerState.Buffering)
            {
                PlayPauseButton.IsVisible = false;
                activityIndicator.IsVisible = true;

            }
            if (MediaManager.CrossMediaManager.Current.State == MediaManagerPlayer.MediaPlayerState.Playing)
            {
                PlayPauseButton.Source = "btnpause.png";
                PlayPauseButton.IsVisible = true;
                activityIndicator.IsVisible = false;
                PlayerStatus.isPlayerOpen = true;
            }
            if (MediaManager.CrossMediaManager.Current.State == MediaManagerPlayer.MediaPlayerState.Paused)
            {
                // Paused only swaps the icon, so a button hidden earlier by Buffering stays hidden
                // until Playing arrives.
                PlayPauseButton.Source = "btnplay.png";
            }
            // Subscribed on every appearance and removed again in OnDisappearing.
            MediaManager.CrossMediaManager.Current.StateChanged += Current_StateChanged;

            base.OnAppearing();

        }
        void ShowControles()
        {
            CenterControles.IsVisible = true;
            BottomControles.IsVisible = true;
            ResizeButton.IsVisible = true;
            IsControlesVisible = true;
        }
        void HideControles()
        {

            CenterControles.IsVisible = false;
            BottomControles.IsVisible = false;
            ResizeButton.IsVisible = false;
            IsControlesVisible = false;
        }


        async void ChromeCastgesture_Tapped(System.Object sender, System.EventArgs e)
        {
            // Local playback is paused before either branch, so both stopping and starting a cast
            // also pause the on-device stream.
            await MediaManager.CrossMediaManager.Current.Pause();
            String castUrl = LiveStreamUrl;
            // A non-null media channel means a cast session exists, so this branch tears it down
            // instead of opening the cast picker.
            if (ChromecastControle.mediaChannel != null)
            {
                // The loading popup covers the stop call and is popped afterwards whether the stop
                // succeeded or threw.
                await Navigation.PushPopupAsync(new Loading(""));
                try
                {
                    await ChromecastControle.mediaChannel.StopAsync();
                    ChromecastControle.IsCasting = false;
                    ChromecastControle.mediaChannel = null;
                    ChromecastControle.mediaStatus = null;
                    ChromecastControle.SelectedCastDevice = null;
                    ChromecastControle.sender = null;
                }
                catch (Exception ex)
                {
                    // On failure the stop is tried once more with its own error ignored, and the
                    // shared cast fields are cleared the same way, so the next tap reaches the
                    // else branch.
                    try
                    {
                        await ChromecastControle.mediaChannel.StopAsync();
                    }
                    catch (Exception)
                    {
                    }
                    ChromecastControle.IsCasting = false;
                    ChromecastControle.mediaChannel = null;
                    ChromecastControle.mediaStatus = null;
                    ChromecastControle.SelectedCastDevice = null;
                    ChromecastControle.sender = null;
                }
                await Navigation.PopPopupAsync();
            }
            else
            {
                // Both handlers change the cast icon only while IsCasting is true; otherwise the
                // message is ignored.
                MessagingCenter.Subscribe<ChromeCast>(this, "castingstarted", messageSender =>
                {
                    if (ChromecastControle.IsCasting == true)
                    {
                        ChromeCastButton.Source = "chromecasting2.png";

                    }
                });
                MessagingCenter.Subscribe<ChromeCast>(this, "castingended", messageSender =>
                {
                    if (ChromecastControle.IsCasting == true)
                    {
                        ChromeCastButton.Source = "chromecast.png";

                    }
                });
                // The popup receives the stream URL the constructor stored.
                await Navigation.PushPopupAsync(new ChromeCast(castUrl));

            }
        }
        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
        protected async override void OnDisappearing()
        {
            MessagingCenter.Send(this, "preventLandScape");

            MessagingCenter.Send(this, "NoFullScreen");
            MediaManager.CrossMediaManager.Current.StateChanged -= Current_StateChanged;
            // When the flag is set, leaving this page pushes a modal LiveStreaming page with true;
            // the flag is cleared afterwards so a later disappearance does not push it again.
            if (livePlayer.FullScreenRequested)
            {

                await Navigation.PushModalAsync(new LiveStreaming(true), true);
            }
            livePlayer.FullScreenRequested = false;

            base.OnDisappearing();
        }
        async void ResizeButtonGesture_Tapped(System.Object sender, System.EventArgs e)
        {
            // Popping the modal causes OnDisappearing to run, which sends the orientation and
            // full-screen messages that undo the constructor's.
            await this.Navigation.PopModalAsync(true);
        }

        void VideoViewClicked_Tapped(System.Object sender, System.EventArgs e)
        {
            touchedinside = true;
            // Each tap flips the overlay: hidden controls are shown, shown ones are hidden.
            if (IsControlesVisible == false)
            {
                ShowControles();
            }
            else
            {
                touchedinside = false;
                HideControles();
            }
        }
        async void PlayPauseButtonGesture_Tapped(System.Object sender, System.EventArgs e)
        {
            // PlayPause toggles the player; the icon is not set here but arrives through
            // StateChanged once the player changes state.
            await MediaManager.CrossMediaManager.Current.PlayPause();

        }

        /// <summary>
        /// The player can raise StateChanged off the UI thread, so these view updates run on it,
        /// wrapped in a try that swallows any exception. Buffering hides the button and shows the
        /// spinner, Playing does the reverse, and Paused only swaps the icon.
        /// </summary>
        private void Current_StateChanged(object sender, StateChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (e.State == MediaManager.Player.MediaPlayerState.Buffering)
                    {
                        PlayPauseButton.IsVisible = false;
                        activityIndicator.IsVisible = true;

                    }
                    if (e.State == MediaManager.Player.MediaPlayerState.Playing)
                    {
                        PlayPauseButton.Source = "btnpause.png";
                        PlayPauseButton.IsVisible = true;
                        activityIndicator.IsVisible = false;
                        // Playing also sets the shared isPlayerOpen flag, matching what
                        // OnAppearing does for the same state.
                        PlayerStatus.isPlayerOpen = true;
                    }
                    if (e.State == MediaManager.Player.MediaPlayerState.Paused )
                    {
                        PlayPauseButton.Source = "btnplay.png";
                    }
                }
                catch (Exception)
                {

                }
            });
     

        }
    }
}
