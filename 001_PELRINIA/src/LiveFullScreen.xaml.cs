/*
 * Plays a live stream full screen. Construction broadcasts messages allowing landscape and full
 * screen. Appearing builds a DASH media item from the static CurrentPlaying values and plays it
 * through CrossMediaManager in the cmm view. The back button and the full-screen button send the
 * reverse messages; the button also stops playback and pops the modal. Every disappearance pushes
 * a new LiveStreaming modal.
 */
using MediaManager;
using MediaManager.Library;
using PELRINIA.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveFullScreen : ContentPage
    {
        public string currentChannel { get; set; }
        public string currenturl { get; set; }
        public LiveFullScreen()
        {
            MessagingCenter.Send(this, "allowLandScape");
            MessagingCenter.Send(this, "allowLandScapePortrait");
            MessagingCenter.Send(this, "FullScreen");
            InitializeComponent();
        }


        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Send(this, "preventLandScape");
            MessagingCenter.Send(this, "NoFullScreen");
            MessagingCenter.Send(this, "CloseFullScree");

            return base.OnBackButtonPressed();

        }

        protected override async void OnDisappearing()
        {
            // This runs on any disappearance, including the pop done by navigateToHome, so leaving
            // this page always opens LiveStreaming.
            await Navigation.PushModalAsync(new LiveStreaming(), true);
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            // Playback reads the static CurrentPlaying values; the currentChannel and currenturl
            // properties are not used here.
            loadAndroidVideo(Models.CurrentPlaying.url, Models.CurrentPlaying.Channel, Models.CurrentPlaying.img);
            base.OnAppearing();
        }

        private async void loadAndroidVideo(string url, string title, string image)
        {
            try
            {
                // A running stream is stopped first so that the new item does not play alongside
                // the previous one.
                if (CrossMediaManager.Current.IsPlaying())
                {

                    await CrossMediaManager.Current.Stop();
                }
                IMediaItem item = await CrossMediaManager.Current.Extractor.CreateMediaItem(url);
                // The type is forced to DASH whatever the url points to.
                item.MediaType = MediaType.Dash;
                item.Title = title;
                item.Artist = "Live..";
                item.Album = title;
                // new Uri throws on a null or malformed image string; the catch below turns that
                // into an alert.
                item.AlbumImage = new UriImageSource
                {
                    Uri = new Uri(image),
                    CachingEnabled = true
                };
                // This replaces the "Live.." value set above, so the item's Artist is the channel
                // name.
                item.Artist = CurrentPlaying.Channel;
                CrossMediaManager.Current.Notification.Enabled = false;
                CrossMediaManager.Current.Notification.ShowNavigationControls = false;
                await CrossMediaManager.Current.Play(item);
                CrossMediaManager.Current.KeepScreenOn = true;
                this.cmm.Source = item;
                cmm.IsVisible = true;

            }
            catch (Exception e)
            {
                await DisplayAlert("dd", e.Message, "");
            }


        }

        private async void BtnFullScreenGest_Tapped(object sender, EventArgs e)
        {
            await BtnFullScreen.ScaleTo(0.8, 100, null);
            // navigateToHome is not awaited, so the messages below go out while stop and pop are
            // still running.
            navigateToHome();
            MessagingCenter.Send(this, "preventLandScape");
            MessagingCenter.Send(this, "NoFullScreen");
            MessagingCenter.Send(this, "CloseFullScree");
            await BtnFullScreen.ScaleTo(1, 100, null);
        }

        protected async void navigateToHome()
        {
            // Failures from stopping or popping are swallowed.
            try
            {
                await CrossMediaManager.Current.Stop();
                await Navigation.PopModalAsync(true);
            }
            catch (Exception)
            {

            }
        }
    }
}
