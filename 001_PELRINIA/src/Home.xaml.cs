/*
 * Drives the home screen. On construction it checks network access, may ask the server for the
 * current Android build, and loads home content (slides and non-empty genre rows) plus the
 * signed-in user's continue-watching list into bound collection views. Login, logout and player
 * messages arriving through MessagingCenter reload the same data. Tapping a continue-watching card
 * fetches the poster and its seasons, finds the episode and its neighbours, turns the saved
 * position into a start time and opens the video player modally. Other buttons open other pages
 * modally, and each appearance copies the first stored user into the static LoggedInDetails
 * holder.
 */
using FFImageLoading;
using MediaManager;
using Newtonsoft.Json;
using PELRINIA.Models;
using PELRINIA.services;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {
        /// <summary>
        /// Holds a HomeModel only until the constructor sets it to null; loaded home content is
        /// kept in HomePageLists.HomepageContent instead.
        /// </summary>
        HomeModel ResultFilm = new HomeModel();
        MyListsContent SeriesList = new MyListsContent();
        List<Genre> SeriesListNew = new List<Genre>();
        public int Position { get; set; }
        /// <summary>
        /// Bound from XAML through BindingContext = this, so it must be assigned before any binding
        /// reads it, which happens in the constructor.
        /// </summary>
        public Command SelectCategoryCommand { get; }
        public Command SelectCWCommand { get; }
        /// <summary>
        /// Deduplicated continue-watching entries from the last successful load; CWCollection shows
        /// a filtered view of this list.
        /// </summary>
        List<ContinueWatchingDTO> ContinueWatch = new List<ContinueWatchingDTO>();
        Slide CurrentItem = new Slide();
        public Home()
        {
            this.BackgroundColor = Color.FromHex("#383838");
            try
            {
                // These messages go out before InitializeComponent, so subscribers (presumably
                // platform code) can reset orientation and full-screen state before the page is
                // built.
                MessagingCenter.Send(this, "preventLandScape");
                MessagingCenter.Send(this, "NoFullScreen");
                MessagingCenter.Send(this, "CloseFullScree");

                InitializeComponent();
                // Setting the page as its own binding context lets the XAML bind directly to
                // SelectCategoryCommand and SelectCWCommand.
                BindingContext = this;

                DependencyService.Get<Renderers.IStatusBarRenderer>()?.SetStatusBarColor(Color.FromHex("#00383838"));
                Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
                // Any exception from the continue-watching flow is swallowed here. For example, a
                // saved season id that is missing from the fetched seasons would throw a
                // NullReferenceException, and the tap would simply do nothing.
                SelectCWCommand = new Command<ContinueWatchingDTO>(async (param) => { try { await ExecuteSelectCWCommandAsync(param); } catch (Exception) { } });
                // Unlike SelectCWCommand, this handler has no try/catch, so a failure while
                // opening ProgramDetails is not caught here.
                SelectCategoryCommand = new Command<PostersList>(async (param) => await ExecuteSelectCategoryCommandAsync(param));
                var networkAccess = Connectivity.NetworkAccess;
                // Clears the lists and views so that nothing from an earlier state shows before
                // getHomeData fills them again.
                SeriesList.posters = null;
                HomeSliders.ItemsSource = null;
                listCategories.ItemsSource = null;
                ResultFilm = null;
                PlayerStatus.isPlayerOpen = false;
                // With no internet at construction, the page is disabled and no data is requested.
                // Connectivity_ConnectivityChanged later toggles visibility but does not reload.
                if (networkAccess == NetworkAccess.Internet)
                {
                    try
                    {
                        ImgLogo.Source = "logo1.png";
                        this.IsEnabled = true;
                        // The static flag lets later Home instances skip the version prompt once
                        // it has been shown in this process.
                        if (!CheckUpdate.UpdateMessageDisplayed)
                        {
                            checkAndroidVersion();
                        }
                        // getHomeData is async void and is not awaited, so the constructor returns
                        // while the requests are still running. checkAndroidVersion, also async
                        // void and not awaited, runs at the same time.
                        getHomeData();

                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine("==============================================");
                        System.Console.WriteLine(e.Message);
                        System.Console.WriteLine("==============================================");
                    }
                }
                else
                {

                    this.IsEnabled = false;
                }


                // After login the views are cleared before reloading, so stale slides and rows are
                // not shown while the new request runs.
                MessagingCenter.Subscribe<LoggInPopup>(this, "LoggedIn", (sender) => { 
                    SeriesList.posters = null;
                    HomeSliders.ItemsSource = null;
                    listCategories.ItemsSource = null;
                    ResultFilm = null;
                    getHomeData();
                    }
                  
                );
                // On logout the home content is reloaded without clearing first.
                // getContinueWatchContent then hides the continue-watching row if no stored user
                // remains.
                MessagingCenter.Subscribe<More>(this, "LoggedOut", (sender) => { 
                    getHomeData();

                }
                 );

                // The players send "AddedNew" after saving a watch position; refreshing here keeps
                // the continue-watching row current.
                MessagingCenter.Subscribe<AndroidVideoPlayer>(this, "AddedNew", (sender) => { getContinueWatchContent(); });
                MessagingCenter.Subscribe<CustomVideoPlayer>(this, "AddedNew", (sender) => { getContinueWatchContent(); });

                MessagingCenter.Subscribe<CustomVideoPlayer>(this, "AddedNew", (sender) =>
                {
                    getContinueWatchContent();
                });
            }
            catch (Exception e)
            { 
            }
        }
        /// <summary>
        /// GetResponseAsync throws on a failed request or a non-success status.
        /// </summary>
        protected async Task<List<Season>> getSeasons(int PosterId)
        {
            // PosterId is appended to the path as-is. The JSON body is deserialized into a list of
            // seasons, each carrying its Episodes.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(@"https://www.streamhub.example/api/Poster/GetSeason/" + PosterId);
            request.Method = "GET";
            request.Accept = "application/json; charset=utf-8";
            string responseContent;
            using (var response = await request.GetResponseAsync())
            {
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    responseContent = await reader.ReadToEndAsync();
                }
            }
            return JsonConvert.DeserializeObject<List<Season>>(responseContent);
        }
        /// <summary>
        /// The poster is fetched by the id stored in the continue-watching entry. This uses the
        /// same request pattern as getSeasons.
        /// </summary>
        protected async Task<PostersList> getPoster(ContinueWatchingDTO param)
        {
            // Only param.poster is used to build the request; the season and episode ids in the
            // entry are ignored here.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(@"https://www.streamhub.example/api/Poster/GetPosterById/" + param.poster);
            request.Method = "GET";
            request.Accept = "application/json; charset=utf-8";
            string responseContent;
            using (var response = await request.GetResponseAsync())
            {
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    responseContent = await reader.ReadToEndAsync();
                }
            }
            return JsonConvert.DeserializeObject<PostersList>(responseContent);
        }
        private async Task ExecuteSelectCWCommandAsync(ContinueWatchingDTO param)
        {

            // The poster and the season list are fetched one after the other. A failure in either
            // throws, and the exception is caught by the wrapper in SelectCWCommand.
            PostersList poster = await getPoster(param);
            var seasons = await getSeasons(param.poster);

            // If no season matches, sel_season is null and the next line throws.
            Season sel_season = seasons.Find(s => s.Id == param.season);

            Episode episode = sel_season.Episodes.Find(e => e.Id == param.episode);
            // Neighbouring episodes are found by id plus or minus one within the same season. For
            // example, ids 41, 42 and 43 give previous 41 and next 43 for episode 42. Either one
            // is null at a season edge or when ids are not consecutive.
            Episode next_episode = sel_season.Episodes.Find(e => e.Id == param.episode+1);
            Episode prev_episode = sel_season.Episodes.Find(e => e.Id == param.episode-1);

            // Takes the first source whose Quality contains "HLS"; First() throws if the episode
            // has no such source.
            FullScreenStatus.cNameUrl = episode.Sources.Where(p => p.Quality.Contains("HLS")).First().Url;

            FullScreenStatus.ChannelName = param.posterName + " " + episode.Title;
            FullScreenStatus.fullScreenPressed = true;
            FullScreenStatus.isLive = false;

            TimeSpan startTime;
            int hours = 0, min = 0, secs = 0;
            try
            {
                // The saved position is read by fixed character positions. "01:23:45" gives 1 h 23
                // min 45 s. A five-character "12:34" takes the last five characters, giving 12 min
                // 34 s. "45" gives 45 s, and a single character gives 0.
                if (param.CurrentTime.Length >= 8)
                {
                    hours = Convert.ToInt32(param.CurrentTime.Substring(0, 2));
                    min = Convert.ToInt32(param.CurrentTime.Substring(3, 2));
                    secs = Convert.ToInt32(param.CurrentTime.Substring(6, 2));
                }
                else
                {
                    hours = 0;
                    if (param.CurrentTime.Length >= 5)
                    {
                        min = Convert.ToInt16(param.CurrentTime.Substring(param.CurrentTime.Length - 5, 2));
                        secs = Convert.ToInt16(param.CurrentTime.Substring(param.CurrentTime.Length - 2));
                    }
                    else
                    {
                        min = 0;
                        if (param.CurrentTime.Length >= 2)
                        {
                            secs = Convert.ToInt16(param.CurrentTime.Substring(param.CurrentTime.Length - 2));
                        }
                        else { secs = 0; }
                    }
                }
            }
            catch (Exception e)
            {
                // Non-numeric text or a null CurrentTime ends up here, so playback starts from
                // 0:00:00 instead of failing.
                hours = 0; min = 0; secs = 0;
            }
            startTime = new TimeSpan(hours, min, secs);

            // The player gets the episode, its neighbours and its season, so it can move between
            // episodes. The start time makes it resume at the saved position.
            await Navigation.PushModalAsync(new CustomVideoPlayer(FullScreenStatus.cNameUrl, FullScreenStatus.ChannelName, FullScreenStatus.fullScreenPressed, FullScreenStatus.isLive, FullScreenStatus.ChannelName, episode.Description, poster, next_episode, episode, prev_episode, sel_season, startTime, false));

        }
        /// <summary>
        /// Declared async void, so callers cannot await it. Errors inside the try are only logged,
        /// and the page keeps whatever the views held before.
        /// </summary>
        private async void getHomeData()
        {
            // Continue-watching loads on its own schedule, independently of the home-content
            // request below.
            getContinueWatchContent();
            
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(@"https://www.streamhub.example/api/Poster/GetHomeContent");
                    request.Method = "GET";
                    request.Accept = "application/json; charset=utf-8";
                    string responseContent;
                    using (var response = await request.GetResponseAsync())
                    {
                        using (var reader = new StreamReader(response.GetResponseStream()))
                        {
                            responseContent = await reader.ReadToEndAsync();
                        }
                    }
                    // Json.NET cannot put null into a non-nullable number, so null view counts are
                    // rewritten as 0 first. Only the exact spacing "\"views\": null" is matched.
                    responseContent = responseContent.Replace("\"views\": null", "\"views\": 0");
                    HomePageLists.HomepageContent = JsonConvert.DeserializeObject<HomeModel>(responseContent);
                    HomeSliders.ItemsSource = HomePageLists.HomepageContent.slides;
                    // Selects the first slide; an empty slides list throws here and falls into the
                    // catch.
                    HomeSliders.CurrentItem = HomePageLists.HomepageContent.slides[0];
                    // Genres with no posters are dropped, so empty rows are never shown.
                    List<Genre> genres = HomePageLists.HomepageContent.genres.Where(p => p.posters.Count > 0).ToList();
                    listCategories.ItemsSource = genres;
                    // The list height is sized to its rows. For example, 4 genres give 4 × 255 +
                    // 80 = 1100.
                    listCategories.HeightRequest = (genres.Count * 255) + 80;
                    SliderIndicator.IsVisible = false;
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("================= ERROR ================");
                }
            }
            else
            {
                await DisplayAlert(" الانترنت لا تعمل   ", "   الرجاء التأكد من الاتصال بالانترنت لديكم", "موافق");
                this.IsEnabled = false;
            }
        }
        /// <summary>
        /// Only switches between the content stack and the connection label; data is not fetched
        /// again when the connection returns.
        /// </summary>
        private async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.NetworkAccess == NetworkAccess.Internet)
            {
                LblConnection.IsVisible = false;
                StkContent.IsVisible = true;
            }
            else
            {
                await DisplayAlert(" الانترنت لا تعمل   ", "   الرجاء التأكد من الاتصال بالانترنت لديكم", "موافق");
                StkContent.IsVisible = false;
                LblConnection.IsVisible = true;

            }

        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The first stored user, if any, is treated as the logged-in account, and its fields
            // are copied into the static LoggedInDetails for other pages to read.
            var users = await UserService.GetUsers();
            if (users.Count > 0)
            {
                LoggedInDetails.status = true;
                LoggedInDetails.id = users[0].LoggedInId;
                LoggedInDetails.enabled = users[0].enabled;
                LoggedInDetails.name = users[0].name;
                LoggedInDetails.salt = users[0].salt;
                LoggedInDetails.subscribed = users[0].subscribed;
                LoggedInDetails.token = users[0].token;
                LoggedInDetails.type = users[0].type;
                LoggedInDetails.url = users[0].url;
                LoggedInDetails.username = users[0].username;
                LoggedInDetails.user = users[0];
            }
            else
            {
                LoggedInDetails.status = false;

            }
            base.OnAppearing();
        }
        /// <summary>
        /// Builds the continue-watching row. Entries come from ContinueWatchService only when a
        /// stored user exists and the device is online. Results are deduplicated by poster, season
        /// and episode, and each entry gets a display name and a rough watched percentage.
        /// </summary>
        protected async void getContinueWatchContent()
        {
            List<ContinueWatchingDTO> cw = new List<ContinueWatchingDTO>();
            var users = await UserService.GetUsers();
            if (users.Count > 0)
            {
                try
                {
                    var handler = new HttpClientHandler();
                    var httpClient = new HttpClient(handler);
                    var request = new HttpRequestMessage();
                    request.RequestUri = new Uri("https://www.streamhub.example/api/ContinueWatching/GetWatchList/" + users[0].LoggedInId.ToString());
                    request.Method = HttpMethod.Get;
                    request.Headers.Add("Accept", "*/*");
                    request.Headers.Add("User-Agent", "Thunder Client (https://www.thunderclient.com)");
                    var response = await httpClient.SendAsync(request);
                    var jsonString = await response.Content.ReadAsStringAsync();
                    JsonConvert.DeserializeObject<List<ContinueWatchingDTO>>(jsonString);
                }
                catch (Exception e) { }
            }

            // Without a stored user the row is hidden. When offline, or on any exception, its
            // visibility is left as it was.
            if (await UserService.GetCount() > 0)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    try
                    {
                        var cw_list = await ContinueWatchService.getCWContent();
                        foreach (ContinueWatchingDTO entry in cw_list)
                        {
                            // The first entry for each poster, season and episode combination is
                            // kept; later duplicates are skipped.
                            if(cw.Find(c => c.poster == entry.poster && c.season == entry.season && c.episode == entry.episode) == null)
                            {
                                    entry.singleName = entry.SeasonName + " . " + entry.episodeName;
                                    // The percentage comes from elapsed time alone. "00:25:00"
                                    // gives 70, and "00:07:00" gives 10. Exactly "00:10:00" is
                                    // neither greater nor less than 10 minutes, so it falls
                                    // through to 1. A CurrentTime that TimeSpan.Parse rejects
                                    // throws and skips the whole list.
                                    if (TimeSpan.Parse(entry.CurrentTime) > (new TimeSpan(0, 30, 0)))
                                            {
                                                entry.watchedPercentage = 95;
                                            }
                                            else if (TimeSpan.Parse(entry.CurrentTime) > (new TimeSpan(0, 20, 0)))
                                            {
                                                entry.watchedPercentage = 70;
                                            }
                                            else if (TimeSpan.Parse(entry.CurrentTime) > (new TimeSpan(0, 15, 0)))
                                            {
                                                entry.watchedPercentage = 50;
                                            }
                                            else if (TimeSpan.Parse(entry.CurrentTime) > (new TimeSpan(0, 10, 0)))
                                            {
                                                entry.watchedPercentage = 35;
                                            }
                                            else if (TimeSpan.Parse(entry.CurrentTime) < (new TimeSpan(0, 10, 0)))
                                            {
                                                entry.watchedPercentage = 10;
                                            }
                                            else if (TimeSpan.Parse(entry.CurrentTime) < (new TimeSpan(0, 5, 0)))
                                            {
                                                entry.watchedPercentage = 5;
                                            }
                                            else
                                            {
                                                entry.watchedPercentage = 1;
                                            }
                                            cw.Add(entry);

                            }
                        }
                        if (cw.Count > 0)
                        {

                            // The list is also stored in the static LoadedList.cwList, so other
                            // pages can read it.
                            LoadedList.cwList = cw;
                            ContinueWtchingStack.IsVisible = true;
                            ContinueWatch = cw;
                            // Only entries with a real image are bound; null, empty or the literal
                            // "string" are filtered out. ContinueWatch itself still holds all
                            // entries.
                            CWCollection.ItemsSource = ContinueWatch.Where(p => p.episodeImage != null && p.episodeImage != "" && p.episodeImage != "string");


                        }
                        else
                        {
                            ContinueWtchingStack.IsVisible = false;

                        }
                    }
                    catch (Exception e) { }
                }
            }
            else
            {
                ContinueWtchingStack.IsVisible = false;
            }
        }

        protected bool isItemExist(List<ContinueWatchingDTO> cwdto, int posterid, int seasonId, int episodeId)
        {



            return true;
        }

        /// <summary>
        /// Any difference between the server value and the local build number triggers the prompt,
        /// whether the local build is older or newer. Failures are swallowed silently.
        /// </summary>
        private async void checkAndroidVersion()
        {
            VersionTracking.Track();
            string currentVersion = VersionTracking.CurrentBuild;
            try
            {
                var handler = new HttpClientHandler();
                var httpClient = new HttpClient(handler);
                var request = new HttpRequestMessage();
                request.RequestUri = new Uri("https://www.streamhub.example/api/Users/VersionCheck/AndroidMobile");
                request.Method = HttpMethod.Post;
                request.Headers.Add("Accept", "*/*");
                request.Headers.Add("User-Agent", "Android");
                var response = await httpClient.SendAsync(request);
                var jsonString = await response.Content.ReadAsStringAsync();
                var serverVersion = JsonConvert.DeserializeObject<VersionFlag>(jsonString);
                if (serverVersion.value.ToString() != currentVersion)
                {
                    if (await DisplayAlert("GARVORA تابع  ", "يوحد تحديث جديد للتطبيق", "تحديث", "إلغاء"))
                    {
                        // Opens the store page for this app's own package name.
                        await Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=" + AppInfo.PackageName.ToString()));
                    }
                    // Set whether the user chose to update or cancel, so the prompt appears once
                    // per process.
                    CheckUpdate.UpdateMessageDisplayed = true;

                }
            }
            catch (Exception e)
            {

            }
        }

     

        /// <summary>
        /// Meant to be paired with closeLoading; PopPopupAsync removes the top popup.
        /// </summary>
        private async void showLoading()
        {
            await Navigation.PushPopupAsync(new Loading());
        }
        private async void closeLoading()
        {
            await Navigation.PopPopupAsync();
        }
        private async Task ExecuteSelectCategoryCommandAsync(PostersList param)
        {

            await Navigation.PushModalAsync(new ProgramDetails(param));

        }

        private async void BtnLive_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new LiveStreaming(), true);
        }

        private async void ViewNow_Tapped(object sender, EventArgs e)
        {

            // Uses whichever slide the carousel currently shows. If the slides never loaded, slide
            // is null and slide.poster throws.
            var slide = HomeSliders.CurrentItem as Slide;
            await Navigation.PushModalAsync(new ProgramDetails(slide.poster));
        }

        private async void BtnMyList_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new MyLists(), true);

        }

        private async void BtnSeries_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new SeriesHome(), true);
        }

        private async void BtnMovies_Clicked(object sender, EventArgs e)
        {

            await Navigation.PushModalAsync(new MoviesHome(), true);
        }
        /// <summary>
        /// Delegates to MyListService to check whether the given slide is in the user's list.
        /// </summary>
        protected async Task<bool> CheckAdded(LoggedInTable userdetails, PELRINIA.Models.Slide select)
        {
            return await MyListService.CheckAdded(userdetails, select);
        }

        private async void ContinueWatch_Clicked(object sender, EventArgs e)
        {
            // Opens the continue-watching popup with animation.
            await Navigation.PushPopupAsync((new ContinueWatchingPopup()), true);
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Opens PlayerView modally without animation.
            await Navigation.PushModalAsync(new PlayerView());
        }


       
    }
}
