/*
 * Runs a full-screen HLS video page on top of the shared CrossMediaManager player and draws its
 * own overlay of controls, skip-intro and skip-cast buttons, episode stepping and casting. The
 * constructor stores the episode window, the resume offset and the stream URL. OnAppearing starts
 * playback through loadvideo and attaches player events, and OnDisappearing removes them. Position
 * and state events drive the slider, time labels, play/pause icon and skip buttons, while Next,
 * Previous and the skip-cast button build a media item for a neighbouring episode and restart the
 * player. A trailer runs with fewer controls and, once finished, offers a jump to the season's
 * first episode.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MediaManager;
using MediaManager.Player;
using MediaManager.Library;
using MediaManager.Media;
using Xamarin.Forms.Shapes;
using Newtonsoft.Json;
using PELRINIA.Models;
using Syncfusion.SfAutoComplete.XForms;
using SQLite;
using PELRINIA.services;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using MediaManager.Playback;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomVideoPlayer : ContentPage
    {
        bool skipintroMessageDisplayed = false;
        bool skipcastDisplayed = false;



        /// <summary>
        /// OnAppearing sets this once it has started playback, and loadvideo does nothing while it
        /// is true, so a later appearance does not reload the stream.
        /// </summary>
        private bool isplayerWorking = false;
        private bool backpressed = false;
        private bool fullscreen = false;
        /// <summary>
        /// Filled on each Playing state with the player's duration cut to whole seconds.
        /// </summary>
        private TimeSpan duration;
        private string ProgTitle;
        private string ProgDescription;
        /// <summary>
        /// Previous, current and next episodes form a sliding window. PlayNextEpisode and
        /// PlayPreviousEpisode shift it by one and look up the new edge by Id in
        /// CurrentSeason.Episodes.
        /// </summary>
        private Episode GNextEpisode;
        private Episode CCurrentEpisode;
        private Episode GPreviousEpisode;
        private Season CurrentSeason;
        /// <summary>
        /// Start offset passed only to the first Play call in loadvideo. Episodes reached through
        /// Next, Previous or the trailer's jump start from the beginning.
        /// </summary>
        private TimeSpan ContinueWatch;
        /// <summary>
        /// Supplies the skipIntro and skipCast offsets as TimeSpan strings, the poster image for
        /// the media notification and the show title used in episode names.
        /// </summary>
        private PostersList selectedPoster;

        // User Section
        private SQLiteConnection conn;
        private List<LoggedInTable> LoggedinUser;

        public bool IsLive { get; set; }
        private bool EpisodeCompleted { get; set; }
        private bool Trailer { get; set; }
        public static bool IsPageOpened { get; private set; }
        /// <summary>
        /// Tracks whether the overlay is showing. VideoViewClicked_Tapped flips it through
        /// ShowControles and HideControles.
        /// </summary>
        private bool IsControlesVisible { get; set; }
        private bool touchedinside = false;
        /// <summary>
        /// Stream URL of the item to play. When it is empty or null, OnAppearing and loadvideo skip
        /// playback.
        /// </summary>
        string ChannelNameUrl = "";
        string ChannelName = "";
        ContinueWatching continueWatching = new ContinueWatching();



        /// <summary>
        /// Only stores state and asks for landscape and full screen here. Playback starts later, in
        /// OnAppearing.
        /// </summary>
        public CustomVideoPlayer(string cNameUrl, string channelName, bool fullScreenPressed, bool isLive, string title, string description, PostersList poster, Episode NextEpisode,
            Episode CurrentEpisode, Episode PreviousEpisode, Season season, TimeSpan seekto, bool istrailer)
        {
            try
            {
                EpisodeCompleted = false;

                skipintroMessageDisplayed = false;
                skipcastDisplayed = false;



                CurrentSeason = season;
                selectedPoster = poster;
                // CrossMediaManager.Current is one process-wide player, so a stream still running
                // from another page is stopped and disposed before this page uses it.
                if (CrossMediaManager.Current.IsPlaying() == true)
                {
                    CrossMediaManager.Current.Stop();
                    CrossMediaManager.Current.Dispose();
                }

                CCurrentEpisode = CurrentEpisode;
                GNextEpisode = NextEpisode;
                GPreviousEpisode = PreviousEpisode;
                ContinueWatch = seekto;
                ChannelNameUrl = cNameUrl;
                ChannelName = channelName;
                this.fullscreen = fullScreenPressed;

                this.IsLive = isLive;

                this.Trailer = istrailer;

                InitializeComponent();
                // With no current episode a fixed suffix is appended to the title. Otherwise the
                // title is used as given.
                if (CurrentEpisode == null)
                {
                    this.ProgTitle = title + " الاعلان"; //عنوان البرنامج
                }
                else
                {
                    this.ProgTitle = title; //عنوان البرنامج
                }
                // Sends the landscape and full-screen messages to whatever subscribes to them.
                // OnDisappearing and the full-screen tap send the opposite set.
                MessagingCenter.Send(this, "allowLandScape");
                MessagingCenter.Send(this, "allowLandScapePortrait");
                MessagingCenter.Send(this, "FullScreen");


            }
            catch (Exception ex)
            {
                // Not awaited, so the constructor returns while the popup carrying the exception
                // message is still being pushed.
                Navigation.PushPopupAsync(new Loading(ex.Message));
            }
        }

        protected override void OnDisappearing()
        {

            MessagingCenter.Send(this, "preventLandScape");

            MessagingCenter.Send(this, "NoFullScreen");
            MessagingCenter.Send(this, "quitLandScape");
            // The player is a singleton that outlives this page, so its handlers are removed here.
            // Otherwise position and state events would keep updating this page's controls after
            // it closes.
            slider.DragCompleted -= Slider_DragCompleted;
            CrossMediaManager.Current.PositionChanged -= MediaManager_PositionChanged;
            CrossMediaManager.Current.StateChanged -= Current_StateChanged;
            CrossMediaManager.Current.MediaItemFinished -= Current_MediaItemFinished;
            base.OnDisappearing();
        }
        /// <summary>
        /// Returning true consumes the hardware back button. The page is left through the
        /// full-screen tap, which also saves the watch position.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;

        }
        private async void BtnFullScreenGest_Tapped(object sender, EventArgs e)
        {
            IsPageOpened = false;
            // Position is read before Stop and cut to its first eight characters, the hh:mm:ss
            // part of a TimeSpan shorter than a day. For example, 00:12:34.5670000 becomes
            // "00:12:34".
            var time = CrossMediaManager.Current.Position.ToString().Substring(0, 8);
            await CrossMediaManager.Current.Stop();
            MessagingCenter.Send(this, "preventLandScape");
            MessagingCenter.Send(this, "NoFullScreen");
            MessagingCenter.Send(this, "quitLandScape");
            // The modal closes before the save is awaited, so the continue-watching call finishes
            // after the page is gone, and its errors are only logged.
            await Navigation.PopModalAsync(true);
            await AddToContinueWatchingAsync(time);
        }
        /// <summary>
        /// Builds an HLS media item from ChannelNameUrl and starts it at ContinueWatch. It is async
        /// void and OnAppearing does not await it, so errors here go to the console instead of
        /// OnAppearing's alert.
        /// </summary>
        protected async void loadvideo()
        {
            if (this.isplayerWorking == false && this.ChannelNameUrl != "" && this.ChannelNameUrl != null)
            {
                try
                {
                    CrossMediaManager.Current.Init();
                    var mediaItem = await CrossMediaManager.Current.Extractor.CreateMediaItem(this.ChannelNameUrl);
                    mediaItem.MediaType = MediaType.Hls;
                    this.EpisodeCompleted = false;
                    mediaItem.Title = ProgTitle;


                    // Artist is assigned twice, and the value from CurrentPlaying.Channel is the
                    // one kept.
                    mediaItem.Artist = ChannelName;
                    mediaItem.Album = ProgTitle;
                    mediaItem.Artist = CurrentPlaying.Channel;
                    mediaItem.Image = mediaItem.AlbumImage;
                    // Notification artwork takes a fixed logo URL for the image fields and the
                    // poster's image for the album and display URIs.
                    mediaItem.AlbumImage = new UriImageSource { Uri = new Uri("https://www.media-logo.example/logo1.png"), CachingEnabled = true };
                    mediaItem.Image = mediaItem.AlbumImage;
                    mediaItem.ImageUri = "https://www.media-logo.example/logo1.png";
                    mediaItem.AlbumImageUri = selectedPoster.image;
                    mediaItem.DisplayImage = mediaItem.AlbumImage;
                    mediaItem.DisplayImageUri = selectedPoster.image;
                    // Turns on the media notification with navigation controls and keeps the
                    // screen awake. Repeat is Off here, and Current_MediaItemFinished later
                    // switches it to One for trailers.
                    CrossMediaManager.Current.Notification.Enabled = true;
                    CrossMediaManager.Current.Notification.ShowNavigationControls = true;
                    CrossMediaManager.Current.KeepScreenOn = true;
                    CrossMediaManager.Current.RepeatMode = RepeatMode.Off;
                    await CrossMediaManager.Current.Play(mediaItem, this.ContinueWatch);
                    // Built-in controls are off because the page draws its own overlay. The view
                    // is bound to the shared player after playback has been requested.
                    videoPlayer.ShowControls = false;
                    videoPlayer.Source = CrossMediaManager.Current;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("===============================================");
                    Console.WriteLine(ex.Message);
                }
            }
        }
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                LoggedinUser = await UserService.GetUsers();

                // loadvideo checks this again together with isplayerWorking, so only the first
                // appearance with a URL starts a stream.
                if (ChannelNameUrl != "" && ChannelNameUrl != null)
                {
                    loadvideo();
                }
                // Trailer mode hides episode navigation, casting, the bottom bar and resize, and
                // moves the slider 20 units up from the bottom.
                if (Trailer == true)
                {
                    NextButton.IsVisible = false;
                    PreviousButton.IsVisible = false;
                    ChromeCastButton.IsVisible = false;
                    BottomControles.IsVisible = false;
                    ResizeButton.IsVisible = false;
                    SliderControles.Margin = new Thickness(0, 0, 0, 20);
                }
                // These checks run after the trailer block. For a trailer that has neighbouring
                // episodes, they make Next and Previous visible again.
                if (GNextEpisode == null)
                {

                    NextButton.IsVisible = false;
                }
                else
                {
                    NextButton.IsVisible = true;
                }
                if (GPreviousEpisode == null)
                {
                    PreviousButton.IsVisible = false;
                }
                else
                {
                    PreviousButton.IsVisible = true;
                }
                LblProgramName.Text = ProgTitle;

                // Handlers are attached on each appearance and detached in OnDisappearing.
                slider.DragCompleted += Slider_DragCompleted;
                CrossMediaManager.Current.PositionChanged += MediaManager_PositionChanged;
                CrossMediaManager.Current.StateChanged += Current_StateChanged;
                CrossMediaManager.Current.MediaItemFinished += Current_MediaItemFinished;


                // loadvideo reads this flag before its first await, so the call above still saw
                // false. Any later appearance sees true and skips reloading.
                this.isplayerWorking = true;

            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");

            }

        }



        /// <summary>
        /// When a trailer ends, the skip-cast button is shown and repeat is set to One. The
        /// position handler takes Trailer together with RepeatMode.One as the signal to relabel
        /// that button for the jump to the first episode.
        /// </summary>
        private void Current_MediaItemFinished(object sender, MediaItemEventArgs e)
        {
            if (Trailer)
            {
                SkipButtonsGrid.IsVisible = true;
                BtnSkipCast.IsVisible = true;
                CrossMediaManager.Current.RepeatMode = RepeatMode.One;
            }

        }

        /// <summary>
        /// Slider values are ticks. For example, a value of 900,000,000 seeks to 90 seconds.
        /// Convert.ToInt64 rounds the double to the nearest tick.
        /// </summary>
        private async void Slider_DragCompleted(object sender, EventArgs e)
        {
            await CrossMediaManager.Current.SeekTo(TimeSpan.FromTicks(Convert.ToInt64(((Slider)sender).Value)));


        }
        private void MediaManager_PositionChanged(object sender, MediaManager.Playback.PositionChangedEventArgs e)
        {

            // PositionChanged may be raised off the UI thread, so the update is moved to the main
            // thread before any control is touched. The call is not awaited.
            Device.InvokeOnMainThreadAsync(() =>
            {
                SetupCurrentMediaPositionData(e.Position);
            });

        }

        /// <summary>
        /// Runs on every position tick. Both skip buttons are hidden first, and only the branch
        /// that matches shows one again. Any exception is swallowed, leaving the controls as they
        /// were set up to that point.
        /// </summary>
        private void SetupCurrentMediaPositionData(TimeSpan currentPlaybackPosition)
        {
            try
            {
                // Value is in ticks to match the Maximum set in SetupCurrentMediaPlayerState.
                // Until that Maximum is set, Slider clamps the value to its current range.
                this.slider.Value = currentPlaybackPosition.Ticks;
                // This format shows hours, minutes and seconds, with no days and no fractions.
                string timeFormat = "hh\\:mm\\:ss";
                string durationText = CrossMediaManager.Current.Duration.ToString(timeFormat);
                BtnSkipCast.IsVisible = false;
                BtnSkipIntro.IsVisible = false;



                

                this.LabelPositionZero.Text = currentPlaybackPosition.ToString(timeFormat) ?? "";
                this.LabelPositionInterval.Text = durationText ?? "";


                // The grid only appears when both offsets are above zero. A null or unparsable
                // offset throws, the catch swallows it, and both buttons stay hidden from the
                // resets above.
                if (TimeSpan.Parse(this.selectedPoster.skipIntro) > TimeSpan.Parse("00:00:00") && TimeSpan.Parse(this.selectedPoster.skipCast) > TimeSpan.Parse("00:00:00")) 
                {
                    // Intro window: from one second in until skipIntro. For example, with
                    // skipIntro 00:01:30, a position of 00:00:40 shows the intro button.
                    if (TimeSpan.Parse(this.selectedPoster.skipIntro) > currentPlaybackPosition)
                    {
                        if (CrossMediaManager.Current.Position > TimeSpan.Parse("00:00:01") && this.Trailer == false)
                        {
                            SkipButtonsGrid.IsVisible = true;
                            BtnSkipIntro.IsVisible = true;
                            BtnSkipCast.IsVisible = false;
                        }
                        else
                        {
                            SkipButtonsGrid.IsVisible = false;
                        }
                            

                    }
                    else if (TimeSpan.Parse(this.selectedPoster.skipCast) >= (new TimeSpan(CrossMediaManager.Current.Duration.Ticks) - new TimeSpan(CrossMediaManager.Current.Position.Ticks)))
                    {
                        if (CrossMediaManager.Current.Position > TimeSpan.Parse("00:00:20") && this.Trailer == false)
                        {
                            SkipButtonsGrid.IsVisible = true;
                            BtnSkipIntro.IsVisible = false;
                            BtnSkipCast.IsVisible = true;
                        }
                        else
                        {
                            SkipButtonsGrid.IsVisible = false;
                        }

                    }
                    else
                    {
                        SkipButtonsGrid.IsVisible = false;
                    }
                }

                else
                {
                    SkipButtonsGrid.IsVisible = false;
                }





                // After a finished trailer has set repeat to One, this overrides the branches
                // above. The skip-cast button is relabelled so that tapping it reaches
                // playfirstepisode through PlayNextEpisode.
                if (this.Trailer == true && CrossMediaManager.Current.RepeatMode == RepeatMode.One)
                {
                    BtnSkipIntro.IsVisible = false;
                    SkipButtonsGrid.IsVisible = true;
                    BtnSkipCast.IsVisible = true;
                    BtnSkipCast.Text = "تابع للحلقة الأولى";
                }
                
                

            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Each tap flips the overlay. touchedinside becomes true when the overlay is shown and
        /// false when it is hidden.
        /// </summary>
        private void VideoViewClicked_Tapped(object sender, EventArgs e)
        {
            touchedinside = true;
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

        /// <summary>
        /// StepForward and StepBackward move by the library's own step size.
        /// </summary>
        private async void fastforwardGesture_Tapped(object sender, EventArgs e)
        {
            await CrossMediaManager.Current.StepForward();
        }

        private async void FastrewindGesture_Tapped(object sender, EventArgs e)
        {
            await CrossMediaManager.Current.StepBackward();
        }

        /// <summary>
        /// Toggles playback only. The icon is changed later by Current_StateChanged.
        /// </summary>
        private async void PlayPauseButtonGesture_Tapped(object sender, EventArgs e)
        {
            await CrossMediaManager.Current.PlayPause();
        }
        /// <summary>
        /// Loading resets the slider to zero. Playing sets Maximum to the duration in ticks, but a
        /// zero duration leaves the previous Maximum in place.
        /// </summary>
        private void SetupCurrentMediaPlayerState(MediaPlayerState currentPlayerState)
        {
            if (currentPlayerState == MediaPlayerState.Loading)
            {
                this.slider.Value = 0;
            }
            if (currentPlayerState == MediaPlayerState.Playing)
            {
                if (CrossMediaManager.Current.Duration.Ticks > 0)
                {
                    this.slider.Maximum = CrossMediaManager.Current.Duration.Ticks;
                }
            }
        }







        /// <summary>
        /// With Trailer false, moves the episode window forward one step and restarts the player on
        /// the new episode's HLS source. With Trailer true, it hands off to playfirstepisode.
        /// Exceptions from either path are swallowed.
        /// </summary>
        protected async void PlayNextEpisode()
        {
            try
            {
                if (Trailer == false)
                {
                    // At the last episode the tap does nothing.
                    if (GNextEpisode == null) return;
                    skipintroMessageDisplayed = false;
                    skipcastDisplayed = false;


                    GPreviousEpisode = CCurrentEpisode;
                    CCurrentEpisode = GNextEpisode;
                    // The lambda reads GNextEpisode during Find, before the assignment, so it
                    // searches for the new current Id plus one. For example, with Ids 5, 6, 7 and
                    // current 5, the tap makes 6 current and looks for 7. A gap in the Ids yields
                    // null and hides Next.
                    GNextEpisode = CurrentSeason.Episodes.Find(ep => ep.Id == (GNextEpisode.Id) + 1);
                    if (GNextEpisode == null)
                    {
                        NextButton.IsVisible = false;
                    }
                    else
                    {
                        NextButton.IsVisible = true;
                    }
                    if (GPreviousEpisode == null)
                    {
                        PreviousButton.IsVisible = false;
                    }
                    else
                    {
                        PreviousButton.IsVisible = true;
                    }

                    // Uses the first source whose Quality contains "HLS". If there is none, Find
                    // returns null and reading Url throws, so the method ends in the catch with
                    // the window already moved.
                    FullScreenStatus.cNameUrl = CCurrentEpisode.Sources.Find(p => p.Quality.Contains("HLS")).Url;
                    // The title is the poster title plus the episode title. Without a poster, the
                    // channel name is used alone.
                    if (selectedPoster != null)
                    {
                        FullScreenStatus.ChannelName = selectedPoster.title;
                        ProgTitle = selectedPoster.title + " " + CCurrentEpisode.Title;
                    }
                    else
                    {
                        FullScreenStatus.ChannelName = ChannelName;
                        ProgTitle = FullScreenStatus.ChannelName;
                    }

                    ProgDescription = CCurrentEpisode.Description;

                    LblProgramName.Text = ProgTitle;

                    // The static FullScreenStatus fields record the stream now playing, and the
                    // page's own fields are copied from them right after.
                    FullScreenStatus.fullScreenPressed = true;
                    FullScreenStatus.isLive = false;

                    this.ChannelNameUrl = FullScreenStatus.cNameUrl;
                    this.ChannelName = FullScreenStatus.ChannelName;
                    this.fullscreen = FullScreenStatus.fullScreenPressed;
                    this.IsLive = false;
                    // Stop, Dispose and Init reset the shared player before the new item is
                    // created from the URL.
                    await CrossMediaManager.Current.Stop();
                    CrossMediaManager.Current.Dispose();
                    CrossMediaManager.Current.Init();
                    var mediaItem = await CrossMediaManager.Current.Extractor.CreateMediaItem(this.ChannelNameUrl);
                    mediaItem.MediaType = MediaType.Hls;
                    mediaItem.Title = ProgTitle;
                    mediaItem.Artist = ChannelName;
                    mediaItem.Album = ProgTitle;
                    mediaItem.Artist = CurrentPlaying.Channel;
                    mediaItem.Image = mediaItem.AlbumImage;
                    CrossMediaManager.Current.Notification.Enabled = true;
                    CrossMediaManager.Current.Notification.ShowNavigationControls = true;
                    // Play gets no offset, so the episode starts at the beginning. RepeatMode is
                    // not touched on this path.
                    await CrossMediaManager.Current.Play(mediaItem);
                    CrossMediaManager.Current.KeepScreenOn = true;
                    return;
                }

                await playfirstepisode();
                return;

            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Leaves trailer mode: restores the controls hidden in OnAppearing, clears Trailer and
        /// points the window at Episodes[0] and Episodes[1]. An empty season throws at Episodes[0],
        /// and PlayNextEpisode's catch absorbs it.
        /// </summary>
        protected async Task playfirstepisode()
        {
            NextButton.IsVisible = true;
            PreviousButton.IsVisible = false;
            ChromeCastButton.IsVisible = true;
            BottomControles.IsVisible = true;
            ResizeButton.IsVisible = true;
            Trailer = false;

            skipintroMessageDisplayed = false;
            skipcastDisplayed = false;



            GPreviousEpisode = null;
            CCurrentEpisode = CurrentSeason.Episodes[0];
            // In a season with a single episode there is no next episode, and Next is hidden.
            GNextEpisode = CurrentSeason.Episodes.Count > 1 ? CurrentSeason.Episodes[1] : null;
            if (GNextEpisode == null)
            {
                NextButton.IsVisible = false;
            }
            else
            {
                NextButton.IsVisible = true;
            }
            if (GPreviousEpisode == null)
            {
                PreviousButton.IsVisible = false;
            }
            else
            {
                PreviousButton.IsVisible = true;
            }

            FullScreenStatus.cNameUrl = CCurrentEpisode.Sources.Find(p => p.Quality.Contains("HLS")).Url;
            if (selectedPoster != null)
            {
                FullScreenStatus.ChannelName = selectedPoster.title;
                ProgTitle = selectedPoster.title + " " + CCurrentEpisode.Title;
            }
            else
            {
                FullScreenStatus.ChannelName = ChannelName;
                ProgTitle = FullScreenStatus.ChannelName;
            }

            ProgDescription = CCurrentEpisode.Description;

            LblProgramName.Text = selectedPoster.title + " " + CCurrentEpisode.Title;

            FullScreenStatus.fullScreenPressed = true;
            FullScreenStatus.isLive = false;

            this.ChannelNameUrl = FullScreenStatus.cNameUrl;
            this.ChannelName = FullScreenStatus.ChannelName;
            this.fullscreen = FullScreenStatus.fullScreenPressed;
            this.IsLive = false;
            await CrossMediaManager.Current.Stop();
            CrossMediaManager.Current.Dispose();
            CrossMediaManager.Current.Init();
            var mediaItem = await CrossMediaManager.Current.Extractor.CreateMediaItem(this.ChannelNameUrl);
            mediaItem.MediaType = MediaType.Hls;
            mediaItem.Title = ProgTitle;
            mediaItem.Artist = ChannelName;
            mediaItem.Album = ProgTitle;
            mediaItem.Artist = CurrentPlaying.Channel;
            mediaItem.Image = mediaItem.AlbumImage;
            CrossMediaManager.Current.Notification.Enabled = true;
            CrossMediaManager.Current.Notification.ShowNavigationControls = true;
            // Sets repeat back to Off, undoing the One set when the trailer finished, so the first
            // episode does not loop.
            CrossMediaManager.Current.RepeatMode = RepeatMode.Off;
            await CrossMediaManager.Current.Play(mediaItem);
            CrossMediaManager.Current.KeepScreenOn = true;
        }




        /// <summary>
        /// Moves the episode window back one step and restarts the player, doing nothing for
        /// trailers. It is reached through the Previous button, which the code hides whenever
        /// GPreviousEpisode is null.
        /// </summary>
        protected async void PlayPreviousEpisode()
        {
            try
            {
                if (Trailer == false)
                {
                    skipintroMessageDisplayed = false;
                    skipcastDisplayed = false;


                    GNextEpisode = CCurrentEpisode;
                    CCurrentEpisode = GPreviousEpisode;
                    // For example, with Ids 5, 6, 7 and current 7, the tap makes 6 current and 7
                    // next, and searches for 5 as the new previous.
                    GPreviousEpisode = CurrentSeason.Episodes.Find(ep => ep.Id == (CCurrentEpisode.Id) - 1);
                    if (GNextEpisode == null)
                    {
                        NextButton.IsVisible = false;
                    }
                    else
                    {
                        NextButton.IsVisible = true;
                    }
                    if (GPreviousEpisode == null)
                    {
                        PreviousButton.IsVisible = false;
                    }
                    else
                    {
                        PreviousButton.IsVisible = true;
                    }

                    FullScreenStatus.cNameUrl = CCurrentEpisode.Sources.Find(p => p.Quality.Contains("HLS")).Url;
                    if (selectedPoster != null)
                    {
                        FullScreenStatus.ChannelName = selectedPoster.title;
                        ProgTitle = selectedPoster.title + " " + CCurrentEpisode.Title;
                    }
                    else
                    {
                        FullScreenStatus.ChannelName = ChannelName;
                        ProgTitle = FullScreenStatus.ChannelName;
                    }

                    ProgDescription = CCurrentEpisode.Description;

                    LblProgramName.Text = ProgTitle;

                    FullScreenStatus.fullScreenPressed = true;
                    FullScreenStatus.isLive = false;

                    this.ChannelNameUrl = FullScreenStatus.cNameUrl;
                    this.ChannelName = FullScreenStatus.ChannelName;
                    this.fullscreen = FullScreenStatus.fullScreenPressed;
                    this.IsLive = false;
                    await CrossMediaManager.Current.Stop();
                    CrossMediaManager.Current.Dispose();
                    CrossMediaManager.Current.Init();
                    var mediaItem = await CrossMediaManager.Current.Extractor.CreateMediaItem(this.ChannelNameUrl);
                    mediaItem.MediaType = MediaType.Hls;
                    mediaItem.Title = ProgTitle;
                    mediaItem.Artist = ChannelName;
                    mediaItem.Album = ProgTitle;
                    mediaItem.Artist = CurrentPlaying.Channel;
                    mediaItem.Image = mediaItem.AlbumImage;
                    CrossMediaManager.Current.Notification.Enabled = true;
                    CrossMediaManager.Current.Notification.ShowNavigationControls = true;
                    await CrossMediaManager.Current.Play(mediaItem);
                    CrossMediaManager.Current.KeepScreenOn = true;
                    await CrossMediaManager.Current.Play();
                    return;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves to the next episode, or from a finished trailer to the first episode, because
        /// PlayNextEpisode branches on Trailer.
        /// </summary>
        private void BtnSkipCast_Clicked(object sender, EventArgs e)
        {
            PlayNextEpisode();
        }

        /// <summary>
        /// Jumps to the skipIntro offset, which is where the intro window in
        /// SetupCurrentMediaPositionData ends.
        /// </summary>
        private async void BtnSkipIntro_Clicked(object sender, EventArgs e)
        {
            await CrossMediaManager.Current.SeekTo(TimeSpan.Parse(this.selectedPoster.skipIntro));
            
        }

        /// <summary>
        /// Maps player states to the play/pause icon and the spinner. Any exception is swallowed.
        /// </summary>
        private void Current_StateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                if (e.State == MediaPlayerState.Buffering)
                {
                    // While buffering, the play icon is set only after the first two seconds. The
                    // button is hidden and the spinner shown in every case.
                    if (CrossMediaManager.Current.Position > TimeSpan.Parse("00:00:02"))
                    {
                        PlayPauseButton.Source = "btnplay.png";

                    }
                    PlayPauseButton.IsVisible = false;
                    activityIndicator.IsVisible = true;
                }
                if (e.State == MediaPlayerState.Playing)
                {
                    PlayPauseButton.Source = "btnpause.png";
                    PlayPauseButton.IsVisible = true;
                    activityIndicator.IsVisible = false;
                    SetupCurrentMediaPlayerState(e.State);
                    // Formatting and parsing back drops fractions. For example, 00:45:12.4800000
                    // becomes 00:45:12.
                    duration = TimeSpan.Parse(CrossMediaManager.Current.Duration.ToString("hh\\:mm\\:ss"));
                    // Static flag that records that a player is open, for code outside this page.
                    PlayerStatus.isPlayerOpen = true;
                }

                if (e.State == MediaPlayerState.Paused)
                {
                    PlayPauseButton.Source = "btnplay.png";

                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Hides every overlay part, and ShowControles shows the same set again, so the two stay
        /// symmetric.
        /// </summary>
        void HideControles()
        {
            CenterControles.IsVisible = false;
            SliderControles.IsVisible = false;
            BottomControles.IsVisible = false;
            LblProgramName.IsVisible = false;
            BtnFullScreen.IsVisible = false;
            IsControlesVisible = false;
        }


        /// <summary>
        /// The tap toggles casting. With an active media channel it stops casting and clears the
        /// shared cast state. Otherwise it opens the device picker with the 1080 source, or with
        /// no URL when the episode has none.
        /// </summary>
        private async void ChromeCastgesture_Tapped(object sender, EventArgs e)
        {
            // Local playback is paused before either branch.
            await CrossMediaManager.Current.Pause();

            var Url = CCurrentEpisode.Sources.Find(p => p.Quality.Contains("1080"))?.Url;

            #region Message Subscribe

            if (ChromecastControle.mediaChannel != null)
            {
                // A loading popup covers the stop and is closed after both the first attempt and
                // the retry.
                await Navigation.PushPopupAsync(new Loading(""));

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
                catch (Exception)
                {
                    // Stop is retried in the catch. If it throws again, casting stays as it was and
                    // the loading popup is closed.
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
                    catch (Exception)
                    {
                    }
                }


                await Navigation.PopPopupAsync();
            }
            else
            {

                // These callbacks change the icon only while ChromecastControle.IsCasting is true,
                // so the casting state decides which icon a message can set.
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

                #endregion

                // The picker popup receives the 1080 URL, which may be null.
                await Navigation.PushPopupAsync(new ChromeCast(Url));
            }



        }
        void ShowControles()
        {
            CenterControles.IsVisible = true;
            SliderControles.IsVisible = true;
            BottomControles.IsVisible = true;
            LblProgramName.IsVisible = true;
            BtnFullScreen.IsVisible = true;
            IsControlesVisible = true;
        }

        /// <summary>
        /// Each tap switches the video view between full-window and normal size.
        /// </summary>
        private void ResizeButtonGesture_Tapped(object sender, EventArgs e)
        {
            videoPlayer.IsFullWindow = !videoPlayer.IsFullWindow;
        }

        private void PreviousButton_Clicked(object sender, EventArgs e)
        {
            PlayPreviousEpisode();
        }

        private void NextButton_Clicked(object sender, EventArgs e)
        {
            PlayNextEpisode();
        }






        /// <summary>
        /// Posts the poster, season, current episode and the hh:mm:ss string to the
        /// continue-watching service. When the reply contains "Added", it sends "AddedNew". Errors,
        /// including a null reply, are only written to the console.
        /// </summary>
        protected async Task AddToContinueWatchingAsync(string currentTime)
        {

            try
            {
                string CWResult = await ContinueWatchService.AddContinueWatch(this.selectedPoster, CurrentSeason, CCurrentEpisode, currentTime);
                if (CWResult.Contains("Added")) MessagingCenter.Send(this, "AddedNew");
            }
            catch (Exception e)
            {
                Console.WriteLine("================ ERROR ========");
                Console.WriteLine(e.Message.ToString());
            }


        }



    }






}
