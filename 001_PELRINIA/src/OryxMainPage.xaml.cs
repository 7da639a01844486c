/*
 * Main tabbed page of a radio app: on each appearance it reads a stream URL from an XML feed and
 * plays it through CrossMediaManager. The constructor starts a background fetch of a JSON
 * schedule, which is filtered to today's entries and bound to the list. A play/pause button
 * toggles the shared media session and an animated image together. Other buttons push detail or
 * social pages, or open a chat link with the typed message. Network and playback failures are
 * swallowed by the callers, leaving an empty list or no sound rather than a crash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Xml;
using BottomBar.XamarinForms;
using MediaManager;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OryxMainPage : BottomBarPage
    {
        /// <summary>
        /// Built with the even, odd and tapped colours set in the constructor; Cell_OnAppearing
        /// hands each appearing cell to it.
        /// </summary>
        private ListViewAlternatingRowProcessor _listViewProcessor;
        Color even, odd, tapped;

        public OryxMainPage()
        {
            // FromRgba takes doubles from 0 to 1, so even rows are white at 10% opacity over the
            // background, and odd rows show the background unchanged.
            even = Color.FromRgba(1, 1, 1, 0.1);
            odd = Color.Transparent;
            tapped = Color.FromHex("#CCC");
            width = 0;
            height = 0;
            _listViewProcessor = new ListViewAlternatingRowProcessor(even, odd, tapped);
            DependencyService.Get<IStatusBar>()?.SetStatusBarColor(Color.FromHex("#252330"));

            InitializeComponent();

            // The handlers are attached after InitializeComponent because the named controls are
            // only assigned there; subscribing earlier would dereference null.
            BtnFacebook.Clicked += BtnFacebook_Clicked;
            BtnYoutube.Clicked += BtnYoutube_Clicked;
            BtnInstagram.Clicked += BtnInstagram_Clicked;
            BtnTwitter.Clicked += BtnTwitter_Clicked;
            BtnAboutUs.Clicked += BtnAboutUs_Clicked;
            BtnContactUs.Clicked += BtnContactUs_Clicked;
            BtnPlayPause.Clicked += BtnPlayPause_Clicked;
            LVSolmetorSchedule.ItemTapped += LVSolmetorSchedule_ItemTapped;
            // Runs after the list exists because loadSchedule sets its ItemsSource; it returns at
            // its first await, so the constructor does not wait for the network.
            loadSchedule();
            BtnWhatsApp.Clicked += BtnWhatsApp_Clicked;
        }
        private double width = 0;
        private double height = 0;
        /// <summary>
        /// The parameters shadow the fields, hence this.; the latest allocated size is stored only
        /// when it differs from the last one.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;
            }
        }

        private async void LVSolmetorSchedule_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // transmission is null when the tapped item is not an OryxTransmission.
            OryxTransmission transmission = e.Item as OryxTransmission;
            // Opens a popup with the tapped entry's title and start time; the second argument
            // animates it in.
            await Navigation.PushPopupAsync(new OryxPopUp(transmission.Title, transmission.TimingStart), true);
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The pause icon is shown up front because every appearance starts the stream again
            // through loadAudio.
            BtnPlayPause.Source = "pausewhite.png";
            try
            {
                // Any failure in fetching the feed, building the media item or starting playback
                // ends in the empty catch below.
                await loadAudio();
            }
            catch (Exception)
            {
            }
        }
        private async Task loadAudio()
        {
            // ClearQueueOnPlay makes Play(item) replace the queue instead of appending to it;
            // KeepScreenOn holds the display awake while playing.
            CrossMediaManager.Current.ClearQueueOnPlay = true;
            CrossMediaManager.Current.KeepScreenOn = true;
            XmlDocument xmldoc = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities that the
            // feed refers to.
            xmldoc.XmlResolver = null;
            // Only the first "T" child under the root is read. "/ArrayOfT" matches the root
            // element alone, so the list holds at most one URL. If the root is not "ArrayOfT", the
            // list is empty and streams[0] throws, into OnAppearing's catch. The feed is fetched off
            // the UI thread.
            await Task.Run(() => xmldoc.Load("http://admin.example/xmlfiles/live.xml"));
            List<SolmetorLiveStreaming> streams = new List<SolmetorLiveStreaming>();
            XmlNodeList nodes = xmldoc.SelectNodes("/ArrayOfT");
            foreach (XmlNode node in nodes)
            {
                SolmetorLiveStreaming stream = new SolmetorLiveStreaming();
                stream.url = node.SelectSingleNode("T").InnerText;
                streams.Add(stream);
            }

            // The extractor builds a media item from the URL string; the title, artist and artwork
            // below are set on it before playback.
            var item = await CrossMediaManager.Current.Extractor.CreateMediaItem(streams[0].url.ToString());

            item.AlbumImage = new Image { Source = "ico_quranradio.png" };
            item.AlbumImageUri = "http://station.example/assets/img/logo-white.png";
            item.Title = "Sample Station Live..";
            item.Artist = "Sample Station";
            item.MediaType = MediaManager.Library.MediaType.Dash;
            // The current session is stopped before the new item is played, so re-entering the
            // page starts the stream afresh rather than queuing it.
            await CrossMediaManager.Current.Stop();
            await CrossMediaManager.Current.Play(item);
        }
        private void BtnPlayPause_Clicked(object sender, EventArgs e)
        {
            // IsPlaying reflects the shared session that loadAudio started, so the toggle acts on
            // whatever item is current.
            if (CrossMediaManager.Current.IsPlaying())
            {
                CrossMediaManager.Current.Pause();
                BtnPlayPause.Source = "playwhite.png";
                ImgAnimation.IsAnimationPlaying = false;
            }
            else
            {
                // Play with no argument resumes the current item rather than fetching the feed
                // again.
                CrossMediaManager.Current.Play();
                BtnPlayPause.Source = "pausewhite.png";
                ImgAnimation.IsAnimationPlaying = true;

            }
        }
        private async void BtnWhatsApp_Clicked(object sender, EventArgs e)
        {
            // The message box text is passed as is; sendWhatsapp leaves it out when blank.
            sendWhatsapp("+15555550100", TxtSMS.Text);
        }

        private async void BtnContactUs_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new OryxContactus());
        }

        private async void BtnAboutUs_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new OryxAboutus());
        }

        private async void BtnTwitter_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new OryxSocialMedia("Twitter"));
        }

        private async void BtnInstagram_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new OryxSocialMedia("Instagram"));
        }

        private async void BtnFacebook_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new OryxSocialMedia("Facebook"));
        }

        private async void BtnYoutube_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new OryxSocialMedia("Youtube"));
        }

        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            // The sender is the cell that is about to appear.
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

        private List<OryxTransmission> getInfo()
        {
            List<OryxTransmission> transmissions = new List<OryxTransmission>();
            var request = WebRequest.CreateHttp("http://station.example/json/ts.json");
            request.Method = "GET";
            request.Accept = "application/json; charset=utf-8";
            string text;
            // A blocking request that runs inside Task.Run from loadSchedule; any web or JSON
            // exception propagates to its catch.
            var response = request.GetResponse();

            using (var streamReader = new System.IO.StreamReader(response.GetResponseStream()))
            {
                text = streamReader.ReadToEnd();
                // If the body is the JSON literal null, the list becomes null and the ForEach
                // below throws, which loadSchedule also catches.
                transmissions = JsonConvert.DeserializeObject<List<OryxTransmission>>(text);
            }

            var today = DateTime.Today;
            // DayOfWeek casts to 0 for Sunday through 6 for Saturday, and the feed's Day is
            // compared on that scale; on a Tuesday only entries with Day 2 remain.
            var currentDayOfWeek = (int)today.DayOfWeek;
            // Each relative image path is prefixed with the station's base address, so "img/a.png"
            // becomes that base followed by img/a.png; this happens once per fetch.
            transmissions.ForEach(X => X.WebSiteImageURL = "http://station.example/" + X.WebSiteImageURL);

            // Entries are sorted by TimingStart in ascending order; ties keep their feed order
            // because OrderBy is stable.
            var todaysSchedule = (transmissions.Where(y => y.Day == currentDayOfWeek)
                 .Select(x => x)
                 .OrderBy(z => z.TimingStart)).ToList();
            return todaysSchedule;
        }

        private void sendWhatsapp(string mobilenumber, string msg)
        {
            try
            {
                // For example, the message "hi there" makes the URI end in "&text=hi%20there"; a
                // blank or whitespace-only message adds no text parameter.
                string url = "whatsapp://send?phone=" + mobilenumber;
                if (!string.IsNullOrWhiteSpace(msg))
                    url += "&text=" + Uri.EscapeDataString(msg);

                // OpenUri hands the URI to the platform; exceptions from it or from the Uri
                // constructor are swallowed below.
                Device.OpenUri(new Uri(url));

            }
            catch (Exception)
            {
                // Without the chat app the link cannot open, and the tap does nothing.
            }
        }
    }
}
