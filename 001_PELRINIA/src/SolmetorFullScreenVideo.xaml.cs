/*
 * Plays one channel's stream full screen and, on exit, replaces itself with that channel's main
 * page. The constructor stores the stream URL and channel name, then sends messages asking for
 * free rotation and full-screen mode. OnAppearing starts playback through loadvideo. The on-screen
 * button and the hardware back key share one exit path: send the opposite messages, stop and
 * dispose the shared player, then call navigateToHome. OnDisappearing clears the URL, so if the
 * page appears again OnAppearing will not restart the stream.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MediaManager;
using MediaManager.Library;
using Rg.Plugins.Popup.Extensions;
using MediaManager.Playback;
using System.Runtime.CompilerServices;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolmetorFullScreenVideo : ContentPage
    {

        private string ChannelNameUrl = "";
        private string ChannelName = "";
        private bool backpressed = false;
        /// <summary>
        /// The messages are sent from the constructor, so subscribers react as soon as the page is
        /// built, before it is shown.
        /// </summary>
        public SolmetorFullScreenVideo(string  cNameUrl, string channelName)
        {

            ChannelNameUrl = cNameUrl;
            ChannelName = channelName;
            InitializeComponent();
            BtnFullScreen.Clicked += BtnFullScreen_Clicked;
            MessagingCenter.Send(this, "allowLandScapePortrait");
            MessagingCenter.Send(this, "FullScreen");


        }

        /// <summary>
        /// Mirrors OnBackButtonPressed step for step, so both ways out restore orientation and
        /// leave the player stopped before navigating.
        /// </summary>
        private void BtnFullScreen_Clicked(object sender, EventArgs e)
        {
            backpressed = true;
            MessagingCenter.Send(this, "preventLandScape");
            MessagingCenter.Send(this, "NoFullScreen");
            CrossMediaManager.Current.Stop();
            CrossMediaManager.Current.Dispose();
            navigateToHome();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // An empty or null URL leaves the page showing no video instead of handing a blank
            // source to the extractor.
            if (ChannelNameUrl != "" && ChannelNameUrl != null)
                loadvideo();


        }


        /// <summary>
        /// Returning true stops the platform's default back navigation, which would pop to whatever
        /// page lies underneath; navigateToHome picks the destination instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            backpressed = true;
            MessagingCenter.Send(this, "preventLandScape");
            MessagingCenter.Send(this, "NoFullScreen");
            CrossMediaManager.Current.Stop();
            CrossMediaManager.Current.Dispose();

            navigateToHome();
            return true;
        }


        protected override void OnDisappearing()
        {
            // Blanking the URL makes the guard in OnAppearing skip loadvideo if this page instance
            // is shown again.
            ChannelNameUrl = "";
            CrossMediaManager.Current.ClearQueueOnPlay = true;
            CrossMediaManager.Current.Stop();
            CrossMediaManager.Current.Dispose();
         
            base.OnDisappearing();

        }

        /// <summary>
        /// Callers do not await this method, but RemovePage runs before the first await, so this
        /// page is already off the stack by the time the caller returns.
        /// </summary>
        protected async void navigateToHome()
        {

            Navigation.RemovePage(this); // So that if user navigates 
                                         // back button would quit the app
                                         // instead of entering to fullscreen

            var channel = ChannelName.ToUpper();

            // ChannelName is upper-cased first, so "solmetor" and "SOLMETOR" both match; any name not listed
            // falls back to MainPage.
            switch (channel)
            {
                case "SOLMETOR":
                    await Navigation.PushAsync(new SolmetorMainPage());
                    break;

                case "SOLMETOR2":
                    await Navigation.PushAsync(new Solmetor2MainPage());
                    break;

                case "SOLBEREN":
                    await Navigation.PushAsync(new SolberenMainPage());
                    break;

                case "SOLBEREN1":
                    // Takes the first entry titled "Solberen 1" and passes its body to the channel
                    // page; if no entry has that title, indexing the empty list throws. The cases
                    // below follow the same rule for their own titles.
                    await Navigation.PushAsync(new SolberenOneMain(SolberenChannelList.channelList.Where(x => x.title == "Solberen 1").ToList()[0].body.ToString()));
                    break;

                case "SOLBEREN2":
                    await Navigation.PushAsync(new SolberenTwoMain(SolberenChannelList.channelList.Where(x => x.title == "Solberen 2").ToList()[0].body.ToString()));
                    break;

                case "SOLBEREN3":
                    await Navigation.PushAsync(new SolberenThreeMain(SolberenChannelList.channelList.Where(x => x.title == "Solberen 3").ToList()[0].body.ToString()));
                    break;

                case "SOLBEREN4":
                    await Navigation.PushAsync(new SolberenFourMain(SolberenChannelList.channelList.Where(x => x.title == "Solberen 4").ToList()[0].body.ToString()));
                    break;

                case "SOLBEREN5":
                    await Navigation.PushAsync(new SolberenFiveMain(SolberenChannelList.channelList.Where(x => x.title == "Solberen 5").ToList()[0].body.ToString()));
                    break;

                case "SOLBEREN6":
                    await Navigation.PushAsync(new SolberenSixMain(SolberenChannelList.channelList.Where(x => x.title == "Solberen 6").ToList()[0].body.ToString()));
                    break;

                default:
                    await Navigation.PushAsync(new MainPage());
                    break;
            }

        }



        /// <summary>
        /// The URL is checked again because this method can be called from anywhere, not only from
        /// OnAppearing.
        /// </summary>
        protected async void loadvideo()
        {
            if (ChannelNameUrl != "" && ChannelNameUrl != null)
            {
                var mediaItem = await CrossMediaManager.Current.Extractor.CreateMediaItem(ChannelNameUrl);
                // The media type is set to Dash for every URL, whatever the extractor detected.
                mediaItem.MediaType = MediaType.Dash;
                // With ClearQueueOnPlay set, Play replaces any queued items instead of adding to
                // them. Stop and Dispose then end the previous stream before the new one starts.
                CrossMediaManager.Current.ClearQueueOnPlay = true;
                await CrossMediaManager.Current.Stop();
                CrossMediaManager.Current.Dispose();
                await CrossMediaManager.Current.Play(mediaItem);
                // The item is assigned to the view after Play, so the view shows the stream the
                // player is already running.
                this.VideoView.Source = mediaItem;
            }
        }


    }
}
