/*
 * Runs the radio page. The constructor wires the buttons and the schedule list, then starts
 * loading the schedule in the background. Each time the page appears, it reads the live stream
 * address from an XML file and starts playing it. The schedule comes from a JSON file, is cut to
 * today's weekday and is ordered by start time. Its rows are coloured through
 * ListViewAlternatingRowProcessor, and tapping one opens a popup with the title and start time.
 * Play/pause toggles the shared CrossMediaManager player and the animation together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using BottomBar.XamarinForms;
using MediaManager;
using Rg.Plugins.Popup.Services;
using System.Net;
using Newtonsoft.Json;
using System.Xml;

namespace PELRINIA
{
	public partial class SyvotorMainPage : BottomBarPage
	{
        /// <summary>
        /// One processor serves every schedule cell through Cell_OnAppearing, so only the one
        /// tapped row in the list takes the tapped colour.
        /// </summary>
        private readonly ListViewAlternatingRowProcessor _listViewProcessor;
        Color even, odd, tapped;
        /// <summary>
        /// Last size seen, 0 before the first layout; OnSizeAllocated compares against it.
        /// </summary>
        double width = 0;
        double height = 0;
        public SyvotorMainPage()
        {

            // Even rows get black at 10% alpha, odd rows stay transparent, and the tapped row gets
            // a fixed hex colour.
            even = Color.FromRgba(0, 0, 0, 0.1);
            odd = Color.Transparent;
            tapped = Color.FromHex("#534daf");

            // Must run first: the buttons and the list wired below are created here and are null
            // before it.
            InitializeComponent();
            _listViewProcessor = new ListViewAlternatingRowProcessor(
            even,
            odd,
            tapped
        );

            
            BtnFacebook.Clicked += BtnFacebook_Clicked;
            BtnInstagram.Clicked += BtnInstagram_Clicked;
            BtnTwitter.Clicked += BtnTwitter_Clicked;
            BtnAboutUs.Clicked += BtnAboutUs_Clicked;
            BtnContactUs.Clicked += BtnContactUs_Clicked;
            BtnPlayPause.Clicked += BtnPlayPause_Clicked;
            BtnSendSMS.Clicked += BtnSendSMS_Clicked;
            LVSolmetorSchedule.ItemTapped += LVSolmetorSchedule_ItemTapped;

            // loadSchedule is async void, so the constructor returns before the schedule arrives.
            loadSchedule();

        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Forms can report the same size more than once; only a real change of width or height
            // gets past this check.
            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;

                if (width > height)
                {
                    /// Landscape

                }
                else
                {
                    /// Portrait
                }
            }
        }

        /// <summary>
        /// Handles a schedule cell's Appearing event; the sender is the ViewCell, which
        /// SetBackColor casts and paints.
        /// </summary>
        void Cell_OnAppearing(object sender, EventArgs e)
        {
            _listViewProcessor.SetBackColor(sender);
        }

        private async void LVSolmetorSchedule_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap on an item that is not a SyvotorTransmission leaves transmission null and the next
            // line throws.
            SyvotorTransmission transmission = e.Item as SyvotorTransmission;
           await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, new SyvotorPopup(transmission.Title, transmission.TimingStart));
        }

        /// <summary>
        /// Runs on every appearance, so returning to the page fetches the address again and
        /// restarts the stream. The icon shows pause before anything plays. Errors from loadAudio
        /// are caught and dropped, so the page still opens when the stream can't be reached.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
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
            // With ClearQueueOnPlay, Play(item) replaces any queued items rather than adding to
            // them.
            CrossMediaManager.Current.ClearQueueOnPlay = true;
            CrossMediaManager.Current.KeepScreenOn = true;

            XmlDocument xmldoc = new XmlDocument();
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            // XmlReader.Create with a URL downloads in a blocking way, so both creating the reader
            // and loading the document go through Task.Run.
            using (XmlReader xmlReader = await Task.Run(() => XmlReader.Create("http://radio-admin.example/xmlfiles/qbslive.xml", settings)))
            {
                await Task.Run(() => xmldoc.Load(xmlReader));
            }

            List<SolmetorLiveStreaming> streams = new List<SolmetorLiveStreaming>();
            // /ArrayOfT selects only the root, so the loop runs at most once;
            // <ArrayOfT><T>addr</T></ArrayOfT> gives one stream with url "addr". A root without a
            // T child makes SelectSingleNode return null, and InnerText then throws into
            // OnAppearing's catch.
            XmlNodeList nodes = xmldoc.SelectNodes("/ArrayOfT");
            foreach (XmlNode node in nodes)
            {
                SolmetorLiveStreaming stream = new SolmetorLiveStreaming();
                stream.url = node.SelectSingleNode("T").InnerText;
                streams.Add(stream);
            }

            // Only the first parsed entry is played; this throws when the XML held no matching
            // node, into OnAppearing's catch.
            var item = await CrossMediaManager.Current.Extractor.CreateMediaItem(streams[0].url.ToString());
            item.Title = "SYVOTOR Radio Live..";
            item.Artist = "SYVOTOR Radio";
            item.MediaType = MediaManager.Library.MediaType.RadioStream;

            await CrossMediaManager.Current.Stop();
            await CrossMediaManager.Current.Play(item);
        }

        async void BtnSendSMS_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Essentials only opens the device's composer with the typed text and the fixed
                // recipient; the user still sends it.
                var message = new Xamarin.Essentials.SmsMessage(TxtSMS.Text, new[] { "56446" });
                await Xamarin.Essentials.Sms.ComposeAsync(message);
            }
            catch (Xamarin.Essentials.FeatureNotSupportedException)
            {
                // Sms is not supported on this device.
                await DisplayAlert("Sending Message..", "Device Not Supporting SMS Service", "OK");
            }
            catch (Exception)
            {
                await DisplayAlert("Sending Message..", "An Error occured while sending the message", "OK");
            }
        }

        /// <summary>
        /// IsPlaying picks the branch. Pause and Play aren't awaited, so the icon and animation
        /// switch at once. Play with no item resumes what the player already holds.
        /// </summary>
        void BtnPlayPause_Clicked(object sender, EventArgs e)
        {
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
            await Navigation.PushAsync(new SyvotorContactUs());
        }

        async void BtnAboutUs_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SyvotorAboutUs());
        }

        /// <summary>
        /// The three social buttons share one page, which is told the network by the string passed
        /// in.
        /// </summary>
        async void BtnTwitter_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SyvotorSocialMedia("Twitter"));
        }
        async void BtnInstagram_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SyvotorSocialMedia("Instagram"));
        }
        async void BtnFacebook_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SyvotorSocialMedia("Facebook"));
        }

        /// <summary>
        /// Fetches the schedule off the UI thread, so the page opens at once and the list fills when
        /// it arrives; a failed request leaves the list empty.
        /// </summary>
        private async void loadSchedule()
        {
            try
            {
                // The await resumes on the UI thread, so ItemsSource is set there even though
                // getInfo ran on a worker.
                LVSolmetorSchedule.ItemsSource = await Task.Run(() => getInfo());
            }
            catch (Exception)
            {
            }
        }

        private List<SyvotorTransmission> getInfo()
        {

            List<SyvotorTransmission> transmissions = new List<SyvotorTransmission>();
            

            var request = WebRequest.CreateHttp("http://radio-admin.example/syvotor/json/qbsts.json");
            request.Method = "GET";
            request.Accept = "application/json; charset=utf-8";
            // This runs off the UI thread from loadSchedule, and a failed request throws into its
            // catch.
            var httpResponse = request.GetResponse();

            using (var reader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
            {
                var responseText = reader.ReadToEnd();
                // A body of "null" gives a null list, and the Where below then throws into
                // loadSchedule's catch.
                transmissions = JsonConvert.DeserializeObject<List<SyvotorTransmission>>(responseText);
            }

            DateTime today = DateTime.Today;
            // DayOfWeek runs from 0 for Sunday to 6 for Saturday; on a Wednesday only entries with
            // Day 3 are kept.
            int currentDayOfWeek = (int)today.DayOfWeek;
            // Select(x => x) passes items through unchanged. OrderBy is stable, so programmes with
            // the same start keep their order from the JSON.
            List<SyvotorTransmission> todaysSchedule = transmissions
    .Where(y => y.Day == currentDayOfWeek)
    .Select(x => x)
    .OrderBy(z => z.TimingStart)
    .ToList();
             return todaysSchedule;
        }

    }
}
