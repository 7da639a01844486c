/*
 * Shows one poster's details page, with its description, cover, seasons and episodes, and lets the
 * user play an episode, resume a partly watched one, watch the trailer, rate it, or add it to or
 * remove it from their list. On appearing it fetches the seasons from a web API and selects the
 * last season after sorting by title. When the poster is not marked for all countries it looks up
 * the device's country, and it checks whether the poster is already on the logged-in user's list.
 * Every playback path writes the static FullScreenStatus fields and then pushes a
 * CustomVideoPlayer modal with the season, the neighbouring episodes and a start time. The seasons
 * list, the current season and the Added flag are shared by the lifecycle handlers and the tap
 * handlers, so episode playback and resume rely on data that OnAppearing loaded.
 */
using Newtonsoft.Json;
using PELRINIA.Models;
using PELRINIA.services;
using Rg.Plugins.Popup.Services;
using Syncfusion.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Extensions;
namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgramDetails : ContentPage
    {
        /// <summary>
        /// Filled by GetSeasons and read by LoadContinueWatch to find the season and episode to
        /// resume; null when the load ran offline or failed.
        /// </summary>
        List<Season> seasons;
        /// <summary>
        /// Whether the poster is on the user's list, as last reported by MyListService or changed
        /// by AddToList_Tapped; it decides which label and icon angle are shown.
        /// </summary>
        protected bool Added { get; set; }
        public PostersList SelectedPoster { get; set; }
        private int SelectedStarValue { get; set; }
        /// <summary>
        /// Country name from the IP lookup; an empty string means either that the poster lists an
        /// "All" entry or that the lookup failed.
        /// </summary>
        protected string CurrentCountry { get; set; }
        public Command SelectEpisodeCommand { get; }

        /// <summary>
        /// Season whose episodes are listed; it supplies next and previous episodes to the player
        /// and is replaced by the last season on load or by the user's selection.
        /// </summary>
        private Season CSelectedSeason = new Season();
        public ProgramDetails(PostersList poster)
        {
            try
            {
                
                // The binding context is set before InitializeComponent, so bindings in the XAML
                // resolve against this page's own properties, including the commands below.
                BindingContext = this;
                InitializeComponent();

                SelectedPoster = poster;
                // Episode taps in the list reach ExecuteSelectEpisodeCommandAsync through this
                // command.
                SelectEpisodeCommand = new Command<Episode>(async (Episode param) => await ExecuteSelectEpisodeCommandAsync(param));
                
                // Neither rotation is awaited, so both animations start at once on the same
                // button.
                BtnFullScreen.RotateTo(0, 250, Easing.SinIn);
                BtnFullScreen.RotateTo(90, 250, Easing.SinOut);
            }
            catch (Exception ex)
            {

            }
        }
        
        protected async void LoadSeasons()
        {
            seasons = await GetSeasons(SelectedPoster.id);
           
        }
        private async void showLoading()
        {
            await Navigation.PushPopupAsync(new Loading());
        }
        private async void closeLoading()
        {
            await Navigation.PopPopupAsync();
        }
        private async Task ExecuteSelectEpisodeCommandAsync(Episode param)
        {
            try
            {
                Console.WriteLine("===============================================================");
                Console.WriteLine("====================   CUSTOME PLAYER  ========================");
                Console.WriteLine("===============================================================");
                List<availCountry> availableCountries = SelectedPoster.country.ToList();
                if (availableCountries != null)
                {
                    // Playback is allowed in three cases: an entry matches the looked-up country,
                    // an entry contains "All", or CurrentCountry is empty or null; otherwise the
                    // not-available alert is shown.
                    if (availableCountries.FindAll(p => p.Country == CurrentCountry || p.Country.Contains("All")).Count > 0 || CurrentCountry == "" || CurrentCountry == null)
                    {
                        // Only a source whose quality contains "HLS" is used; if there is none,
                        // Find returns null, reading Url throws, and the catch below shows the
                        // exception message.
                        FullScreenStatus.cNameUrl = param.Sources.Find(p => p.Quality.Contains("HLS")).Url;

                        FullScreenStatus.ChannelName = SelectedPoster.title + " " + param.Title;
                        FullScreenStatus.fullScreenPressed = true;
                        FullScreenStatus.isLive = false;

                        // Neighbours are found by id arithmetic within the current season: for
                        // episode id 12 the next is id 13 and the previous id 11, and either is
                        // null when that id is absent.
                        Episode NextEp = CSelectedSeason.Episodes.Find(ep => ep.Id == (param.Id + 1));
                        Episode PreviousEp = CSelectedSeason.Episodes.Find(ep => ep.Id == (param.Id - 1));
                        TimeSpan startTime = new TimeSpan(0, 0, 0);
                        // The final argument is false here and true for trailers; a zero start
                        // time plays the episode from the beginning.
                        await Navigation.PushModalAsync(new CustomVideoPlayer(FullScreenStatus.cNameUrl, FullScreenStatus.ChannelName, FullScreenStatus.fullScreenPressed, FullScreenStatus.isLive, FullScreenStatus.ChannelName, param.Description, SelectedPoster, NextEp, param, PreviousEp, CSelectedSeason, startTime, false));

                    }
                    else
                    {
                        await DisplayAlert("Country", "The Selected Programs/series not avaialable in your Country", "OK");

                    }
                }
                else
                {
                    await DisplayAlert("Country", "The Selected Programs/series not avaialable in your Country", "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message.ToString(),"OK");
            }
        }

        public System.Windows.Input.ICommand SelectedStarCommand
        {
            get
            {
                // A new Command is built on each read of the property; the star value passed by
                // the view goes into the review popup only when a logged-in user is stored, and
                // otherwise the login popup opens.
                return new Command<int>(async (int selectedStarValue) =>
                {

                    if ((await UserService.GetUsers()).Count > 0)
                    {
                        await Navigation.PushPopupAsync(new AddReviewPopup(SelectedPoster, selectedStarValue));
                    }
                    else
                    {
                        await Navigation.PushPopupAsync(new LoggInPopup());
                    }
                });
            }
        }
        protected override async void OnAppearing()
        {
            try
            {
                // Neither showLoading nor closeLoading is awaited, so the popup push and pop run
                // alongside the work between them.
                showLoading();

                SelectedPoster = SelectedPoster;
                TxtDescription.Text = SelectedPoster.description;

                ImgPoster.Source = SelectedPoster.cover;
                seasons = await GetSeasons(SelectedPoster.id);
                // Seasons are ordered by their Title strings, so with titles "A", "B" and "C" the
                // last one, "C", becomes the selected season below.
                seasons.Sort(delegate (Season s1, Season s2) { return s1.Title.CompareTo(s2.Title); });

                if (seasons.Count > 0)
                {
                    listSeasons.ItemsSource = seasons;
                    // The episode list and the season selection are set only when the last season
                    // has episodes, but that season becomes CSelectedSeason either way.
                    if(seasons[seasons.Count - 1].Episodes != null)
                    {
                        listEpisodes.ItemsSource = seasons[seasons.Count - 1].Episodes;

                        listSeasons.SelectedItem = seasons[seasons.Count - 1];
                    }
                    


                    CSelectedSeason = seasons[seasons.Count - 1];
                }

                // When no country entry contains "All", the device country is looked up; otherwise
                // CurrentCountry is set to the empty string, which the availability check treats
                // as allowed.
                if (SelectedPoster.country.Where(p => p.Country.Contains("All")).Count() <= 0) //if not found All
                {
                    CurrentCountry = await getCountry();
                }
                else
                {
                    CurrentCountry = "";
                }

                getContinueWatchContent();
                // Each time Home sends "continueWatchUpdated", the continue-watching frame is
                // refreshed for this poster.
                MessagingCenter.Subscribe<Home>(this, "continueWatchUpdated", new Action<Home>((sender) =>
                {
                    getContinueWatchContent();
                }));

                listSeasons.SelectionChanged += ListSeasons_SelectionChanged;



                PlayerStatus.isPlayerOpen = false;
                closeLoading();
            }
            catch (Exception ex)
            {
                closeLoading();
            }
            // The list state check below runs whether or not the block above failed; the icon
            // stays hidden until the check finishes.
            AddToListLabel.Text = "";
            AddToListIcon.IsVisible = false;
            List<LoggedInTable> users = await UserService.GetUsers();
            if (users.Count > 0)
            {
                Slide slide = new Slide();
                slide.id = SelectedPoster.id;
                slide.type = SelectedPoster.type;
                try
                {
                    // The first stored user is the one checked; if the service throws, Added keeps
                    // its previous value.
                    Added = await MyListService.CheckAdded(users.FirstOrDefault(), slide);
                }
                catch (Exception)
                {
                }
            }
            AddToListIcon.IsVisible = true;

            if (Added)
            {
                // A zero-duration translate moves the label 200 units left at once, and the 250 ms
                // translate later slides it back in with the new text ("Remove from my list"),
                // while the icon turns to 45 degrees.
                await AddToListLabel.TranslateTo(-200, 0, 0, Easing.Linear);
                await AddToListIcon.RotateTo(45, 250, Easing.Linear);
                AddToListLabel.Text = "حذف من قائمتي";
                await AddToListLabel.TranslateTo(0, 0, 250, Easing.Linear);
            }
            else
            {
                // Same slide-in as above, but the icon returns to 0 degrees and the text reads
                // "Add to my list".
                await AddToListLabel.TranslateTo(-200, 0, 0, Easing.Linear);
                await AddToListIcon.RotateTo(0, 250, Easing.Linear);
                AddToListLabel.Text = "أضف لقائمتي";
                await AddToListLabel.TranslateTo(0, 0, 250, Easing.Linear);
            }
            base.OnAppearing();
        }
        protected void getContinueWatchContent()
        {
            // The frame is shown when LoadedList.cwList has an entry for this poster's id, and it
            // shows the first such entry's episode name.
            if (LoadedList.cwList.Where(p => p.poster == SelectedPoster.id).Count() > 0)
            {

                ContinueWatFrame.IsVisible = true;
                EpisodeName.Text = LoadedList.cwList.Where(p => p.poster == SelectedPoster.id).First().singleName;
            }
            else
            {
                ContinueWatFrame.IsVisible = false;
            }
        }
        /// <summary>
        /// Resolves the device's public IP, asks an IP geolocation service for it as JSON, and
        /// returns the country only when the reply's status is "success"; an empty IP, any other
        /// status or any exception gives an empty string.
        /// </summary>
        public async Task<string> getCountry()
        {
            try
            {
                var ip = (await getExternalIp()).ToString();
                if (ip != "" && ip != null)
                {
                    var request = (HttpWebRequest)WebRequest.Create("http://ip-api.com/json/" + ip);
                    request.Method = "GET";
                    request.Accept = "application/json; charset=utf-8";
                    string json = "";
                    using (var reader = new System.IO.StreamReader((await request.GetResponseAsync()).GetResponseStream()))
                    {
                        // The verbatim patterns match literal backslash sequences in the text;
                        // real line breaks are removed only at the ends by Trim.
                        json = (await reader.ReadToEndAsync()).Replace(@"\r\n", "").Replace(@"\n", "").Trim();
                    }
                    ipFilter filter = JsonConvert.DeserializeObject<ipFilter>(json);
                    if (filter.status == "success")
                    {
                        return filter.country;
                    }
                    else
                    {
                        return "";
                    }
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the plain-text body from the IP echo service, trimmed, or an empty string on any
        /// failure.
        /// </summary>
        public async Task<string> getExternalIp()
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create("https://icanhazip.com/");
                request.Method = "GET";
                request.Accept = "application/json; charset=utf-8";
                string ipStr = "";
                using (var reader = new System.IO.StreamReader((await request.GetResponseAsync()).GetResponseStream()))
                {
                    ipStr = (await reader.ReadToEndAsync()).Replace(@"\r\n", "").Replace(@"\n", "").Trim();
                }
                return ipStr;
            }
            catch (Exception)
            {
                return "";
            }
        }
        private void ListSeasons_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first item of the current selection is used.
            var selectedSeason = e.CurrentSelection[0] as Season;
            CSelectedSeason = selectedSeason;
            
            // The source is cleared before being set again, so the list is redrawn even when the
            // new episodes collection is the one already shown.
            listEpisodes.ItemsSource = null;
            listEpisodes.ItemsSource = selectedSeason.Episodes;
        }
        private void ContinueWatch_Tapped(object sender, EventArgs e)
        {
            // The first continue-watching entry for this poster is resumed; when there is none the
            // tap does nothing.
            ContinueWatchingDTO entry = LoadedList.cwList.Where(p => p.poster == SelectedPoster.id).FirstOrDefault();
            if (entry != null)
            {
                LoadContinueWatch(entry);
            }
        }
        /// <summary>
        /// Finds the saved season and episode by id in the loaded seasons, takes the first HLS
        /// source, and opens the player at the saved position; any failure, such as an unloaded
        /// season list, a missing id or no HLS source, is caught and ignored.
        /// </summary>
        protected async void LoadContinueWatch(Models.ContinueWatchingDTO param)
        {
            try
            {
                Season season = seasons.Find(s => s.Id == param.season);
                Episode episode = season.Episodes.Find(e => e.Id == param.episode);
                Episode NextEp = season.Episodes.Find(e => e.Id == param.episode + 1);
                Episode PreviousEp = season.Episodes.Find(e => e.Id == param.episode - 1);
            
                FullScreenStatus.cNameUrl = episode.Sources.Where(p => p.Quality.Contains("HLS")).First().Url;
            
                FullScreenStatus.ChannelName = param.posterName + " " + episode.Title;
                FullScreenStatus.fullScreenPressed = true;
                FullScreenStatus.isLive = false;
                // CurrentTime is parsed as a TimeSpan, so "00:12:30" resumes at 12 minutes 30
                // seconds; a string that does not parse throws into the silent catch.
                TimeSpan startTime = TimeSpan.Parse(param.CurrentTime);
                // Without internet access the player is not opened and nothing is shown to the
                // user.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await Navigation.PushModalAsync(new CustomVideoPlayer(FullScreenStatus.cNameUrl, FullScreenStatus.ChannelName, FullScreenStatus.fullScreenPressed, FullScreenStatus.isLive, FullScreenStatus.ChannelName, episode.Description, SelectedPoster, NextEp, episode, PreviousEp, season, startTime, false));

                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Fetches and deserializes the poster's seasons; it returns null when there is no internet
        /// access or when any step, including deserialization, throws.
        /// </summary>
        protected async Task<List<Season>> GetSeasons(int PosterId)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    var httpClient = new HttpClient(new HttpClientHandler());

                    var request = new HttpRequestMessage();

                    request.RequestUri = new Uri("https://www.media-portal.example/api/Poster/GetSeason/" + PosterId);

                    request.Method = HttpMethod.Get;

                    request.Headers.Add("Accept", "*/*");
                    // These request headers are sent with every seasons request.
                    request.Headers.Add("User-Agent", "Phone");

                    var response = await httpClient.SendAsync(request);

                    var content = await response.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<List<Season>>(content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Both leaving by the back button and any other disappearance set the shared flag that
        /// marks a return from full screen.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            IsReturnFromFullScreen.ReturnedFromFullScreen = true;
            return base.OnBackButtonPressed();

        }
        protected override void OnDisappearing()
        {
            IsReturnFromFullScreen.ReturnedFromFullScreen = true;
            base.OnDisappearing();
        }
        private void BtnFullScreenGest_Tapped(object sender, EventArgs e)
        {
            // Closes the topmost modal page; the task is not awaited.
            Navigation.PopModalAsync();
        }
        private async void ViewTrailer_Tapped(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS, a version string starting with "16.4" (for example "16.4.1") selects a
                // trailer whose quality contains "1080"; every other case selects an HLS trailer.
                if (iosVersion.version.Substring(0, 4) == "16.4")
                {
                    Trailer trailer = SelectedPoster.trailer.Where(p => p.quality.Contains("1080")).FirstOrDefault();
                    // When no trailer of the wanted quality exists, a null URL is passed to the
                    // player.
                    FullScreenStatus.cNameUrl = trailer != null ? trailer.url : null;
                } else {
                    Trailer trailer = SelectedPoster.trailer.Where(p => p.quality.Contains("HLS")).FirstOrDefault();
                    FullScreenStatus.cNameUrl = trailer != null ? trailer.url : null;
                }
            }
            else
            {
                Trailer trailer = SelectedPoster.trailer.Where(p => p.quality.Contains("HLS")).FirstOrDefault();
                FullScreenStatus.cNameUrl = trailer != null ? trailer.url : null;

            }

            FullScreenStatus.ChannelName = SelectedPoster.title;
            FullScreenStatus.fullScreenPressed = true;
            FullScreenStatus.isLive = false;
            try
            {
                // The trailer player gets no next, current or previous episode and the true flag
                // in the last argument; failures are only written to the console.
                await Navigation.PushModalAsync(new CustomVideoPlayer(FullScreenStatus.cNameUrl, SelectedPoster.title, false, false, SelectedPoster.title, SelectedPoster.description, SelectedPoster, null, null, null, CSelectedSeason, new TimeSpan(0, 0, 0), true));
            }
            catch (Exception ex)
            {
                Console.WriteLine("====================  PLAYING TRAILER  ========================");
                Console.WriteLine("===================" + FullScreenStatus.cNameUrl + "=========================");
                Console.WriteLine("===================" + ex.Message.ToString() + "=========================");
                Console.WriteLine("===============================================================");
            }
        }


        /// <summary>
        /// The same service call both adds and removes; the reply "400" is treated as a completed
        /// removal and "200" as a completed addition, and any other reply leaves the label, icon
        /// and Added unchanged.
        /// </summary>
        private async void AddToList_Tapped(object sender, EventArgs e)
        {
            try
            {
                List<LoggedInTable> users = await UserService.GetUsers();
                if (users.Count > 0)
                {
                    if (Added)
                    {
                        // Removal asks for confirmation first ("My list": "Do you want to remove
                        // this item from my list?", OK or Cancel), and only OK sends the request.
                        bool result = await DisplayAlert("قائمتي", "هل تريد إزالة هذا العنصر من قائمتي؟", "موافق", "إلغاء");
                        if (result == true)
                        {
                            Slide slide = new Slide();
                            slide.id = SelectedPoster.id;
                            slide.type = SelectedPoster.type;
                            var addedResult = await MyListService.AddOrRemoveFromList(users.FirstOrDefault(), slide);
                            if (addedResult == "400")
                            {
                                await AddToListLabel.TranslateTo(-200, 0, 0, Easing.Linear);
                                await AddToListIcon.RotateTo(0, 250, Easing.Linear);
                                AddToListLabel.Text = "أضف لقائمتي";
                                await AddToListLabel.TranslateTo(0, 0, 250, Easing.Linear);
                                Added = false;

                                // Subscribers are told the poster left the list, so other pages
                                // can update.
                                MessagingCenter.Send(this, "RemovedFromList");
                            }

                        }
                    }
                    else
                    {
                        Slide slide = new Slide();
                        slide.id = SelectedPoster.id;
                        slide.type = SelectedPoster.type;
                        var addedResult = await MyListService.AddOrRemoveFromList(users.FirstOrDefault(), slide);
                        if (addedResult == "200")
                        {
                            await AddToListLabel.TranslateTo(-200, 0, 0, Easing.Linear);
                            await AddToListIcon.RotateTo(45, 250, Easing.Linear);
                            AddToListLabel.Text = "حذف من قائمتي";
                            await AddToListLabel.TranslateTo(0, 0, 250, Easing.Linear);
                            Added = true;

                            // Subscribers are told the poster joined the list.
                            MessagingCenter.Send(this, "AddedToList");
                        }
                    }
                }
                else
                {
                    // Without a stored user the login popup opens instead, and exceptions anywhere
                    // in the handler are ignored.
                    await Navigation.PushPopupAsync(new LoggInPopup());
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
