/*
 * Plays a live channel inside a modal page and shows its schedule, a channel list and on-screen
 * controls. The default constructor calls getContent, which downloads the channel list, binds it
 * to LiveCollection and hands the first channel to ExecuteSelectChannelCommand. That method resets
 * the shared CrossMediaManager player, builds a media item from the channel's first source, loads
 * the schedule through GetSchedule and records the channel in the static livePlayer and
 * CurrentPlaying holders. Full-screen mode and Chromecast use those holders: the resize button
 * sets a flag and closes the page, and OnDisappearing then opens the full-screen page. The bool
 * constructor rebuilds the page from the remembered player and channel without downloading again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.DeviceOrientation;
using PELRINIA.Models;
using Newtonsoft.Json;
using System.IO;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Extensions;
using MediaManager;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveStreaming : ContentPage
    {
        public bool FullScreenRequested;
        private bool touchedinside;
        public string LiveStreamUrl { get; set; }
        /// <summary>
        /// Schedule rows bound to NowNextCollection; null when GetSchedule fails.
        /// </summary>
        public List<NowNextDTo> NowNextList;
        public Command SelectCategoryCommand { get; }
        public Command SelectChannelCommand { get; }
        public bool visibility { get; set; }
        /// <summary>
        /// Tracks whether the overlay controls are shown, so a tap on the video knows whether to
        /// show or hide them.
        /// </summary>
        private bool IsControlesVisible { get; set; }
        /// <summary>
        /// Image URL of the selected channel, passed on to the full-screen page.
        /// </summary>
        private string Logo { get; set; }
        private List<PostersGroup> posters { get; set; } = new List<PostersGroup>();
        /// <summary>
        /// Started from the constructor without being awaited, so the page opens before the channel
        /// list arrives. Errors reach the alert below, including an empty list, where
        /// LiveChannels[0] throws.
        /// </summary>
        protected async void getContent()
        {
            try
            {
                var current = Connectivity.NetworkAccess;
               
                Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
                // Any playback left over from an earlier page is stopped and released before a new
                // channel is chosen.
                await CrossMediaManager.Current.Stop();
                CrossMediaManager.Current.Dispose();
                if (current == NetworkAccess.Internet)
                {
                    // Awaited, so the page stays responsive until the channel list has been read.
                    var request = (HttpWebRequest)WebRequest.Create("https://www.mediaportal.example/api/Channels/GetChannels/");
                    request.Method = "GET";
                    request.Accept = "application/json; charset=utf-8";

                    string liveChannelJSON;
                    using (var response = await request.GetResponseAsync())
                    using (var stream = response.GetResponseStream())
                    using (var reader = new StreamReader(stream))
                    {
                        liveChannelJSON = reader.ReadToEnd();
                    }
                    // Stored on livePlayer rather than on the page, so the bool constructor can
                    // rebind the same list after returning from full screen.
                    livePlayer.LiveChannels = JsonConvert.DeserializeObject<ObservableCollection<LiveModel>>(liveChannelJSON);

                    // Null entries from the JSON are filtered out so the list never shows blank
                    // rows.
                    LiveCollection.ItemsSource = livePlayer.LiveChannels.Where(p => p != null);
                    // Starts playback of the first channel as returned by the server, index 0
                    // before filtering.
                    await ExecuteSelectChannelCommand(livePlayer.LiveChannels[0]);
                }
                else
                {
                    // Without internet the list is only disabled; nothing is downloaded and
                    // nothing plays until the page is opened again.
                    NotConnected();
                }
            }
            catch (Exception E)
            {
                await DisplayAlert("Error.", E.Message.ToString(), "OK");
            }
        }
        /// <summary>
        /// Brings the buttons in line with whatever the shared player is already doing, since
        /// playback can continue while this page is hidden.
        /// </summary>
        protected override async void OnAppearing()
        {
            // OnDisappearing removes the handler and it is added again here; removing it first keeps
            // the one getContent added from being doubled.
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            if (CrossMediaManager.Current.State == MediaManager.Player.MediaPlayerState.Buffering)
            {

                PlayPauseButton.IsVisible = false;
                activityIndicator.IsVisible = true;
            }
            if (CrossMediaManager.Current.State == MediaManager.Player.MediaPlayerState.Playing)
            {
                PlayPauseButton.Source = "btnpause.png";
                PlayPauseButton.IsVisible = true;
                activityIndicator.IsVisible = false;
                PlayerStatus.isPlayerOpen = true;
                // Handling Player State
                HideControles();
            }
            if (CrossMediaManager.Current.State == MediaManager.Player.MediaPlayerState.Paused)
            {
                PlayPauseButton.Source = "btnplay.png";
            }
            base.OnAppearing();
            // The constructor turned this button to 0 degrees quickly; here it turns to 90 degrees
            // over 3.5 seconds.
            await BtnBackButton.RotateTo(90,3500, Easing.SinOut);

        }
        // Check when Internet connection Changed
        private async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            var access = e.NetworkAccess;
            if (access == NetworkAccess.Internet)
            {
                Connected();
            }
            else
            {
                await DisplayAlert("Connection failed..", "Please check your internet connection.", "OK");
                NotConnected();
            }
        }
        // Handling Not connected to internet situation
        protected void NotConnected()
        {
            LiveCollection.IsEnabled = false;
        }
        // Handling connected again to internet situation
        protected void Connected()
        {
            LiveCollection.IsEnabled = true;
        }
        // convirt link to stream object
        private async Task<Stream> GetStreamFromUrl(string url)
        {
            byte[] data;
            var headers = default(Dictionary<string, string>);
            using (var client = new HttpClient())
            {
                if (headers != null)
                    foreach (var header in headers)
                        client.DefaultRequestHeaders.Add(header.Key, header.Value);
                data = await client.GetByteArrayAsync(url);
            }
            return new MemoryStream(data);
        }
        // Back Button Clicked
        private async void BtnBackButtonGest_Tapped(object sender, EventArgs e)
        {
            
            try
            {
                await CrossMediaManager.Current.Stop();
                CrossMediaManager.Current.Dispose();
                await Navigation.PopModalAsync(true);
            }
            catch (Exception) { }
        }


        /// <summary>
        /// The page closes and the full-screen page opens in the same step:
        /// ResizeButtonGesture_Tapped sets livePlayer.FullScreenRequested before popping this page,
        /// and that flag is checked here.
        /// </summary>
        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            if(livePlayer.FullScreenRequested)
            {
                // The channel name comes from CurrentPlaying, which is only set after
                // ExecuteSelectChannelCommand has loaded the schedule.
                await Navigation.PushModalAsync(new LiveStreamFullScreen(CurrentPlaying.Channel,LiveStreamUrl,Logo), true);
            }
        }

        /// <summary>
        /// Used for a fresh open; the bool constructor is for coming back from full screen.
        /// </summary>
        public LiveStreaming()
        {
            InitializeComponent();
            visibility = false;
            // Called before the command and BindingContext are set, but its network work finishes
            // later, after the rest of the constructor has run.
            getContent();
            SelectChannelCommand = new Command<LiveModel>(async (LiveModel channel) => await ExecuteSelectChannelCommand(channel));
            BindingContext = this;
            // Not awaited, so the rotation runs while construction continues.
            BtnBackButton.RotateTo(0,250,Easing.SinOut);
            IsControlesVisible = true;

        }
       //  Save the old state from fullscreen
        public LiveStreaming(bool isReturned)
        {
            InitializeComponent();
            // Hendle Player State
            CrossMediaManager.Current.StateChanged += Current_StateChanged;
            // Import the valuse from LiveStreaming Object
            videoPlayer.Source = CrossMediaManager.Current;
            videoPlayer.IsVisible = true;
            NowNextList = null;
            // Called directly on the constructing thread, so the constructor waits for the
            // schedule request to finish.
            NowNextList = GetSchedule(livePlayer.LastPlaying.title);
            NowNextCollection.ItemsSource = NowNextList;
            visibility = false;
            SelectChannelCommand = new Command<LiveModel>(async (LiveModel channel) => await ExecuteSelectChannelCommand(channel));
            BindingContext = this;
            BtnBackButton.RotateTo(0, 250, Easing.SinOut);
            IsControlesVisible = true;
            // No download happens here; the list downloaded on the first open is reused.
            LiveCollection.ItemsSource = livePlayer.LiveChannels.Where(p => p != null);
        }
        // Chrome psot Clicked
        private async void ChromeCastgesture_Tapped(object sender, EventArgs e)
        {
            // Stop Current Player to Act Chorme Cast 
            await CrossMediaManager.Current.Pause();
            // Captured after the pause so the picker gets the URL of the channel chosen last.
            string castUrl = LiveStreamUrl;
            // Check if Chrome cast is already on?
            if (ChromecastControle.mediaChannel != null)
            {
                // A loading popup covers the stop call and is removed at the end of this branch in
                // both the success and the failure case.
                await Navigation.PushPopupAsync(new Loading(""));
                // Trying to Stop Chrome cast
                try
                {
                    await ChromecastControle.mediaChannel.StopAsync();
                    ChromeCastButton.Source = "chromecast.png";
                    ChromecastControle.IsCasting = false;
                    ChromecastControle.mediaChannel = null;
                    ChromecastControle.mediaStatus = null;
                    ChromecastControle.SelectedCastDevice = null;
                    ChromecastControle.sender = null;
                }
                // if it's not working, Force to Stop
                catch (Exception E)
                {
                    // Reset all varibales of Chrom Cast And return button to original state..


                    try
                    {
                        await ChromecastControle.mediaChannel.StopAsync();
                    }
                    catch (Exception)
                    {
                    }
                    ChromeCastButton.Source = "chromecast.png";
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
                // Hendle the state of chorme cast to keep the correct icon in the button
                MessagingCenter.Subscribe<ChromeCast>(this, "castingstarted", (messageSender) =>
                {
                    if (ChromecastControle.IsCasting)
                    {
                        ChromeCastButton.Source = "chromecasting2.png";
                    }
                });
                MessagingCenter.Subscribe<ChromeCast>(this, "castingended", (messageSender) =>
                {
                    if (ChromecastControle.IsCasting)
                    {
                        ChromeCastButton.Source = "chromecast.png";
                    }
                });
                // open cast box
                await Navigation.PushPopupAsync(new ChromeCast(castUrl));
            }
        }

        // Enter to fullScreen (Vidyo Mode)
        private async void ResizeButtonGesture_Tapped(object sender, EventArgs e)
        {

            // Playback is resumed before leaving, so the full-screen page starts from a playing
            // player.
            try
            {
                await CrossMediaManager.Current.Play();
                // Must be set before PopModalAsync, because OnDisappearing reads this flag to
                // decide whether to open the full-screen page.
                livePlayer.FullScreenRequested = true;
                await Navigation.PopModalAsync(true);
            }
            catch(Exception E)
            {
                Console.WriteLine("===========================================");
                Console.WriteLine("===========================================");
                Console.WriteLine(E.Message.ToString());
                Console.WriteLine("===========================================");
                Console.WriteLine("===========================================");
            }
        }
        // Visualel Proprty of Controle
        private void ShowControles()
        {
            CenterControles.IsVisible = true;
            BottomControles.IsVisible = true;
            LblProgramName.IsVisible = true;
            ResizeButton.IsVisible = true;
            IsControlesVisible = true;
        }
        // Visualel Proprty of Controle
        private void HideControles()
        {
            CenterControles.IsVisible = false;
            BottomControles.IsVisible = false;
            LblProgramName.IsVisible = false;
            ResizeButton.IsVisible = false;
            IsControlesVisible = false;
        }

        /// <summary>
        /// Each tap flips the overlay: hidden controls are shown, visible ones are hidden.
        /// </summary>
        private void VideoViewClicked_Tapped(object sender, EventArgs e)
        {
            Console.WriteLine("===========================================");
            Console.WriteLine("===========================================");
            Console.WriteLine("TOUCHED INSIDE");
            Console.WriteLine("===========================================");
            Console.WriteLine("===========================================");
            touchedinside = true;
            if (!IsControlesVisible)
            {
                Console.WriteLine("===========================================");
                Console.WriteLine("===========================================");
                Console.WriteLine("SHOW");
                Console.WriteLine("===========================================");
                Console.WriteLine("===========================================");
                ShowControles();
            }
            else
            {
                Console.WriteLine("===========================================");
                Console.WriteLine("===========================================");
                Console.WriteLine("HIDE");
                Console.WriteLine("===========================================");
                Console.WriteLine("===========================================");
                touchedinside = false;
                HideControles();
            }
        }

        // Handling state of player
        private void Current_StateChanged(object sender, MediaManager.Playback.StateChangedEventArgs e)
        {
            // The player can raise this off the UI thread, so the view updates run on it.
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
                        PlayerStatus.isPlayerOpen = true;
                    }
                    if (e.State == MediaManager.Player.MediaPlayerState.Paused)
                    {
                        PlayPauseButton.Source = "btnplay.png";
                    }
                }
                catch (Exception E)
                {

                }
            });
        }

        /// <summary>
        /// PlayPause switches between playing and paused; the button image follows through
        /// Current_StateChanged.
        /// </summary>
        private async void PlayPauseButtonGesture_Tapped(object sender, EventArgs e)
        {
            await CrossMediaManager.Current.PlayPause();
        }

        /// <summary>
        /// Runs both for the first channel from getContent and for taps bound to
        /// SelectChannelCommand. All errors are logged and swallowed, so a failure can leave the
        /// player stopped and the old schedule on screen.
        /// </summary>
        private async Task ExecuteSelectChannelCommand(LiveModel channel)
        {
            try
            {
                // Stop Chome cast if it's on
                if (ChromecastControle.IsCasting)
                {
                    await ChromecastControle.mediaChannel.StopAsync();
                    ChromecastControle.IsCasting = false;
                    ChromeCastButton.Source = "chromecast.png";
                    ChromecastControle.IsCasting = false;
                    ChromecastControle.mediaChannel = null;
                    ChromecastControle.mediaStatus = null;
                    ChromecastControle.SelectedCastDevice = null;
                    ChromecastControle.sender = null;
                }
                // save to stati to remember next time
                livePlayer.LastPlaying = channel;
                Logo = channel.image;
                // Create new instance to player
                await CrossMediaManager.Current.Stop();
                CrossMediaManager.Current.Dispose();
                CrossMediaManager.Current.Init();
                // handling link stream issue
                LiveStreamUrl = channel.sources[0].Url;

               
                var mediaItem = await CrossMediaManager.Current.Extractor.CreateMediaItem(LiveStreamUrl);
                mediaItem.Title = channel.title;
                mediaItem.Album = channel.title;
                mediaItem.AlbumArtist = channel.title;
                mediaItem.Artist = "Live..";
                // channel.image must be an absolute URI or the Uri constructor throws and the
                // channel does not play. The same image is reused for all three image slots.
                mediaItem.AlbumImage = new UriImageSource { Uri = new Uri(channel.image), CachingEnabled = true };
                mediaItem.Image = mediaItem.AlbumImage;
                mediaItem.DisplayImage = mediaItem.AlbumImage;
                // Show the noutificaiton to let you control the player out of the player widnow..
                CrossMediaManager.Current.Notification.Enabled = true;
                CrossMediaManager.Current.Notification.ShowNavigationControls = true;
                // Adds a handler on each channel change.
                CrossMediaManager.Current.StateChanged += Current_StateChanged;
                // binding player to application
                videoPlayer.Source = mediaItem;
                videoPlayer.IsVisible = true;
                // Cleared first, so a failed GetSchedule leaves NowNextList null rather than the
                // previous channel's schedule.
                NowNextList = null;
                // Run off the UI thread and awaited, so the static CurrentPlaying values below are
                // updated once the schedule has arrived.
                NowNextList = await Task.Run(() => GetSchedule(channel.title));
                NowNextCollection.ItemsSource = NowNextList;
                // Temp Varibeal to handliung the current scenario for Chrome cast operation
                CurrentPlaying.Channel = channel.title;
                CurrentPlaying.url = LiveStreamUrl;
                CurrentPlaying.img = channel.image;
               
            }
            catch (Exception E)
            {
                Console.WriteLine("===============================");
                Console.WriteLine("===============================");
                Console.WriteLine(E.Message.ToString());
                Console.WriteLine("===============================");
                Console.WriteLine("===============================");
            }
        }
        // Get schedule of chennel
        public List<NowNextDTo> GetSchedule(string cName)
        {
            try
            {
                // Names that match no case keep this default, so an unknown channel gets the
                // SOLMETOR1 schedule.
                string Channel = "SOLMETOR1";
                switch (cName)
                {
                    // Example: "SOLMETOR 2" matches the second case, so Channel becomes
                    // "SOLMETOR2" and that code is added to the end of the schedule URL.
                    case "SOLMETOR 1":
                        Channel = "SOLMETOR1";
                        break;
                    case "SOLMETOR 2":
                        Channel = "SOLMETOR2";
                        break;
                    case "Qatar Radio":
                        Channel = "QR";
                        break;
                    case "Quran Radio":
                        Channel = "QUR";
                        break;
                    case "Quraan Radio 2":
                        Channel = "QUR2";
                        break;
                    case "SYVOTOR Radio":
                        Channel = "SYVOTOR";
                        break;
                    case "ORYX Radio":
                        Channel = "ORYX";
                        break;
                    case "Urdu radio":
                        Channel = "URDU";
                        break;
                    case "Hola Qatar":
                        Channel = "HOLA";
                        break;
                    case "SOUT AL KHALLEJ":
                        Channel = "CALVODOR";
                        break;
                    case "SOUT AL KHALLEJ FM":
                        Channel = "SKRFM";
                        break;
                }

                Console.WriteLine("===============================");
                Console.WriteLine("===============================");
                Console.WriteLine(cName);
                Console.WriteLine(Channel);
                Console.WriteLine("===============================");
                Console.WriteLine("===============================");
                List<NowNextDTo> schedule = new List<NowNextDTo>();
               
                var httpWebRequest = (HttpWebRequest)WebRequest.Create("https://www.mediaportal.example/api/Channels/Schedule/"+ Channel);
                // Sent as a POST with an empty body; ContentLength 0 is set because there is no
                // content to write.
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentLength = 0;
                httpWebRequest.Accept = "application/json; charset=utf-8";

                string responseText;

                // GetResponse blocks the calling thread until the server answers, which is why
                // ExecuteSelectChannelCommand wraps this method in Task.Run.
                using (var streamReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                {
                    responseText = streamReader.ReadToEnd();
                }

                List<NowNext> responseNowNextList = JsonConvert.DeserializeObject<List<NowNext>>(responseText);

                // Each server item is copied into a display row with default colours, transparent
                // background and white text.
                foreach (var item in responseNowNextList)
                {
                    NowNextDTo entry = new NowNextDTo();
                    entry.dayName = item.dayName;
                    entry.enTime = item.enTime;
                    entry.program = item.program;
                    entry.startTime = item.startTime;
                    entry.title = item.title;
                    entry.bgColor = "Transparent";
                    entry.textColor = "White";
                    schedule.Add(entry);

                }

                // Only the first row gets these colours, which sets it apart from the rest. An
                // empty list throws here, and the catch turns that into null.
                schedule[0].bgColor = "#8c1723";
                schedule[0].textColor = "#8c1723";


                return schedule;
            }
            catch (Exception E)
            {
                return null;
            }
        }
        /// <summary>
        /// Unlike the resize button, this stops and releases a playing stream and does not set
        /// FullScreenRequested, so OnDisappearing does not open the full-screen page.
        /// </summary>
        private async void GotoFullScreen_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (CrossMediaManager.Current.IsPlaying())
                {
                    await CrossMediaManager.Current.Stop();
                    CrossMediaManager.Current.Dispose();
                }
                await Navigation.PopModalAsync();
            }
            catch (Exception E)
            {
                await DisplayAlert(":erllllr", E.Message, "OK");
            }
        }


    }
}
