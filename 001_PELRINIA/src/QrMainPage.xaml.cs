/*
 * Plays a live audio stream, shows today's transmission schedule and opens the social, about and
 * contact pages. The constructor sets the row colours, wires the button and list handlers, and
 * starts the schedule load without waiting for it. Each time the page appears, an XML feed is read
 * for the stream address and playback is restarted through the shared media manager. The
 * play/pause button then toggles that same player. The schedule is fetched on a background thread,
 * filtered to today's weekday and sorted by time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QrMainPage
    {
        /// <summary>
        /// Colours the schedule rows: even rows get a 10%-opacity black tint, odd rows stay
        /// transparent, and a separate colour marks a tapped row.
        /// </summary>
        private ListViewAlternatingRowProcessor _listViewProcessor;
        Color even, odd, tapped;

        /// <summary>
        /// Last allocated size, starting at 0 so the first real allocation always counts as a
        /// change.
        /// </summary>
        private double width = 0;
        private double height = 0;

        public QrMainPage()
        {
            // The colours must be set before the row processor is built below, because it receives
            // them in its constructor.
            even = Color.FromRgba(0, 0, 0, 0.1);
            odd = Color.Transparent;
            tapped = Color.FromHex("#710b61");
            InitializeComponent();

            _listViewProcessor = new ListViewAlternatingRowProcessor(even, odd, tapped);
            BtnFacebook.Clicked += BtnFacebook_Clicked;
            BtnInstagram.Clicked += BtnInstagram_Clicked;
            BtnTwitter.Clicked += BtnTwitter_Clicked;
            BtnAboutUs.Clicked += BtnAboutUs_Clicked;
            BtnContactUs.Clicked += BtnContactUs_Clicked;
            BtnPlayPause.Clicked += BtnPlayPause_Clicked;
            BtnSendSMS.Clicked += BtnSendSMS_Clicked;
            LVSolmetorSchedule.ItemTapped += LVSolmetorSchedule_ItemTapped;
            // The schedule load runs asynchronously, so the constructor returns before the list is
            // filled.
            loadSchedule();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // The layout can report the same size many times, so the orientation branches run only
            // when the width or height has actually changed.
            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;

                if (width > height)
                {
                }
                else
                {
                }
            }
        }

        /// <summary>
        /// Opens the device's message composer with the text box contents addressed to one fixed
        /// recipient. The user still has to send the message from that composer.
        /// </summary>
        private async void BtnSendSMS_Clicked(object sender, EventArgs e)
        {
            try
            {
                var message = new SmsMessage(TxtSMS.Text, new[] {"90000"});
                await Sms.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                await DisplayAlert("Sending Message..", "Device Not Supporting SMS Service", "OK");
            }
            catch (Exception)
            {
                await DisplayAlert("Sending Message..", "An Error occured while sending the message", "OK");

            }
        }

        private async void LVSolmetorSchedule_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The popup shows the tapped row's title and timing.
            var transmission = e.Item as QrTransmission;
            await Navigation.PushPopupAsync(
                new QrPopup(transmission.Title, transmission.Timing), true);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The icon is set to pause up front because loading normally starts playback. Any
            // failure while loading is caught so that opening the page does not crash.
            BtnPlayPause.Source = "vpause.png";
            try
            {
                await loadAudio();
            }
            catch (Exception)
            {
            }
        }

        private async Task loadAudio()
        {
            // Clearing the queue on play means the new live item replaces whatever was queued
            // before.
            MediaManager.CrossMediaManager.Current.ClearQueueOnPlay = true;
            MediaManager.CrossMediaManager.Current.KeepScreenOn = true;

            string url = "http://station-admin.example/xmlfiles/qrlive.xml";

            XmlDocument xmldoc = new XmlDocument();
            {
                // With no resolver, external resources referenced by the feed are not fetched. The
                // load runs on the thread pool because XmlDocument.Load blocks on the network.
                xmldoc.XmlResolver = null;
                await Task.Run(() => xmldoc.Load(url));
            }

            List<SolmetorLiveStreaming> streams = new List<SolmetorLiveStreaming>();
            // For each root node, the text of its first T child is taken as a stream address. Only
            // the first address is played; an empty feed makes the index below throw, which
            // OnAppearing catches.
            var nodes = xmldoc.SelectNodes("/ArrayOfT");
            foreach (XmlNode node in nodes)

            {
                var stream = new SolmetorLiveStreaming()
                {
                    url = node.SelectSingleNode("T").InnerText,
                };

                streams.Add(stream);
            }

            var item =
                await MediaManager.CrossMediaManager.Current.Extractor.CreateMediaItem(streams[0].url.ToString());

            item.Title = "Northwind FM Live..";
            item.Artist = "Northwind FM";
            item.MediaType = MediaManager.Library.MediaType.Dash;

            // Stopping first ends any earlier playback before the fresh item starts.
            await MediaManager.CrossMediaManager.Current.Stop();
            await MediaManager.CrossMediaManager.Current.Play(item);
        }

        private void BtnPlayPause_Clicked(object sender, EventArgs e)
        {
            // The icon always shows the action the next tap will take: after pausing it shows
            // play, and after resuming it shows pause.
            if (MediaManager.CrossMediaManager.Current.IsPlaying())
            {
                MediaManager.CrossMediaManager.Current.Pause();
                BtnPlayPause.Source = "vplay.png";
                ImgAnimation.IsAnimationPlaying = false;
            }
            else
            {
                // Play with no argument resumes the item already loaded by loadAudio.
                MediaManager.CrossMediaManager.Current.Play();

                BtnPlayPause.Source = "vpause.png";
                ImgAnimation.IsAnimationPlaying = true;
            }
        }

        private async void BtnContactUs_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new QrContactUs());
        }

        private async void BtnAboutUs_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new QrAboutUs());
        }

        private async void BtnTwitter_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new QrSocialMedia("Twitter"));
        }

        private async void BtnInstagram_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new QrSocialMedia("Instagram"));
        }

        private async void BtnFacebook_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new QrSocialMedia("Facebook"));
        }

        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            // Each cell's background is set by the shared processor as the cell appears.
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
                // getInfo runs on the thread pool. The ItemsSource assignment happens after the
                // await, back on the calling context.
                LVSolmetorSchedule.ItemsSource = await Task.Run(() => getInfo());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads the schedule XML synchronously and builds one transmission per T node. A missing
        /// child element or a badly formatted number, date or boolean throws, and loadSchedule
        /// catches that.
        /// </summary>
        private List<QrTransmission> getInfo()
        {
            string apiUrl = "http://station-site.example/xml/ts.xml";

            XmlDocument xmldoc = new XmlDocument();
            {
                xmldoc.XmlResolver = null;
                xmldoc.Load(apiUrl);
            }

            List<QrTransmission> transmissions = new List<QrTransmission>();
            var nodes = xmldoc.SelectNodes("/ArrayOfT/T");
            foreach (XmlNode node in nodes)
            {
                var transmission = new QrTransmission()
                {
                    Id = Convert.ToInt32(node.SelectSingleNode("Id").InnerText),
                    Title = node.SelectSingleNode("Title").InnerText,
                    Day = Convert.ToInt32(node.SelectSingleNode("Day").InnerText),
                    Timing = Convert.ToDateTime(node.SelectSingleNode("Timing").InnerText),
                    State = Convert.ToInt32(node.SelectSingleNode("State").InnerText),
                    FBPImageUrl = node.SelectSingleNode("FBPImageUrl").InnerText,
                    WSImageUrl = node.SelectSingleNode("WSImageUrl").InnerText,
                    MobNotification = Convert.ToBoolean(node.SelectSingleNode("MobNotification").InnerText),
                    FBPost = Convert.ToBoolean(node.SelectSingleNode("FBPost").InnerText)
                };

                transmissions.Add(transmission);
            }

            DateTime today = DateTime.Today;
            // DayOfWeek casts to Sunday=0 through Saturday=6, so Day values in the feed are
            // compared on that scale. For example, on a Wednesday, 3 is produced and only entries
            // with Day 3 are kept.
            int currentDayOfWeek = (int) today.DayOfWeek;

            // Relative image paths are turned into absolute addresses by prefixing the site's base
            // address. For example, "img/a.png" gets the base address placed in front of it.
            transmissions.ForEach(X => X.WSImageUrl = "http://station-site.example/" + X.WSImageUrl);


            // Get today's titles only
            List<QrTransmission> todaysSchedule = (from y in transmissions where y.Day == currentDayOfWeek
                                                   select y into x
                                                   orderby x.Timing
                                                   select x).ToList();


            // Entries are ordered by Timing ascending. The list is empty when no entry matches
            // today.
            return todaysSchedule;
        }
    }
}
