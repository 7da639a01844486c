/*
 * Plays a live audio stream, lists today's broadcast schedule and offers contact, about, social
 * media and SMS actions from a bottom-bar page. The constructor styles the status bar and list,
 * wires the button handlers and starts the schedule load without waiting for it. Each time the
 * page appears, a stream URL is read from an XML feed and handed to the shared CrossMediaManager
 * player. The play/pause button then toggles that same player. The schedule is pulled as JSON on a
 * background thread, filtered to the current weekday and sorted by start time.
 */
using BottomBar.XamarinForms;
using MediaManager;
using MediaManager.Library;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Xml;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UrduMainPage : BottomBarPage
    {
        ListViewAlternatingRowProcessor _listViewProcessor;
        Color even, odd, tapped;
        double width = 0;
        double height = 0;
        public UrduMainPage()
        {
            // Even rows get a 10% black tint and odd rows stay transparent. The tapped colour is
            // the same orange as the status bar (232, 99, 30 is #e8631e).
            even = Color.FromRgba(0, 0, 0, 0.1);
            odd = Color.Transparent;
            tapped = Color.FromHex("#e8631e");
            InitializeComponent();
            // When no IStatusBar implementation is registered, Get returns null and the
            // null-conditional call below is skipped.
            var _IStatusBar = DependencyService.Get<IStatusBar>();
            _IStatusBar?.SetStatusBarColor(System.Drawing.Color.FromArgb(232, 99, 30));
            _listViewProcessor = new ListViewAlternatingRowProcessor(even, odd, tapped);

            BtnFacebook.Clicked += BtnFacebook_Clicked;
            BtnInstagram.Clicked += BtnInstagram_Clicked;
            BtnAboutUs.Clicked += BtnAboutUs_Clicked;
            BtnContactUs.Clicked += BtnContactUs_Clicked;
            BtnPlayPause.Clicked += BtnPlayPause_Clicked;
            BtnSendSMS.Clicked += BtnSendSMS_Clicked;

            LVSolmetorSchedule.ItemTapped += LVSolmetorSchedule_ItemTapped;
            // loadSchedule is async void and is not awaited, so the constructor returns before the
            // list is filled.
            loadSchedule();

        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Comparing against the cached size means a repeated allocation of the same size does
            // nothing; width greater than height marks landscape.
            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;

                if (width > height)
                {

                }
            }
        }
        /// <summary>
        /// ComposeAsync opens the device's message composer with the text box contents and a fixed
        /// recipient; the user still sends it.
        /// </summary>
        async void BtnSendSMS_Clicked(object sender, EventArgs e)
        {
            try
            {
                var Message = new SmsMessage(TxtSMS.Text, new[] { "00000" });
                await Sms.ComposeAsync(Message);
            }
            catch (FeatureNotSupportedException)
            {
                await this.DisplayAlert("Sending Message..", "Device Not Supporting SMS Service", "OK");
            }
            catch (Exception)
            {
                await this.DisplayAlert("Sending Message..", "An Error occured while sending the message", "OK");

            }
        }

        async void LVSolmetorSchedule_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The popup receives the tapped item's title and start time.
            UrduTransmission transmission = e.Item as UrduTransmission;
            await Navigation.PushPopupAsync(new UrduPopUp(transmission.Title, transmission.TimingStart));
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The icon shows pause before loading starts, and stays that way if loadAudio throws,
            // since the catch below swallows every failure.
            BtnPlayPause.Source = "pause2.png";
            try
            {
                await loadAudio();
            }
            catch (Exception)
            {
            }
        }
        async Task loadAudio()
        {
            // ClearQueueOnPlay makes Play(item) replace the queue rather than add to it, so
            // repeated appearances don't stack streams.
            CrossMediaManager.Current.ClearQueueOnPlay = true;
            CrossMediaManager.Current.KeepScreenOn = true;

            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, the XML load fetches no external DTDs or entities; Task.Run keeps
            // the blocking download off the UI thread.
            xmldoc.XmlResolver = null;
            await Task.Run(() => xmldoc.Load("http://radio-admin.example/xmlfiles/urdulive.xml"));
            List<SolmetorLiveStreaming> streams = new List<SolmetorLiveStreaming>();

            // This matches only the root ArrayOfT element, and only its first T child is read. So
            // the list holds at most one URL, and if the root is absent the list is empty and
            // indexing [0] below throws, into OnAppearing's catch.
            XmlNodeList nodes = xmldoc.SelectNodes("/ArrayOfT");
            foreach (XmlNode node in nodes)
            {
                SolmetorLiveStreaming stream = new SolmetorLiveStreaming();
                stream.url = node.SelectSingleNode("T").InnerText;
                streams.Add(stream);
            }
            // The extractor turns the first URL into a media item whose metadata is filled in
            // below.
            var item = await CrossMediaManager.Current.Extractor.CreateMediaItem(streams[0].url.ToString());

            item.AlbumImage = new Image() { Source = "ico_quranradio.png" };
            item.AlbumImageUri = "http://station-site.example/images/header/Logo.png";
            item.Title = "Urdu Radio";
            item.Artist = "Recitation Live..";
            item.MediaType = MediaType.Dash;
            // OnAppearing runs every time the page is shown, so any stream still playing is
            // stopped before the new item starts.
            await CrossMediaManager.Current.Stop();
            await CrossMediaManager.Current.Play(item);
        }

        void BtnPlayPause_Clicked(object sender, EventArgs e)
        {
            // IsPlaying reads the shared player's state; Pause and the argument-less Play, which
            // resumes the current item, are not awaited.
            if (CrossMediaManager.Current.IsPlaying())
            {

                CrossMediaManager.Current.Pause();
                BtnPlayPause.Source = "play2.png";
                ImgAnimation.IsAnimationPlaying = false;
            }

            else
            {
                CrossMediaManager.Current.Play();
                BtnPlayPause.Source = "pause2.png";
                ImgAnimation.IsAnimationPlaying = true;
            }

        }

        async void BtnContactUs_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new UrduContactus());
        }

        async void BtnAboutUs_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new UrduAboutus());
        }

        async void BtnTwitter_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new UrduSocialMedia("Twitter"));
        }

        async void BtnInstagram_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new UrduSocialMedia("Instagram"));
        }

        async void BtnFacebook_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new UrduSocialMedia("Facebook"));
        }

        void Cell_OnAppearing(object sender, EventArgs e)
        {
            // The processor picks this cell's background from the even, odd and tapped colours set
            // in the constructor.
            _listViewProcessor.SetBackColor(sender);
        }
        /// <summary>
        /// Fetches the schedule off the UI thread, so the page opens at once and the list fills when
        /// it arrives; a failed request leaves the list empty.
        /// </summary>
        private async void loadSchedule()
        {
            try
            {
                LVSolmetorSchedule.ItemsSource = await Task.Run(() => getInfo());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Downloads the full week's list, then keeps only today's entries.
        /// </summary>
        private List<UrduTransmission> getInfo()
        {
            List<UrduTransmission> transmissions = new List<UrduTransmission>();

            var request = (HttpWebRequest)WebRequest.Create("http://radio-admin.example/urdu/json/urduts.json");
            request.Method = "GET";
            request.Accept = "application/json; charset=utf-8";
            // This runs off the UI thread from loadSchedule. A network or HTTP failure throws
            // here, into its catch.
            var httpResponse = request.GetResponse();

            using (var streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
            {
                var json = streamReader.ReadToEnd();
                transmissions = Newtonsoft.Json.JsonConvert.DeserializeObject<List<UrduTransmission>>(json);
            }

            DateTime today = DateTime.Today;
            // DayOfWeek casts to 0 for Sunday through 6 for Saturday, so Day in the JSON must use
            // the same numbering. On a Wednesday, only items with Day 3 are kept.
            int currentDayOfWeek = (int)today.DayOfWeek;

            // Entries are sorted ascending by TimingStart, using that property's own ordering.
            List<UrduTransmission> todaysSchedule = transmissions.Where(y => y.Day == currentDayOfWeek)
                                             .Select(x => x)
                                             .OrderBy(z => z.TimingStart)
                                             .ToList();

            return todaysSchedule;
        }
    }
}
