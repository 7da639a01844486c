/*
 * Builds the home screen, where each of fourteen buttons opens its own page behind a Loading
 * popup. The constructor wires the button handlers, starts a build-number check against a remote
 * XML file without waiting for it, and subscribes to connectivity changes. If there is no Internet
 * access at start-up, an alert is shown and every button is disabled. The buttons are re-enabled
 * only when a connectivity change reports Internet access. Three handlers set the shared
 * FullScreenStatus.ChannelName before navigating, so the page they push can read which channel it
 * serves.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Net;
using System.Net.Http;
using System.Xml;
using System.Collections.Generic;
using System.Threading.Tasks;
using PELRINIA.services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Extensions;

namespace PELRINIA
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        INotificationManager notificationManager;
        int notificationNumber = 0;
        public MainPage()
        {
            InitializeComponent();
            BtnSolmetor.Clicked += BtnSolmetor_Clicked;
            BtnQatarRadio.Clicked += BtnQatarRadio_Clicked;
            BtnSolberen.Clicked += BtnSolberen_Clicked;
            BtnQuranradio.Clicked += BtnQuranradio_Clicked;
            BtnQuranRadio2.Clicked += BtnQuranRadio2_Clicked;
            BtnSyvotorRadio.Clicked += BtnSyvotorRadio_Clicked;
            BtnOryxRadio.Clicked += BtnOryxRadio_Clicked;
            BtnUrduRadio.Clicked += BtnUrduRadio_Clicked;
            BtnSoutAlKhaleej.Clicked += BtnSoutAlKhaleej_Clicked;
            Btn88FmSoutAlKhaleej.Clicked += Btn88FmSoutAlKhaleej_Clicked;
            BtnTvNews.Clicked += BtnTvNews_Clicked;
            BtnPrayerTime.Clicked += BtnPrayerTime_Clicked;
            BtnWeather.Clicked += BtnWeather_Clicked;
            BtnSolmetor2.Clicked += BtnSolmetor2_Clicked;
            // checkversion is async void, so the constructor does not wait for it; the update
            // prompt can appear after the page is already on screen.
            checkversion();
            var current = Connectivity.NetworkAccess;
            // The handler is subscribed before the start-up check, so a connection that comes back
            // while the alert is open still re-enables the buttons.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            if (current != NetworkAccess.Internet)
            {
               

                NotConnected();

            }


        }
        private async void BtnQuranRadio2_Clicked(object sender, EventArgs e)
        {


            // Same sequence as the other button handlers: the popup covers the time spent building
            // and pushing the page, and is removed once PushAsync has completed.
            await Navigation.PushPopupAsync(new Loading());



            await Navigation.PushAsync(new QurMainPage2());
            await Navigation.PopPopupAsync();



        }

        /// <summary>
        /// Only a change to Internet access is acted on here. A change to any other state leaves
        /// the buttons as they are, so disabling happens only through NotConnected at start-up.
        /// </summary>
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            var current = e.NetworkAccess;
            if (current == NetworkAccess.Internet)
            {
                BtnSolmetor.IsEnabled = true;
                BtnQatarRadio.IsEnabled = true;
                BtnSolberen.IsEnabled = true;
                BtnQuranradio.IsEnabled = true;
                BtnQuranRadio2.IsEnabled = true;
                BtnSyvotorRadio.IsEnabled = true;
                BtnOryxRadio.IsEnabled = true;
                BtnUrduRadio.IsEnabled = true;
                BtnSoutAlKhaleej.IsEnabled = true;
                Btn88FmSoutAlKhaleej.IsEnabled = true;
                BtnTvNews.IsEnabled = true;
                BtnPrayerTime.IsEnabled = true;
                BtnWeather.IsEnabled = true;
                BtnSolmetor2.IsEnabled = true;
            }
        }

        private async void NotConnected()
        {
            // The buttons are disabled only after the user dismisses the alert, because the await
            // returns at that point.
            await DisplayAlert("Connection failed..", "Please Connect to internet and try again", "OK");
            BtnSolmetor.IsEnabled = false;
            BtnQatarRadio.IsEnabled = false;
            BtnSolberen.IsEnabled = false;
            BtnQuranradio.IsEnabled = false;
            BtnQuranRadio2.IsEnabled = false;
            BtnSyvotorRadio.IsEnabled = false;
            BtnOryxRadio.IsEnabled = false;
            BtnUrduRadio.IsEnabled = false;
            BtnSoutAlKhaleej.IsEnabled = false;
            Btn88FmSoutAlKhaleej.IsEnabled = false;
            BtnTvNews.IsEnabled = false;
            BtnPrayerTime.IsEnabled = false;
            BtnWeather.IsEnabled = false;
            BtnSolmetor2.IsEnabled = false;
        }

        private async void checkversion()
        {
            // Track must run before CurrentBuild is read, so that the version history is recorded
            // for this launch.
            VersionTracking.Track();

            // The build string is converted to an integer so it can be compared with the number
            // read from the XML file.
            var currentVersion = Convert.ToInt32(VersionTracking.CurrentBuild);
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // DTD processing is prohibited and no resolver is set, so the document cannot pull
                // in external entities.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (var reader = await Task.Run(() => XmlReader.Create(
             "http://qmcadmin.example/xmlfiles/androidlatestversion.xml", readerSettings)))
                {
                    // The file is fetched off the UI thread, so a slow server does not hold up the
                    // station list.
                    await Task.Run(() => xmldoc.Load(reader));
                }
                List<AndroidVersion> versions = new List<AndroidVersion>();

                // The XPath selects only the root ArrayOfT element. Each match contributes the
                // text of its first child T, so the list holds at most one entry.
                XmlNodeList nodes = xmldoc.SelectNodes("/ArrayOfT");
                foreach (XmlNode node in nodes)
                {

                    AndroidVersion entry = new AndroidVersion();
                    entry.version = node.SelectSingleNode("T").InnerText;
                    versions.Add(entry);

                }
                // Trim removes whitespace around the number in the element text. If the list is
                // empty, versions[0] throws, and the catch below ends the check.
                var latestversion = Convert.ToInt32(versions[0].version.ToString().Trim());
                // Any difference prompts, not only a higher number. For example, a current build
                // of 41 with 42 in the file prompts, and so would 40 in the file.
                if (latestversion != currentVersion)
                {
                    var answer = await DisplayAlert("GARVORA NOW Update", "New Update available..", "UPDATE", "CANCEL");
                    if (answer == true)
                    {
                        string url = "https://play.google.com/store/apps/details?id=com.qmcnow";

                        Device.OpenUri(new Uri(url));
                    }
                }
            }
            catch (Exception e)
            {

            }


        }
        private async void BtnSolmetor2_Clicked(object sender, EventArgs e)
        {
            // FullScreenStatus.ChannelName is set before navigation so the pushed page reads the
            // channel it belongs to; SOLMETOR and SOLMETOR2 share the same name.
            FullScreenStatus.ChannelName = "SOLMETOR";
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new Solmetor2MainPage());
            await Navigation.PopPopupAsync();
            
        }

        /// <summary>
        /// Pushes the weather page behind the Loading popup; no ChannelName is set.
        /// </summary>
        private async void BtnWeather_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());


            await Navigation.PushAsync(new WeatherMainPage());
            await Navigation.PopPopupAsync();
        }

        private async void BtnPrayerTime_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());



            await Navigation.PushAsync(new PrayerTimeMainPage());
            await Navigation.PopPopupAsync();
           
        }

        private async void BtnTvNews_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());



            await Navigation.PushAsync(new VideoNewMainPage());
            await Navigation.PopPopupAsync();
           
        }

        /// <summary>
        /// The button's name and the page it opens differ, so go by the page class when tracing
        /// this flow.
        /// </summary>
        private async void Btn88FmSoutAlKhaleej_Clicked(object sender, EventArgs e)
        {

            await Navigation.PushPopupAsync(new Loading());


            await Navigation.PushAsync(new CalvodorFmMainPage());
            await Navigation.PopPopupAsync();
            
        }

        /// <summary>
        /// Also opens a page whose class name differs from the button's name.
        /// </summary>
        private async void BtnSoutAlKhaleej_Clicked(object sender, EventArgs e)
        {

            await Navigation.PushPopupAsync(new Loading());



            await Navigation.PushAsync(new SawtMainPage());
            await Navigation.PopPopupAsync();
          

        }

        private async void BtnUrduRadio_Clicked(object sender, EventArgs e)
        {

            await Navigation.PushPopupAsync(new Loading());

            await Navigation.PushAsync(new UrduMainPage());
            await Navigation.PopPopupAsync();

           

        }

        private async void BtnSolberen_Clicked(object sender, EventArgs e)
        {
            // Set before the page is built, in the same way as the SOLMETOR buttons.
            FullScreenStatus.ChannelName = "SOLBEREN";
            await Navigation.PushPopupAsync(new Loading());

            await Navigation.PushAsync(new SolberenMainPage());
            await Navigation.PopPopupAsync();

           
            
        }

        /// <summary>
        /// Runs each time the page becomes visible, so returning from a station page restores this
        /// status bar colour.
        /// </summary>
        protected override void OnAppearing()
        {

            // DependencyService.Get returns null when no platform implementation is registered, so
            // the colour is set only on platforms that provide IStatusBar.
            var _iStatusBar = DependencyService.Get<IStatusBar>();
            if (_iStatusBar != null)
            {
                _iStatusBar.SetStatusBarColor(Color.FromHex("#8e2645"));
            }

            base.OnAppearing();
        }
        /// <summary>
        /// Sets the same ChannelName as BtnSolmetor2 but pushes SolmetorMainPage instead of
        /// Solmetor2MainPage.
        /// </summary>
        private async void BtnSolmetor_Clicked(object sender, EventArgs e)
        {
            FullScreenStatus.ChannelName = "SOLMETOR";
            await Navigation.PushPopupAsync(new Loading());

            await Navigation.PushAsync(new SolmetorMainPage());
            await Navigation.PopPopupAsync();


        }

        /// <summary>
        /// Opens QrMainPage with no ChannelName set, unlike the SOLMETOR and SOLBEREN handlers.
        /// </summary>
        private async void BtnQatarRadio_Clicked(object sender, EventArgs e)
        {

            await Navigation.PushPopupAsync(new Loading());



            await Navigation.PushAsync(new QrMainPage());
            await Navigation.PopPopupAsync();
        }

        /// <summary>
        /// Opens QurMainPage; BtnQuranRadio2 opens the separate QurMainPage2.
        /// </summary>
        private async void BtnQuranradio_Clicked(object sender, EventArgs e)
        {

            await Navigation.PushPopupAsync(new Loading());



            await Navigation.PushAsync(new QurMainPage());
            await Navigation.PopPopupAsync();

        }

        private async void BtnSyvotorRadio_Clicked(object sender, EventArgs e)
        {

            await Navigation.PushPopupAsync(new Loading());


            await Navigation.PushAsync(new SyvotorMainPage());
            await Navigation.PopPopupAsync();
        }

        /// <summary>
        /// Last handler; it follows the same popup, push and pop order as the others.
        /// </summary>
        private async void BtnOryxRadio_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());


            await Navigation.PushAsync(new OryxMainPage());
            await Navigation.PopPopupAsync();
        }

        }
}
