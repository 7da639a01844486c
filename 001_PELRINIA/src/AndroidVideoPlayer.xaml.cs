/*
 * Plays a season's episodes, or a trailer, through CrossMediaManager. It shows skip-intro and
 * skip-credits frames and reports the watch position to a remote continue-watching service. The
 * constructor stores the episode, season and poster state and calls loadAndroidVideo, which plays
 * the item, seeks to the start position and starts a 10-second timer. While playerRunning is true,
 * that timer drives the skip frames and AddToContinueWatching. Next and previous shift the three
 * episode fields by Id and reload. Back and the full-screen button leave through navigateToHome,
 * while tapping the video sets FullScreenRequested so that OnDisappearing pushes the full-screen
 * page at the current position.
 */
using Newtonsoft.Json;

using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using MediaManager;
using PELRINIA.Models;

using Xamarin.Forms; 
using Xamarin.Forms.Xaml; 


namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AndroidVideoPlayer : ContentPage
    {
        /// <summary>
        /// Once-per-episode guards for the skip frames: the timer and the Show methods set them,
        /// and PlayNextEpisode and PlayPreviousEpisode reset them.
        /// </summary>
        private bool skipintroDisplayed = false;
        private bool skipcastDisplayed = false;
        private bool backpressed = false;
        private bool fullscreen = false;
        private TimeSpan duration;
        private String ProgTitle, ProgDescription;
        /// <summary>
        /// The three episodes the page moves among. Next and previous shift them by episode Id
        /// rather than by list position.
        /// </summary>
        Models.Episode GNextEpisode, CCurrentEpisode, GPreviousEpisode;
        Models.Season CurrentSeason;
        /// <summary>
        /// Position that loadAndroidVideo seeks to after playback starts; switching episodes resets
        /// it to zero.
        /// </summary>
        TimeSpan ContinueWatch;
        /// <summary>
        /// Set by tapping the video and cleared by OnAppearing and the full-screen button;
        /// OnDisappearing reads it to decide whether to push the full-screen page.
        /// </summary>
        private bool FullScreenRequested { get; set; }
 

        public bool IsLive { get; set; }
        /// <summary>
        /// Set when the media item finishes; navigateToHome then removes the continue-watching
        /// entry instead of leaving it.
        /// </summary>
        private bool EpisodeCompleted { get; set; }
        private bool Trailer { get; set; }
        Models.PostersList selectedPoster;
        /// <summary>
        /// Keeps the 10-second timer alive. Finishing, leaving, tapping and OnDisappearing clear
        /// it, and switching episodes sets it again.
        /// </summary>
        private bool playerRunning { get; set; }
        private String ChannelNameUrl = "";
        private String ChannelName = "";
        SQLite.SQLiteConnection conn;
        Models.ContinueWatching continueWatching = new ContinueWatching();

        /// <summary>
        /// seekto is the start position and istrailer selects the trailer path. NextEpisode or
        /// PreviousEpisode may be null, which hides the matching button; CurrentEpisode may be null
        /// on the trailer path.
        /// </summary>
        public AndroidVideoPlayer(String cNameUrl, String channelName, bool fullScreenPressed, bool isLive, string title, string description,
            Models.PostersList poster, Models.Episode NextEpisode, Models.Episode CurrentEpisode, Models.Episode PreviousEpisode, Models.Season season, TimeSpan seekto,bool istrailer)
        {
            skipcastDisplayed=false ;
            skipintroDisplayed=false ;
            CurrentSeason = season;
            selectedPoster = poster;
            conn = DependencyService.Get<PELRINIA.DB.ISQLite>().getConnection();
            // Any media still playing is stopped and disposed first, so the item loaded below is
            // the only one on the shared player.
            if (MediaManager.CrossMediaManager.Current.IsPlaying())
            {

                MediaManager.CrossMediaManager.Current.Stop();
                MediaManager.CrossMediaManager.Current.Dispose();
            }
            CCurrentEpisode = CurrentEpisode;
            ContinueWatch = seekto;
            GNextEpisode = NextEpisode;
            GPreviousEpisode = PreviousEpisode;
            ChannelNameUrl = cNameUrl;
            ChannelName = channelName;
            fullscreen = fullScreenPressed;
            IsLive = isLive;
            Trailer = istrailer;
            // The XAML controls used below (labels, buttons, frames) exist only after
            // InitializeComponent, so field assignments come before it and control access after
            // it.
            InitializeComponent();
            ProgTitle = title;
            ProgDescription = description;
            LblTitle.Text = ProgTitle;
            LblDescription.Text = description;
            playerRunning = true;
            // Clearing this shared flag lets each timer tick report the position through
            // AddToContinueWatching.
            PELRINIA.Models.IsReturnFromFullScreen.ReturnedFromFullScreen = false;
            // ProgTitle gets a fixed suffix when there is no episode, or the episode title
            // otherwise; LblTitle above already holds the plain title.
            if(CurrentEpisode==null )
            {
                ProgTitle = title + " الاعلان";
            }
            else
            { 
            ProgTitle = title + " " +CurrentEpisode.Title ;
            }
            // Trailers get no playback controls.
            if(Trailer )
            {
                Controllers.IsVisible = false;
            }
            else
            {
                Controllers.IsVisible = true;
            }
            // With no next episode, both the button and its frame are hidden; with one, only the
            // button is made visible and the frame keeps its XAML state.
            if( NextEpisode==null )
            {
                BtnNext.IsVisible = false;
                FrmNext.IsVisible = false;
            }
            else
            {
                BtnNext.IsVisible = true;
            }
            if(PreviousEpisode ==null )
            { 
            BtnPrevious.IsVisible = false;
                FrmPrev.IsVisible = false;
            }
            else
            {
                BtnPrevious.IsVisible = true;
            }
           
            // The null-conditional passes a null image for a trailer without an episode; the Uri
            // construction in loadAndroidVideo then fails and is caught.
            loadAndroidVideo(cNameUrl, channelName,CurrentEpisode?.Image );
            

        }
       
        /// <summary>
        /// Resetting FullScreenRequested here stops a page that becomes visible again from
        /// re-pushing the full-screen page when it next disappears.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            FullScreenRequested = false;

            // When the full-screen player sends this message, the current episode is reloaded and
            // moved to the position stored in CurrentPlayingTime.ptime.
            MessagingCenter.Subscribe<CustomVideoPlayer>(this, "CloseFullScree", async (sender) =>
            {

                if (MediaManager.CrossMediaManager.Current.IsPlaying())
                {

                    await MediaManager.CrossMediaManager.Current.Stop();

                }

                // loadAndroidVideo is async void and not awaited: it returns at its first await,
                // so the Play and SeekTo below run while it is still creating and playing its
                // item.
                loadAndroidVideo(ChannelNameUrl, ChannelName, CCurrentEpisode.Image);
               await MediaManager.CrossMediaManager.Current.Play();
                await MediaManager.CrossMediaManager.Current.SeekTo(CurrentPlayingTime.ptime);
                 


            });
        }

        /// <summary>
        /// Has two paths. The trailer path only creates an item and binds it to the cmm view, with
        /// no notification, timer or continue-watching report. The episode path builds an HLS item
        /// with metadata, plays it, hooks completion, reports once, starts the position timer,
        /// binds the view and seeks to ContinueWatch.
        /// </summary>
        async void loadAndroidVideo(String url, String title,String image)
        {
        
            Console.WriteLine("====================  playing started  ========================");

            if(Trailer)
            {
                try
                {
                    // Any failure creating the trailer item is swallowed, leaving cmm with its
                    // previous source and visibility.
                    var item = await MediaManager.CrossMediaManager.Current.Extractor.CreateMediaItem(url);

                    cmm.Source = item;
                    cmm.IsVisible = true;
                }
                catch (Exception ex)
                {
                    
                }
            }
            else
            {
                // A new item is starting, so the completion mark of the previous one is cleared.
                EpisodeCompleted = false;
                var item = await MediaManager.CrossMediaManager.Current.Extractor.CreateMediaItem(url);
                // The stream type is forced to HLS whatever the extractor detected from the URL.
                item.MediaType = MediaManager.Library.MediaType.Hls;
                item.Title = title;
                item.Artist = title;
                item.Album = title;
                // new Uri throws when image is null or not absolute; the item then plays without
                // album art.
                try
                {
                    item.AlbumImage = new UriImageSource { Uri = new Uri(image), CachingEnabled = true };
                }
                catch (Exception ex)
                {

                }
                // Replaces the Artist set from title above with the shared current channel value.
                item.Artist = Models.CurrentPlaying.Channel;
                item.Image = item.AlbumImage;
                item.ImageUri = image;
                item.AlbumImageUri = image;
                item.DisplayImage = item.AlbumImage;
                item.DisplayImageUri = image;

                // Playback appears in the system notification with next/previous controls.
                MediaManager.CrossMediaManager.Current.Notification.Enabled = true;
                MediaManager.CrossMediaManager.Current.Notification.ShowNavigationControls = true;

                await MediaManager.CrossMediaManager.Current.Play(item);

                MediaManager.CrossMediaManager.Current.KeepScreenOn = true;
                // Removing the handler before adding it keeps a single subscription however many
                // times an episode is loaded.
                MediaManager.CrossMediaManager.Current.MediaItemFinished -= Current_MediaItemFinished;
                MediaManager.CrossMediaManager.Current.MediaItemFinished += Current_MediaItemFinished;
             // Reports once at start so the entry exists before the first 10-second tick.
             AddToContinueWatching();
                // Ticks every 10 seconds and reports position each time; returning playerRunning
                // stops the timer once playback ends or the page leaves. Each call of
                // loadAndroidVideo starts another timer.
                Device.StartTimer(new TimeSpan(0, 0, 10), () =>
                {
                    if (playerRunning)
                    {


                        // Hides the skip-intro frame once playback is past the mark and the frame
                        // has been shown. For example, skipIntro "00:01:30" and position 00:02:00
                        // take this branch.
                        if (TimeSpan.Parse(selectedPoster.skipIntro) < MediaManager.CrossMediaManager.Current.Position && skipintroDisplayed == true &&(!Trailer ))
                        {
                            FrmSkipIntro.FadeTo(0, 0, Easing.SinIn);
                            FrmSkipIntro.IsVisible = false;



                        }
                        // Still before the skip-intro mark: show the button once per episode;
                        // skipintroDisplayed stops it reappearing on later ticks.
                        if (TimeSpan.Parse(selectedPoster.skipIntro) > MediaManager.CrossMediaManager.Current.Position && skipintroDisplayed == false &&(!Trailer ))
                        {
                            // Still before the mark and not yet shown: the flag is set first so
                            // later ticks skip this branch.
                            skipintroDisplayed = true;
                            ShowSkipIntro();


                        }
                        else if (TimeSpan.Parse(selectedPoster.skipCast) >= MediaManager.CrossMediaManager.Current.Duration - MediaManager.CrossMediaManager.Current.Position && skipcastDisplayed == false &&(!Trailer ))
                        {
                            // Entered when the remaining time is within skipCast. For example,
                            // Duration 45:00 and Position 43:30 leave 1:30, and skipCast
                            // "00:02:00" is at least that, so the frame shows. Being an else-if,
                            // this is tested only on ticks where the skip-intro branch did not
                            // fire.
                            skipcastDisplayed = true;
                            ShowSkipCast();

                        }
                        // Reporting is skipped while the shared full-screen return flag is set.
                        if (!PELRINIA.Models.IsReturnFromFullScreen.ReturnedFromFullScreen)
                        {
                            AddToContinueWatching();

                        }


                    }

                    // Returning false ends the Device.StartTimer loop after this tick.
                    return playerRunning;
                });
                cmm.Source = item;
                cmm.IsVisible = true;
                // Seeks after Play so a resumed episode continues at ContinueWatch; new episodes
                // pass zero.
                await MediaManager.CrossMediaManager.Current.SeekTo(ContinueWatch);
            }
        }

        /// <summary>
        /// Offers the next episode in an alert whose accept button is the episode title; only
        /// accepting calls PlayNextEpisode.
        /// </summary>
        protected async void displayNextEpisodeInfo()
        {
            if (GNextEpisode != null)
            {
                if (await DisplayAlert(selectedPoster.title, CurrentSeason.Title + "-" + GNextEpisode.Title, GNextEpisode.Title, "إلغاء"))
                {
                    PlayNextEpisode();

                }
            }
        }

       
        protected async void ShowSkipCast()
        {
            skipcastDisplayed = true;
            // The frame is made fully transparent before it becomes visible, so it fades in over
            // 100 ms instead of popping in.
            await FrmSkipCast.FadeTo(0, 0, Easing.SinIn);
            FrmSkipCast.IsVisible = true;
            await FrmSkipCast.FadeTo(255, 100, Easing.SinIn);
        }
        /// <summary>
        /// Rechecks the position because playback may have passed the mark since the timer tick
        /// decided to call this; in that case the frame is hidden instead.
        /// </summary>
        protected async void ShowSkipIntro()
        {
            skipintroDisplayed = true;
            if (MediaManager.CrossMediaManager.Current.Position < TimeSpan.Parse(selectedPoster.skipIntro))
            {
                await FrmSkipIntro.FadeTo(0, 0, Easing.SinIn);
                FrmSkipIntro.IsVisible = true;
                await FrmSkipIntro.FadeTo(255, 100, Easing.SinIn);

            }
            else
            {
                await FrmSkipIntro.FadeTo(255, 0, Easing.SinIn);
                FrmSkipIntro.IsVisible = false;
                await FrmSkipIntro.FadeTo(0, 100, Easing.SinIn);

            }
        }

        /// <summary>
        /// Posts the same JSON body as AddToContinueWatching to the RemoveWatching endpoint. The
        /// response body is read and discarded, and any failure, including a null season or
        /// episode, is ignored.
        /// </summary>
        protected async void removeFromContinueWatch()
        {
            try
            {

                var httpClient = new HttpClient();
                var httpRequestMessage = new HttpRequestMessage();

                httpRequestMessage.RequestUri = new Uri("https://www.media-portal.example/api/ContinueWatching/RemoveWatching");
                httpRequestMessage.Method = HttpMethod.Post;
                httpRequestMessage.Headers.Add("Accept", "*/*");
                httpRequestMessage.Headers.Add("User-Agent", "Thunder Client (https://www.thunderclient.com)");
                // Position ticks become a DateTime on day one and only the time of day is
                // formatted. For example, 1:05:30 gives "01:05:30", while 25:10:00 wraps to
                // "01:10:00".
                String time = new DateTime(MediaManager.CrossMediaManager.Current.Position.Ticks).ToString("HH:mm:ss");
                // The body is built by string concatenation with id 0, the logged-in user id, the
                // poster, season and episode ids and titles, the episode image and the formatted
                // time.
                var httpContent = new StringContent("{  \"id\": " + 0 + ",  \"userId\": " + Models.LoggedInDetails.id + " ,  \"posterName\": \"" + selectedPoster.title + "\",  \"poster\": " + selectedPoster.id + ",  \"seasonName\": \"" + CurrentSeason.Title + "\",  \"season\": " + CurrentSeason.Id + ",  \"episodeName\": \"" + CCurrentEpisode.Title + "\",  \"episode\": " + CCurrentEpisode.Id + ",  \"episodeImage\": \"" + CCurrentEpisode.Image + "\",  \"currentTime\": \"" + time + "\"}", Encoding.UTF8, "application/json");
                httpRequestMessage.Content = httpContent;
                var response = await httpClient.SendAsync(httpRequestMessage);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    await response.Content.ReadAsStringAsync();

                }
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Marks the episode finished, stops the timer, clears the shared open-player flag and
        /// sends "AddedNew"; it does not advance to the next episode.
        /// </summary>
        private void Current_MediaItemFinished(object sender, MediaManager.Media.MediaItemEventArgs e)
        {
            EpisodeCompleted = true;
            playerRunning = false;
            Models.PlayerStatus.isPlayerOpen = false;
            MessagingCenter.Send<AndroidVideoPlayer>(this, "AddedNew");


        }


        /// <summary>
        /// Runs only outside trailers and when an episode with Id one lower exists. It shifts the
        /// three episode fields, refreshes buttons and labels, copies the new source into the
        /// shared FullScreenStatus, and reloads from zero; exceptions are only logged.
        /// </summary>
        protected void PlayNextEpisode()
        {
            try
            {
                if (!Trailer && CurrentSeason.Episodes.Exists(ep => ep.Id == CCurrentEpisode.Id - 1))
                {
                    skipintroDisplayed = false;
                    skipcastDisplayed = false;
                    GPreviousEpisode = CCurrentEpisode;
                    // Moves to the episode whose Id is one lower, so "next" here means Id - 1; with
                    // no such episode (the last one) nothing changes.
                    CCurrentEpisode = CurrentSeason.Episodes.Find(ep => ep.Id == CCurrentEpisode.Id - 1);
                    // Continuing the Id - 1 walk: if the current episode was 5, it becomes 4, the
                    // next becomes 3 and the previous becomes 5.
                    GNextEpisode = CurrentSeason.Episodes.Find(ep => ep.Id == CCurrentEpisode.Id - 1);

                    if (GNextEpisode == null)
                    {
                        BtnNext.IsVisible = false;
                        FrmNext.IsVisible = false;
                    }
                    else
                    {
                        BtnNext.IsVisible = true;
                    }
                    if (GPreviousEpisode == null)
                    {
                        BtnPrevious.IsVisible = false;
                        FrmPrev.IsVisible = false;
                    }
                    else
                    {
                        BtnPrevious.IsVisible = true;
                    }

                    ProgTitle = selectedPoster.title + " " + CCurrentEpisode.Title;
                    ProgDescription = CCurrentEpisode.Description;

                    LblTitle.Text = ProgTitle;
                    LblDescription.Text = ProgDescription;

                    // Takes the first source whose Quality contains "HLS". Without one, Find
                    // returns null and reading Url throws into the catch, after the labels have
                    // already changed.
                    FullScreenStatus.cNameUrl = CCurrentEpisode.Sources.Find(p => p.Quality.Contains("HLS")).Url;
                    FullScreenStatus.ChannelName = selectedPoster.title;
                    // These shared static values are what the full-screen page reads, so they must
                    // be updated before the reload.
                    FullScreenStatus.fullScreenPressed = true;
                    FullScreenStatus.isLive = false;
                    ChannelNameUrl = FullScreenStatus.cNameUrl;
                    ChannelName = FullScreenStatus.ChannelName;
                    fullscreen = FullScreenStatus.fullScreenPressed;
                    IsLive = false;
                    playerRunning = true;
                     ContinueWatch = TimeSpan.Parse("00:00:00");
                    loadAndroidVideo(ChannelNameUrl, ChannelName, CCurrentEpisode.Image);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("====================PLAYING NEXT EPISODE========================");
                Console.WriteLine("===================" + ex.ToString() + "=========================");
                Console.WriteLine("============================================");
            }

        }
        /// <summary>
        /// Mirrors PlayNextEpisode in the other direction: with current episode 4, it becomes 5,
        /// the previous becomes 6 and the next becomes 4. Only trailers are excluded beforehand.
        /// </summary>
        protected void PlayPreviousEpisode()
        {
            try
            {
                if (!Trailer)
                {
                    skipcastDisplayed = false;
                    skipintroDisplayed = false;
                    GNextEpisode = CCurrentEpisode;
                    CCurrentEpisode = CurrentSeason.Episodes.Find(ep => ep.Id == CCurrentEpisode.Id + 1);
                    GPreviousEpisode = CurrentSeason.Episodes.Find(ep => ep.Id == CCurrentEpisode.Id + 1);
                    if (GNextEpisode == null)
                    {
                        BtnNext.IsVisible = false;
                        FrmNext.IsVisible = false;
                    }
                    else
                    {
                        BtnNext.IsVisible = true;
                    }
                    if (GPreviousEpisode == null)
                    {
                        BtnPrevious.IsVisible = false;
                        FrmPrev.IsVisible = false;
                    }
                    else
                    {
                        BtnPrevious.IsVisible = true;
                    }

                    ProgTitle = selectedPoster.title + " " + CCurrentEpisode.Title;
                    ProgDescription = CCurrentEpisode.Description;

                    LblTitle.Text = ProgTitle;
                    LblDescription.Text = ProgDescription;

                    FullScreenStatus.cNameUrl = CCurrentEpisode.Sources.Find(p => p.Quality.Contains("HLS")).Url;
                    FullScreenStatus.ChannelName = selectedPoster.title;
                    FullScreenStatus.fullScreenPressed = true;
                    FullScreenStatus.isLive = false;
                    ChannelNameUrl = FullScreenStatus.cNameUrl;
                    ChannelName = FullScreenStatus.ChannelName;
                    fullscreen = FullScreenStatus.fullScreenPressed;
                    IsLive = false;
                    playerRunning = true;
                    ContinueWatch = TimeSpan.Parse("00:00:00");

                    loadAndroidVideo(ChannelNameUrl, ChannelName, CCurrentEpisode.Image);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("====================PLAYING PREVIUOSE EPISODE========================");
                Console.WriteLine("===================" + ex.ToString() + "=========================");
                Console.WriteLine("============================================");
            }
        }
       


        /// <summary>
        /// Sends "AddedNew", animates the button, and leaves through navigateToHome. That call is
        /// not awaited, so the "preventLandScape" and "NoFullScreen" messages go out while the pop
        /// may still be running.
        /// </summary>
        private async void BtnFullScreenGest_Tapped(object sender, EventArgs e)
        {

            MessagingCenter.Send<AndroidVideoPlayer>(this, "AddedNew");
            
            FullScreenRequested = false;
            await BtnFullScreen.ScaleTo(0.8, 100);

            navigateToHome();



            MessagingCenter.Send<AndroidVideoPlayer>(this, "preventLandScape");
            MessagingCenter.Send<AndroidVideoPlayer>(this, "NoFullScreen");

            await BtnFullScreen.ScaleTo(1, 100);
        }
     /// <summary>
     /// Leaves the same way as the full-screen button and then sends "AddedNew".
     /// </summary>
     protected  override bool OnBackButtonPressed()
        {
            navigateToHome();
            MessagingCenter.Send<AndroidVideoPlayer>(this, "AddedNew");
            // navigateToHome pops the page itself, so the default back handling is stopped.
            return true;
        }

      /// <summary>
      /// Stops and disposes the player only if it is playing, then always ends the timer and
      /// unhooks completion. The continue-watching entry is removed only for a finished episode
      /// before the modal page is popped; any exception skips the remaining steps silently.
      /// </summary>
      protected async void navigateToHome()
        {
            try
            { 
            if (MediaManager.CrossMediaManager.Current.IsPlaying())
            {
                    await MediaManager.CrossMediaManager.Current.Stop();
                MediaManager.CrossMediaManager.Current.Dispose();
             
            }
            playerRunning = false;
            MediaManager.CrossMediaManager.Current.MediaItemFinished -= Current_MediaItemFinished;
            if (EpisodeCompleted)
            {
                removeFromContinueWatch();

            }
            await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            { 
            
            }
        }

        /// <summary>
        /// Posts the current position only for a logged-in user. It runs at load and on each timer
        /// tick, so a failing request shows an error alert every 10 seconds while playback
        /// continues.
        /// </summary>
        protected async void AddToContinueWatching()
        {
            try
            {
                if (Models.LoggedInDetails.status)
                {

                    var httpClient = new HttpClient();
                    var httpRequestMessage = new HttpRequestMessage();

                    httpRequestMessage.RequestUri = new Uri("https://www.media-portal.example/api/ContinueWatching/AddWatching");
                    httpRequestMessage.Method = HttpMethod.Post;

                    httpRequestMessage.Headers.Add("Accept", "*/*");
                    httpRequestMessage.Headers.Add("User-Agent", "Thunder Client (https://www.thunderclient.com)");
                    String time = new DateTime(MediaManager.CrossMediaManager.Current.Position.Ticks).ToString("HH:mm:ss");
                    Console.WriteLine("===========FROM ANDROID VIDEO PLAYER===========");
                    Console.WriteLine("======" + time + "=======");
                    Console.WriteLine("======" + playerRunning.ToString() + "=======");
                    Console.WriteLine("=======================");
                    var httpContent = new StringContent("{  \"id\": " + 0 + ",  \"userId\": " + Models.LoggedInDetails.id + " ,  \"posterName\": \"" + selectedPoster.title + "\",  \"poster\": " + selectedPoster.id + ",  \"seasonName\": \"" + CurrentSeason.Title + "\",  \"season\": " + CurrentSeason.Id + ",  \"episodeName\": \"" + CCurrentEpisode.Title + "\",  \"episode\": " + CCurrentEpisode.Id + ",  \"episodeImage\": \"" + CCurrentEpisode.Image + "\",  \"currentTime\": \"" + time + "\"}", Encoding.UTF8, "application/json");
                    httpRequestMessage.Content = httpContent;
                    var response = await httpClient.SendAsync(httpRequestMessage);
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        await response.Content.ReadAsStringAsync();
                    }

                }


            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
}


        private void BtnNext_Clicked(object sender, EventArgs e)
        {
            PlayNextEpisode();
        }

        private void BtnPrevious_Clicked(object sender, EventArgs e)
        {
            PlayPreviousEpisode();
        }

        /// <summary>
        /// Always stops the timer. When the video was tapped, it pushes the full-screen page with
        /// the current episode, season and player position so playback resumes there.
        /// </summary>
        protected override async void OnDisappearing()
        {
            base.OnDisappearing();

            playerRunning = false;
            if (FullScreenRequested)
            {

              await  Navigation.PushModalAsync(new SolmetorFullScreenVideoContent(ChannelNameUrl, ChannelName, true, IsLive, selectedPoster.title, CCurrentEpisode.Description, selectedPoster,GNextEpisode ,CCurrentEpisode ,GPreviousEpisode ,CurrentSeason, MediaManager.CrossMediaManager.Current.Position ,Trailer ));

            }
        }

        /// <summary>
        /// FullScreenRequested must be set before PopModalAsync, because the pop triggers
        /// OnDisappearing, which checks it. The player is stopped, disposed and unhooked first, and
        /// errors are ignored.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                playerRunning = false;
                FullScreenRequested = true;
                await MediaManager.CrossMediaManager.Current.Stop();
                MediaManager.CrossMediaManager.Current.Dispose();
                MediaManager.CrossMediaManager.Current.MediaItemFinished -= Current_MediaItemFinished;
                Models.PlayerStatus.isPlayerOpen = false;
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Seeks to the mark only if playback is still before it; the frame is faded out and hidden
        /// either way.
        /// </summary>
        private async void BtnSkipIntro_Tapped(object sender, EventArgs e)
        {
            if (MediaManager.CrossMediaManager.Current.Position < TimeSpan.Parse(selectedPoster.skipIntro))
            {
                await MediaManager.CrossMediaManager.Current.SeekTo(TimeSpan.Parse(selectedPoster.skipIntro));
            }
            await FrmSkipIntro.FadeTo(0, 200, Easing.SinOut);
            FrmSkipIntro.IsVisible = false;

        }

        /// <summary>
        /// Moves to the next episode and hides the frame; on the last episode PlayNextEpisode
        /// changes nothing, but the frame is still hidden.
        /// </summary>
        private void BtnSkipCast_Tapped(object sender, EventArgs e)
        {


            PlayNextEpisode();
            FrmSkipCast.IsVisible = false;

        }
    }
}
