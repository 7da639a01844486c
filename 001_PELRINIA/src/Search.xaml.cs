/*
 * A search page that loads suggestion names from a web API while the page is being built and feeds
 * them to an autocomplete box. Whenever the box's selection or value changes, it sends the trimmed
 * text to PostersService.searchPoster and shows the returned posters in a collection view.
 * Choosing a poster runs ItemSelected, which opens ProgramDetails modally.
 */
using Newtonsoft.Json;
using PELRINIA.Models;
using PELRINIA.services;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Syncfusion.SfAutoComplete.XForms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Search : ContentPage
    {
        List<PosterList> result = new List<PosterList>();
        public Command ItemSelected { get; }
        public Search()
        {
            InitializeComponent();

            // The page is its own binding context, so XAML bindings resolve against its members,
            // such as ItemSelected.
            BindingContext = this;
            ItemSelected = new Command<PostersList>(async (PostersList param) => await ExecuteItemSelectedCommand(param));
            
            // The constructor blocks until the suggestion request has been answered and parsed.
            TxtFilter.AutoCompleteSource = getProgramNames();
            // Only Android gets this margin: 10 units on top and 5 on each side.
            if (Device.RuntimePlatform == "Android")
            {
                TxtFilter.Margin = new Thickness(5, 10, 5, 0);
            }

        }
        protected override void OnAppearing()
        {
            PlayerStatus.isPlayerOpen = false;
            base.OnAppearing();
        }
        List<string> getProgramNames()
        {
            var request = (HttpWebRequest)WebRequest.Create($"https://www.media-portal.example/api/Poster/GetPosterNames");

            request.Method = "GET";
            request.Accept = "application/json; charset=utf-8";
            string strResult;
            // GetResponse is a synchronous call, and disposing the reader also closes the response
            // stream.
            using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
            {
                strResult = reader.ReadToEnd();
            }
            // The body must be a JSON array of strings; for example, ["A","B"] yields two
            // suggestions.
            return JsonConvert.DeserializeObject<List<string>>(strResult);


        }
        private async Task ExecuteItemSelectedCommand(PostersList param)
        {
            await Navigation.PushModalAsync(new ProgramDetails(param));
        }
        protected async Task GetContent(string query)
        {
            try
            {
                var data = await PostersService.searchPoster(query);

                // If the call or this assignment throws, the exception is dropped and the list
                // keeps its previous items.
                PostersCollection.ItemsSource = data.posters;
            }
            catch (Exception)
            {
            }
        }
        private async void showLoading()
        {
            await Navigation.PushPopupAsync(new Loading(), true);
        }
        private async void closeLoading()
        {
            await Navigation.PopPopupAsync(true);
        }
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
        }

        private async void TxtFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // The text is trimmed before searching, so " news " is sent as "news".
            await GetContent(TxtFilter.Text.Trim());
        }

        private async void TxtFilter_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            await GetContent(TxtFilter.Text.Trim());

        }
    }
}
