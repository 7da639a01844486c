/*
 * Shows the locally stored continue-watching entries in a popup, highest id first, and starts
 * playback of a tapped entry. A tap first downloads every genre's posters to find the entry's
 * poster, then downloads that poster's seasons to find the saved episode and the episodes with ids
 * one below and one above it. A stream URL is picked from the episode's sources and written with
 * the title into the static FullScreenStatus fields. The video player is then pushed as a modal
 * and the popup is closed.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using PELRINIA.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContinueWatchingPopup : PopupPage
    {
        /// <summary>
        /// Obtained from the platform's ISQLite service and read by getContent.
        /// </summary>
        SQLiteConnection conn;
        List<ContinueWatching> Episodes;
        List<Genre> Genres = new List<Genre>();
        public Command SelectCategoryCommand { get; }

        public ContinueWatchingPopup()
        {
            InitializeComponent();
            BindingContext = this;
            SelectCategoryCommand = new Command<ContinueWatching>(async(ContinueWatching param) => await ExecuteSelectCategoryCommandAsync(param));
            conn = DependencyService.Get<DB.ISQLite>().getConnection();
            // Runs after conn is assigned, because getContent queries through it.
            getContent();
        }

        async Task ExecuteSelectCategoryCommandAsync(ContinueWatching param)
        {
            try
            {
                PostersList poster = await getPoster(param);
                // Episodes are matched by Id, so for episode 5 the neighbours are 4 and 6; Find
                // gives null where no such id exists.
                Season selectedSeason = (await getSeasons(param.poster)).Find(s => s.Id == param.season);
                Episode selectedEpisode = selectedSeason.Episodes.Find(e => e.Id == param.episode);
                Episode previousEpisode = selectedSeason.Episodes.Find(e => e.Id == param.episode-1);
                Episode nextEpisode = selectedSeason.Episodes.Find(e => e.Id == param.episode + 1);

                // When version is null the comparison is false and the HLS branch runs.
                if(iosVersion.version?.Substring(0, 4) == "16.4")
            {
                // First takes the earliest source whose Quality text contains the label.
                FullScreenStatus.cNameUrl = selectedEpisode.Sources.Where(p => p.Quality.Contains("1080")).First().Url;
                }
                else
            {
                FullScreenStatus.cNameUrl = selectedEpisode.Sources.Where(p => p.Quality.Contains("HLS")).First().Url;
                }
              

                // These static fields are set before the player is built and are also passed to
                // its constructor.
                FullScreenStatus.ChannelName = poster.title.ToString();
                FullScreenStatus.fullScreenPressed = true;
                FullScreenStatus.isLive = false;
                await Navigation.PushModalAsync(new CustomVideoPlayer(FullScreenStatus.cNameUrl, FullScreenStatus.ChannelName, FullScreenStatus.fullScreenPressed, FullScreenStatus.isLive, FullScreenStatus.ChannelName, poster.description, poster, nextEpisode,selectedEpisode,previousEpisode,selectedSeason, param.CurrentTime, false));
                // The popup closes only after the player has been pushed.
                await Navigation.PopPopupAsync();
            }
            catch (Exception)
            {
            }
        }

        protected async Task<List<Season>> getSeasons(int PosterId)
        {
            // The file name embeds the poster id, so poster 12 reads serie_12.json.
            var request = (HttpWebRequest)WebRequest.Create("https://content.example/json/serie_" + PosterId + ".json");
            request.Method = "GET";
            request.Accept = "application/json; charset=utf-8";

            string responseString;
            using (var reader = new System.IO.StreamReader((await request.GetResponseAsync()).GetResponseStream()))
            {
                responseString = await reader.ReadToEndAsync();
            }

            return JsonConvert.DeserializeObject<List<Season>>(responseString);
        }

        protected async Task<PostersList> getPoster(ContinueWatching param)
        {
            var request = (HttpWebRequest)WebRequest.Create("https://api.example/api/Poster/GetPosters/");
            request.Method = "GET";
            request.Accept = "application/json; charset=utf-8";

            string responseString;
            using (var reader = new System.IO.StreamReader((await request.GetResponseAsync()).GetResponseStream()))
            {
                responseString = await reader.ReadToEndAsync();
            }

            // Replaces the Genres field on every call.
            Genres = JsonConvert.DeserializeObject<List<Genre>>(responseString);

            foreach (Genre genre in Genres ) {

                foreach (PostersList poster in genre.posters)
{
                    // Returns the first match in genre order; null is returned when no poster has
                    // the id.
                    if (poster.id == param.poster)
                    {  
                        return poster;
                    }
                }
            }
            return null;
        }
        protected override void OnAppearing()
        {
            // Turns the close button to 45 degrees over 1200 ms each time the popup appears.
            btnclose.RotateTo(45, 1200, Easing.SinIn);
            base.OnAppearing();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }
        protected void getContent()
        {
            try
            {

                // Creates the table if it is absent, so the first query on a new database does not
                // fail.
                conn.CreateTable<ContinueWatching>();

                string query = "Select * from ContinueWatching order by id desc";

                Episodes = conn.Query<ContinueWatching>(query);
                listEpisodes.ItemsSource = Episodes;
            }
            catch (Exception)
            {
            }
        }

    }
}
