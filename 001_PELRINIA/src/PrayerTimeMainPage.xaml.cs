/*
 * Shows six daily prayer times for a city the user types, and opens a Qibla direction page. The
 * constructor styles the bars and controls, wires the button and entry handlers, and loads a
 * default city. The search button passes the trimmed entry text to getPrayertimes. That method
 * picks one of two web sources by city name, reads the whole response body as JSON and writes each
 * time into its own label, showing an alert if anything in the request or parsing fails.
 */
using System;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrayerTimeMainPage : ContentPage
    {
        public PrayerTimeMainPage()
        {
            InitializeComponent();
            DependencyService.Get<IStatusBar>()?.SetStatusBarColor(Color.FromHex("#a42252"));
            (Application.Current.MainPage as NavigationPage).BarBackgroundColor = Color.FromHex("#a42252");
            (Application.Current.MainPage as NavigationPage).BarTextColor = Color.White;
            prayertimeFrame.BackgroundColor = Color.FromRgba(0, 0, 0, 0.1);
            BtnSearch.BackgroundColor = Color.FromRgba(0, 0, 0, 0.1);
            TxtLocation.BackgroundColor = Color.FromRgba(0, 0, 0, 0.1);
            BtnSearch.Clicked += BtnSearch_Clicked;
            // The default text stays visible until the entry gains focus, when TxtLocation_Focused
            // clears it so typing starts from an empty box.
            TxtLocation.Text = "doha";
            // Runs from the constructor, so the page fills with the default city's times as soon
            // as they arrive.
            getPrayertimes("doha");
            Title = "أوقات الصلاة";
            TxtLocation.Focused += TxtLocation_Focused;
            BtnQiblaDirection.Clicked += BtnQiblaDirection_Clicked;
        }

        private async void BtnQiblaDirection_Clicked(object sender, EventArgs e)
        {
            // The loading popup is pushed first and popped only after the Qibla page has been
            // pushed, so it stays up while that page is built.
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new QiblaDirectionMainPage());
            await Navigation.PopPopupAsync();
        }
        private void TxtLocation_Focused(object sender, FocusEventArgs e)
        {
            TxtLocation.Text = string.Empty;
        }
        private void BtnSearch_Clicked(object sender, EventArgs e)
        {
            // Null text writes a prompt into the entry itself; empty or whitespace text still
            // reaches getPrayertimes, which ignores an empty string after trimming.
            if (TxtLocation.Text != null)
            {
                getPrayertimes(TxtLocation.Text.Trim());
            }
            else
            {
                TxtLocation.Text = "Enter Location !!";
            }
            
        }


        public async void getPrayertimes(string Loc)
        {

            string json;
            // With an empty location no request is made and the labels keep their previous times.
            if (Loc != "")
            {
                // The comparison is on the lower-cased name, so "Doha", "DOHA" and "Qatar" all
                // take this source, while any other name goes to the city lookup below with the
                // country fixed to QA.
                if (Loc.ToLower() == "doha" || Loc.ToLower() == "qatar")
                {

                    var request = (HttpWebRequest)WebRequest.Create("http://prayers.example//JSON/Prayers.json");
                    request.Method = "GET";
                    request.AuthenticationLevel = System.Net.Security.AuthenticationLevel.None;
                    request.Accept = "application/json; charset=utf-8";


                    // The request does not hold up the UI thread; as in the other branch, a network
                    // or parse error ends in the alert below.
                    try
                    {
                        HttpWebResponse responseDoha = (HttpWebResponse)await request.GetResponseAsync();

                        using (var reader = new System.IO.StreamReader(responseDoha.GetResponseStream()))
                        {
                            json = reader.ReadToEnd();
                        }
                        // This source returns a bare JSON array read by position: items 0 to 5
                        // fill Fajr (Subah), Sunrise (Shrook), Dhuhr, Asr, Maghrib and Isha in
                        // that order. An empty array leaves the labels unchanged. ToUpper turns a
                        // value such as "4:05 am" into "4:05 AM".
                        JArray respData = JsonConvert.DeserializeObject<JArray>(json);
                        if (respData.Count > 0)
                        {
                            LblSubahTime.Text = ((string)respData[0]).ToUpper();
                            LblShrookTime.Text = ((string)respData[1]).ToUpper();
                            LblDhuhrTime.Text = ((string)respData[2]).ToUpper();
                            LblAsrTime.Text = ((string)respData[3]).ToUpper();
                            LblMaghribTime.Text = ((string)respData[4]).ToUpper();
                            LblIshaTime.Text = ((string)respData[5]).ToUpper();
                        }
                    }
                    catch (Exception )
                    {
                       await DisplayAlert("GARVORA NOW", "An Error Occured while loading Prayer Time.. Please try again later..", "OK");
                    }
                }
                else
                {
                    // The city name is upper-cased and appended to the query string as typed,
                    // without URL encoding.
                    var request = (HttpWebRequest)WebRequest.Create("https://aladhan.p.rapidapi.com/timingsByCity?method=8&city=" + Loc.ToUpper() + "&country=QA");
                    request.Method = "GET";
                    request.Headers.Add("x-rapidapi-host", "aladhan.p.rapidapi.com");
                    request.Headers.Add("x-rapidapi-key", "YOUR_RAPIDAPI_KEY");
                    request.AuthenticationLevel = System.Net.Security.AuthenticationLevel.None;
                    request.Accept = "application/json; charset=utf-8";
                    try
                    {
                        HttpWebResponse response = (HttpWebResponse)await request.GetResponseAsync();

                        using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                        {
                            json = reader.ReadToEnd();
                        }
                        // The reply is mapped onto the prayertimes class, whose data.timings
                        // object carries one named field per prayer. These times are copied as
                        // received, with no case change. A reply without data or timings throws
                        // here and ends in the alert below.
                        prayertimes reply = JsonConvert.DeserializeObject<prayertimes>(json);
                        LblSubahTime.Text = reply.data.timings.Fajr;
                        LblShrookTime.Text = reply.data.timings.Sunrise;
                        LblDhuhrTime.Text = reply.data.timings.Dhuhr;
                        LblAsrTime.Text = reply.data.timings.Asr;
                        LblMaghribTime.Text = reply.data.timings.Maghrib;
                        LblIshaTime.Text = reply.data.timings.Isha;
                    }
                    catch (Exception )
                    {
                       await DisplayAlert("GARVORA NOW", "An Error Occured while loading Prayer Time.. Please try again later..", "OK");
                    }
                  
                }
            }
        }
    }
}
