/*
 * Plays one video full screen in a modal page and keeps a resume point for the poster's current
 * season episode. The constructor stores the episode context and stops any media already playing,
 * and OnAppearing sets the source. Once the media opens, the page seeks to the resume offset and
 * saves progress, first at once and then every 10 seconds while the shared
 * PlayerStatus.isPlayerOpen flag stays set. Progress goes to a web API when LoggedInDetails.status
 * is true and to a local SQLite ContinueWatching table otherwise. Next and previous swap the
 * episode in place by stepping episode Ids, and every exit goes through navigateToHome, which
 * saves again unless the episode finished, clears the flag and pops the modal.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Text;
using MediaManager;
using Newtonsoft.Json;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using PELRINIA.DB;
using PELRINIA.Models;
using PELRINIA.Renderers;
using Rg.Plugins.Popup.Extensions;
using SQLite;
using System.Security.Cryptography.X509Certificates;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Size = MediaManager.Video.VideoAspectMode;

namespace PELRINIA
{
    public partial class SolmetorFullScreenVideoContent : ContentPage
    {
        public Boolean IsLive
        {
            get;
            set;
        }
        /// <summary>
        /// isplayerWorking stays false until the first OnAppearing has run loadvideo, so later
        /// appearances resume playback instead of setting the source again.
        /// </summary>
        bool isplayerWorking, backpressed = false, fullscreen;
        string ChannelNameUrl = "", ChannelName = "";
        TimeSpan duration;
        string ProgTitle, ProgDescription;
        Episode GNextEpisode, CCurrentEpisode, GPreviousEpisode;
        private Season CurrentSeason;
        private TimeSpan ContinueWatch;
        /// <summary>
        /// Set by MediaEnded so navigateToHome skips its final save and a finished episode is not
        /// written back as in progress; loading another episode clears it, but for a trailer it
        /// stays set.
        /// </summary>
        private Boolean EpisodeCompleted { get; set; }
        private PostersList selectedPoster;
        private Boolean Trailer { get; set; }
        /// <summary>
        /// One row object reused by every local save; addtoLocalDB overwrites all its fields before
        /// each insert.
        /// </summary>
        ContinueWatching continueWatching = new ContinueWatching();
        SQLiteConnection conn;//connection to database

        /// <summary>
        /// seekto becomes the resume offset applied when the media opens, and a null CurrentEpisode
        /// gives the title its fixed suffix. The body sits in a catch-all, so an exception partway
        /// through leaves only the steps already done.
        /// </summary>
        public SolmetorFullScreenVideoContent(string cNameUrl, string channelName, bool fullScreenPressed, Boolean isLive, string title, string description, PostersList poster, Episode NextEpisode, Episode CurrentEpisode, Episode PreviousEpisode, Season season, TimeSpan seekto, bool istrailer)
        {
            try
            {

                CurrentSeason = season;
                selectedPoster = poster;
                conn = DependencyService.Get<ISQLite>().getConnection();

                // The player is stopped and disposed only when it is already playing, so earlier
                // playback does not carry on under this page.
                if (CrossMediaManager.Current.IsPlaying())
                {

                    CrossMediaManager.Current.Stop();
                    CrossMediaManager.Current.Dispose();

                }
                CCurrentEpisode = CurrentEpisode;
                ContinueWatch = seekto;
                GNextEpisode = NextEpisode;
                GPreviousEpisode = PreviousEpisode;

                this.ChannelNameUrl = cNameUrl;
                this.ChannelName = channelName;
                this.fullscreen = fullScreenPressed;
                this.IsLive = isLive;
                this.Trailer = istrailer;
                // The XAML-named elements used below, such as WvPlayer, the labels and the
                // buttons, are null until InitializeComponent has run.
                InitializeComponent();

                WvPlayer.IsVisible = true;
                WvPlayer.MediaOpened += WvPlayer_MediaOpened;
                WvPlayer.MediaEnded += WvPlayer_MediaEnded;

                ProgTitle = title; ProgDescription = description;
                LblTitle.Text = ProgTitle;
                this.LblDescription.Text = description;
                // LblTitle was already set to the plain title above; only ProgTitle gets the
                // episode title or the fixed suffix.
                if (CurrentEpisode == null)
                {
                    ProgTitle = title + " الاعلان";
                }
                else
                {
                    ProgTitle = title + " " + CurrentEpisode.Title;
                }
                if (this.Trailer)
                {
                    Controllers.IsVisible = false;

                }
                else
                {
                    Controllers.IsVisible = true;

                }
                // The next and previous frames and buttons are shown only when that neighbouring
                // episode was passed in.
                if (NextEpisode == null)
                {
                    BtnNext.IsVisible = false;
                    FrmNext.IsVisible = false;
                }
                else
                {
                    FrmNext.IsVisible = true;
                    BtnNext.IsVisible = true;
                }
                if (PreviousEpisode == null)
                {
                    BtnPrevious.IsVisible = false;
                    FrmPrev.IsVisible = false;

                }
                else
                {
                    FrmPrev.IsVisible = true;
                    BtnPrevious.IsVisible = true;
                }

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Sends the current poster, season, episode and position to the RemoveWatching endpoint;
        /// it is not awaited by its caller, so failures surface nowhere because the catch swallows
        /// them.
        /// </summary>
        protected async void removeContinueWatching()
        {
            try
            {
                HttpClient client = new HttpClient(new HttpClientHandler()
                {
                    ServerCertificateCustomValidationCallback = delegate (HttpRequestMessage certsender, X509Certificate2 cert, X509Chain chain, SslPolicyErrors sslPolicyErrors)
                    {
                        // The certificate is accepted only when platform validation reported no
                        // SSL policy errors.
                        return sslPolicyErrors == SslPolicyErrors.None ? true : false;
                    }

                });
                HttpRequestMessage request = new HttpRequestMessage();
                request.RequestUri = new Uri("https://www.media-portal.example/api/ContinueWatching/RemoveWatching");
                request.Method = HttpMethod.Post;
                request.Headers.Add("Accept", "*/*");
                request.Headers.Add("User-Agent", "Thunder Client (https://www.thunderclient.com)");
                // Position is formatted as a time of day, so 00:42:07.5 becomes "00:42:07";
                // fractions are dropped, and 25 hours would wrap to "01:00:00".
                string time = new DateTime(WvPlayer.Position.Ticks).ToString("HH:mm:ss");
                // id is always 0; a null poster, season or episode throws here, and the catch then
                // skips both the request and the AddedNew message.
                var content = new StringContent("{  \"id\": " + 0 + ",  \"userId\": " + LoggedInDetails.id + " ,  \"posterName\": \"" + selectedPoster.title + "\",  \"poster\": " + selectedPoster.id + ",  \"seasonName\": \"" + CurrentSeason.Title + "\",  \"season\": " + CurrentSeason.Id + ",  \"episodeName\": \"" + CCurrentEpisode.Title + "\",  \"episode\": " + CCurrentEpisode.Id + ",  \"episodeImage\": \"" + CCurrentEpisode.Image + "\",  \"currentTime\": \"" + time + "\"}", Encoding.UTF8, "application/json");
                request.Content = content;
                var response = await client.SendAsync(request);
                // The body is read and discarded, and a status other than OK is not reported.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    await response.Content.ReadAsStringAsync();

                }
                // AddedNew is sent whatever status came back, so subscribers refresh even if the
                // server removed nothing.
                MessagingCenter.Send(this, "AddedNew");
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The removal request builds its body before its first await, so it still describes the
        /// finished episode before PlayNextEpisode swaps in the next one.
        /// </summary>
        private void WvPlayer_MediaEnded(object sender, EventArgs e)
        {
            EpisodeCompleted = true;
            removeContinueWatching();
            RemoveFromLocalDB();
            PlayNextEpisode();
        }

        /// <summary>
        /// Deletes every local ContinueWatching row for this poster, whatever its season or
        /// episode.
        /// </summary>
        private void RemoveFromLocalDB()
        {
            // sqlite-net creates the table only if it is missing, so the query below works on a
            // first run.
            conn.CreateTable<ContinueWatching>();
            string query = "Select * from ContinueWatching";
            // Every row is loaded and filtered in memory by poster id only.
            var entries = conn.Query<ContinueWatching>(query).FindAll(p => p.poster == selectedPoster.id).ToList();
            foreach (var item in entries)
            {
                if (item != null)
                {
                    conn.Delete(item);
                }
            }
        }

        private void WvPlayer_MediaOpened(object sender, EventArgs e)
        {
            try
            {
                // Seeking happens once the media is open, since setting Position before then has
                // nothing to seek in. ContinueWatch is the constructor's resume offset; next and
                // previous clear it, so the episodes they open start from the beginning.
                WvPlayer.Position = ContinueWatch;
                // The cast throws when Duration has no value; the catch then skips the flag, the
                // first save and the timer.
                duration = (TimeSpan)WvPlayer.Duration;
                PlayerStatus.isPlayerOpen = true;
                AddToContinueWatching();
                // The callback's return value decides whether the timer repeats. Each opened
                // episode starts another timer, and all of them stop at their next tick once
                // navigateToHome clears the shared flag.
                Device.StartTimer(new TimeSpan(0, 0, 10), () =>
                {
                    if (PlayerStatus.isPlayerOpen == true)
                    {
                        AddToContinueWatching();
                    }
                    return PlayerStatus.isPlayerOpen; // returns true if your logic should repeat else returns false
                });

            }
            catch (Exception)
            {
            }
        }

        private void BtnFullScreen_Clicked(object sender, EventArgs e)
        {
            backpressed = true;
            if (Device.RuntimePlatform != Device.Android)
            {
                // Orientation is locked to portrait on every platform except Android before the
                // page closes.
                CrossDeviceOrientation.Current.LockOrientation(DeviceOrientations.Portrait);
            }
            navigateToHome();

        }
        /// <summary>
        /// async void with no awaiting caller, so callers continue before the loading popup has
        /// appeared.
        /// </summary>
        private async void showLoading()
        {

            await Navigation.PushPopupAsync(new Loading());

        }
        private async void closeLoading()
        {
            await Navigation.PopPopupAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // On the first appearance this sets the source; on later ones loadvideo only calls
            // Play.
            if (ChannelNameUrl != "" && ChannelNameUrl != null)
            {
                loadvideo();
            }

            // The flag is set after loadvideo so the first call takes the source branch.
            isplayerWorking = true;
        }
        protected override bool OnBackButtonPressed()
        {

            IsReturnFromFullScreen.ReturnedFromFullScreen = true;
            navigateToHome();
            // Returning true marks the back press as handled, so the only pop is the one in
            // navigateToHome.
            return true;
        }
        protected async void navigateToHome()
        {
            try
            {

                if (EpisodeCompleted == false)
                {

                    // A final save keeps the position at which the viewer left.
                    AddToContinueWatching();
                }

                // Clearing the flag before the pop stops every progress timer at its next tick.
                PlayerStatus.isPlayerOpen = false;

                await Navigation.PopModalAsync(true);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// An empty or null ChannelNameUrl on the first call leaves the player without a source.
        /// </summary>
        protected void loadvideo()
        {
            if (!isplayerWorking)
            {
                if (ChannelNameUrl != "" && ChannelNameUrl != null)
                {
                    try
                    {
                        WvPlayer.Source = ChannelNameUrl;

                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {

                WvPlayer.Play();

            }
        }

        private async void BtnFullScreenGest_Tapped(object sender, EventArgs e)
        {
            await BtnFullScreen.ScaleTo(0.8, 100);
            // navigateToHome is not awaited, so the scale-back animation runs while the page is
            // closing.
            IsReturnFromFullScreen.ReturnedFromFullScreen = true;
            navigateToHome();
            await BtnFullScreen.ScaleTo(1.0, 100);
        }
        /// <summary>
        /// Stores one local row for the current poster, season and episode, replacing an earlier
        /// row for that same triple. Nothing is written when any of the three is null, such as for
        /// a trailer.
        /// </summary>
        protected void addtoLocalDB()
        {
            if (CCurrentEpisode != null && CurrentSeason != null && selectedPoster != null)
            {

                conn.CreateTable<ContinueWatching>();
                string query = "Select * from ContinueWatching";
                // In the signed-out path RemoveFromLocalDB has already deleted every row for this
                // poster, so this lookup finds none there.
                var existing = conn.Query<ContinueWatching>(query).Find(p => p.poster == selectedPoster.id && p.season == CurrentSeason.Id && p.episode == CCurrentEpisode.Id);
                if (existing != null)
                {
                    conn.Delete(existing);

                }
                continueWatching.posterName = selectedPoster.title;
                continueWatching.poster = selectedPoster.id;
                continueWatching.SeasonName = CurrentSeason.Title;
                continueWatching.season = CurrentSeason.Id;
                continueWatching.episodeName = CCurrentEpisode.Title;
                continueWatching.episode = CCurrentEpisode.Id;
                continueWatching.episodeImage = CCurrentEpisode.Image;
                // The local row keeps the full TimeSpan, while the server paths send only
                // HH:mm:ss.
                continueWatching.CurrentTime = WvPlayer.Position;
                conn.Insert(continueWatching);
            }

        }

        /// <summary>
        /// Runs when the media opens, every 10 seconds after that, and on leaving. Signed-in
        /// progress goes only to the server and signed-out progress only to the local table. A null
        /// episode makes the signed-in path throw, so nothing is sent.
        /// </summary>
        protected async void AddToContinueWatching()
        {
            try
            {
                if (LoggedInDetails.status == true)
                {
                    // Local rows for this poster are cleared so a signed-in user has progress only
                    // on the server.
                    RemoveFromLocalDB();
                    HttpClient client = new HttpClient(new HttpClientHandler()
                    {
                        ServerCertificateCustomValidationCallback = delegate (HttpRequestMessage certsender, X509Certificate2 cert, X509Chain chain, SslPolicyErrors sslPolicyErrors)
                        {
                            return sslPolicyErrors == SslPolicyErrors.None ? true : false;
                        }

                    });
                    HttpRequestMessage request = new HttpRequestMessage();
                    request.RequestUri = new Uri("https://www.media-portal.example/api/ContinueWatching/AddWatching");
                    request.Method = HttpMethod.Post;
                    request.Headers.Add("Accept", "*/*");
                    request.Headers.Add("User-Agent", "Thunder Client (https://www.thunderclient.com)");
                    string time = new DateTime(WvPlayer.Position.Ticks).ToString("HH:mm:ss");
                    var content = new StringContent("{  \"id\": " + 0 + ",  \"userId\": " + LoggedInDetails.id + " ,  \"posterName\": \"" + selectedPoster.title + "\",  \"poster\": " + selectedPoster.id + ",  \"seasonName\": \"" + CurrentSeason.Title + "\",  \"season\": " + CurrentSeason.Id + ",  \"episodeName\": \"" + CCurrentEpisode.Title + "\",  \"episode\": " + CCurrentEpisode.Id + ",  \"episodeImage\": \"" + CCurrentEpisode.Image + "\",  \"currentTime\": \"" + time + "\"}", Encoding.UTF8, "application/json");
                    request.Content = content;
                    var response = await client.SendAsync(request);
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        await response.Content.ReadAsStringAsync();
                    }
                }
                else
                {
                    RemoveFromLocalDB();
                    addtoLocalDB();
                }
                // Reached on both paths; on the signed-out path it is sent even when addtoLocalDB
                // wrote nothing.
                MessagingCenter.Send(this, "AddedNew");
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// The popup push and pop are not awaited, so the episode switch runs between them without
        /// waiting for either.
        /// </summary>
        private void BtnNext_Clicked(object sender, EventArgs e)
        {
            showLoading();
            PlayNextEpisode();
            closeLoading();
        }

        /// <summary>
        /// Here "next" means the episode whose Id is one lower: with the current Id 7, the next one
        /// played is 6 and the new next is 5. If a lookup comes back empty, a later null access
        /// throws and the catch ends the method with only some fields updated.
        /// </summary>
        protected void PlayNextEpisode()
        {
            try
            {
                if (Trailer == false)
                { 
                GPreviousEpisode = CCurrentEpisode;
                CCurrentEpisode = CurrentSeason.Episodes.Find(ep => ep.Id == CCurrentEpisode.Id - 1);
                GNextEpisode = CurrentSeason.Episodes.Find(ep => ep.Id == CCurrentEpisode.Id - 1);

                if (GNextEpisode == null)
                {
                    BtnNext.IsVisible = false;
                    FrmNext.IsVisible = false;
                }
                else
                {
                    FrmNext.IsVisible = true;
                    BtnNext.IsVisible = true;
                }


                ProgTitle = selectedPoster.title + " " + CCurrentEpisode.Title; ProgDescription = CCurrentEpisode.Description;
                LblTitle.Text = ProgTitle;
                this.LblDescription.Text = ProgDescription;

                // A version such as "16.4.1" picks the source whose Quality contains "1080"; any
                // other version, or a null one, picks the HLS source.
                if (iosVersion.version?.Substring(0, 4) == "16.4")
                {
                    FullScreenStatus.cNameUrl = CCurrentEpisode.Sources.Find(p => p.Quality.Contains("1080")).Url;
                }
                else
                {
                    FullScreenStatus.cNameUrl = CCurrentEpisode.Sources.Find(p => p.Quality.Contains("HLS")).Url;
                }
                // FullScreenStatus is static, so other pages see the new URL and title too.
                FullScreenStatus.ChannelName = selectedPoster.title; FullScreenStatus.fullScreenPressed = true; FullScreenStatus.isLive = false;
                ChannelNameUrl = FullScreenStatus.cNameUrl; this.ChannelName = FullScreenStatus.ChannelName; this.fullscreen = FullScreenStatus.fullScreenPressed; IsLive = false;
                // A zero offset makes MediaOpened start the new episode from the beginning, and
                // clearing EpisodeCompleted lets leaving save it again.
                ContinueWatch = TimeSpan.Zero; EpisodeCompleted = false;
                // A new Source loads new media, which raises MediaOpened again to seek and start a
                // progress timer.
                WvPlayer.Source = this.ChannelNameUrl;

                if (GPreviousEpisode == null)
                {
                    BtnPrevious.IsVisible = false;
                    FrmPrev.IsVisible = false;
                }
                else
                {
                    FrmPrev.IsVisible = true;
                    BtnPrevious.IsVisible = true;
                }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The mirror of PlayNextEpisode: "previous" is the episode whose Id is one higher, so from
        /// Id 7 it plays 8 and the new previous is 9. The old current episode becomes the next one.
        /// </summary>
        protected void PlayPreviousEpisode()
        {
            try
            {
                if (Trailer == false)
                {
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
                        FrmNext.IsVisible = true;
                        BtnNext.IsVisible = true;
                    }

                    if (GPreviousEpisode == null)
                    {
                        BtnPrevious.IsVisible = false;
                        FrmPrev.IsVisible = false;
                    }
                    else
                    {
                        FrmPrev.IsVisible = true;
                        BtnPrevious.IsVisible = true;
                    }
                    ProgTitle = selectedPoster.title + " " + CCurrentEpisode.Title; ProgDescription = CCurrentEpisode.Description;
                    LblTitle.Text = ProgTitle;
                    this.LblDescription.Text = ProgDescription;

                    if (iosVersion.version?.Substring(0, 4) == "16.4")
                    {
                        FullScreenStatus.cNameUrl = CCurrentEpisode.Sources.Find(p => p.Quality.Contains("1080")).Url;
                    }
                    else
                    {
                        FullScreenStatus.cNameUrl = CCurrentEpisode.Sources.Find(p => p.Quality.Contains("HLS")).Url;
                    }
                    FullScreenStatus.ChannelName = selectedPoster.title; FullScreenStatus.fullScreenPressed = true; FullScreenStatus.isLive = false;
                    ChannelNameUrl = FullScreenStatus.cNameUrl; this.ChannelName = FullScreenStatus.ChannelName; this.fullscreen = FullScreenStatus.fullScreenPressed; IsLive = false;
                    ContinueWatch = TimeSpan.Zero; EpisodeCompleted = false;
                    WvPlayer.Source = this.ChannelNameUrl;
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// As with next, the loading popup is neither awaited when shown nor when closed.
        /// </summary>
        private void BtnPrevious_Clicked(object sender, EventArgs e)
        {
            showLoading();
            PlayPreviousEpisode();
            closeLoading();
        }

        private void PLayerControles_Swiped(object sender, SwipedEventArgs e)
        {

        }
    }
}
