/*
 * Code behind for the main radio page. The constructor colors the status bar, attaches the button
 * and list handlers, and starts loading today's schedule without waiting for it. Each time the
 * page appears, it reads a stream list as XML and plays the first entry through the shared media
 * player. The play/pause button toggles that same player and keeps its icon and an animation in
 * step. The other buttons push a new page or open an external chat link.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Xml;
using BottomBar.XamarinForms;
using MediaManager;
using MediaManager.Library;
using MediaManager.Playback;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QurMainPage
    {   
        /// <summary>
        /// Built once in the constructor from the three colors; Cell_OnAppearing hands each cell to
        /// it to set the cell's background.
        /// </summary>
        private readonly ListViewAlternatingRowProcessor _listViewProcessor;
        /// <summary>
        /// Even rows are black at 10% alpha, odd rows transparent and tapped rows white; Color is a
        /// struct, so the processor gets these values as they are at construction.
        /// </summary>
        Color even, odd, tapped;
        /// <summary>
        /// Last size seen by OnSizeAllocated; starting at 0 means the first nonzero allocation
        /// counts as a change.
        /// </summary>
        double width;
        double height;

        public QurMainPage()
        {
            width = 0;
            height = 0;


            even = Color.FromRgba(0, 0, 0, 0.1);
            odd = Color.Transparent;
            tapped = Color.FromHex("#FFF");

            // Must run before the handlers are attached, because InitializeComponent assigns the
            // named buttons and list.
            InitializeComponent();

            // DependencyService returns null when no platform registered an implementation, so the
            // color is set only where one exists.
            IStatusBar statusBar = DependencyService.Get<IStatusBar>();
            if (statusBar != null)
                statusBar.SetStatusBarColor(Color.FromHex("#b29655"));

            _listViewProcessor = new ListViewAlternatingRowProcessor(even, odd, tapped);

             

            BtnYoutube.Clicked += new System.EventHandler(BtnYoutube_Clicked); 

            BtnInstagram.Clicked += new System.EventHandler(BtnInstagram_Clicked);


            BtnTwitter.Clicked += new System.EventHandler(BtnTwitter_Clicked);

            BtnWhatsapp.Clicked += new System.EventHandler(BtnWhatsapp_Clicked);

            BtnAboutUs.Clicked += new System.EventHandler(BtnAboutUs_Clicked);

            BtnContactUs.Clicked += new System.EventHandler(BtnContactUs_Clicked);
             

            BtnPlayPause.Clicked += new System.EventHandler(BtnPlayPause_Clicked);
             
            BtnSendSMS.Clicked += new System.EventHandler(BtnSendSMS_Clicked);

            LVSolmetorSchedule.ItemTapped += new System.EventHandler<Xamarin.Forms.ItemTappedEventArgs>(LVSolmetorSchedule_ItemTapped);

            // loadSchedule is async void and is not awaited, so the constructor returns before the
            // list is filled.
            loadSchedule();
        }
        
        private void BtnWhatsapp_Clicked(object sender, EventArgs e)
        {
            sendWhatsapp("+15550100000", "");
         }

        /// <summary>
        /// The text parameter is added only when msg has visible characters, so the empty string
        /// from BtnWhatsapp_Clicked gives a phone-only link; msg is added as given.
        /// </summary>
        private void sendWhatsapp(string mobilenumber, string msg)
        {
            try
            {
                string url = "whatsapp://send?phone=" + mobilenumber;
                if (!string.IsNullOrWhiteSpace(msg))
                    url += "&text=" + msg;
                Device.OpenUri(new Uri(url));
            }
            catch(Exception)
            {
                // Without the chat app the link cannot open, and the tap does nothing.
            }
        }

        /// <summary>
        /// Layout can call this repeatedly with the same size, so the stored pair filters out calls
        /// that bring no change; width greater than height is taken as landscape.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;

                if (width > height) //landscape
                {
                
                }
            }
        }





        /// <summary>
        /// This opens the platform composer with the entry text and one recipient, and the user
        /// still sends the message. The narrower catch comes first, so unsupported devices get
        /// their own alert.
        /// </summary>
        private async void BtnSendSMS_Clicked(object sender, EventArgs e)
        {
            try
            {
                var message = new SmsMessage(TxtSMS.Text, new[] { "10000"});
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
            
            // The tapped item's title and timing fill a popup pushed on top of this page.
            var transmission = e.Item as QurTransmission;
                await this.Navigation.PushPopupAsync(new QurPopup(transmission.Title, transmission.Timing), true);

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The pause icon matches the playing state that loadAudio starts. The catch swallows
            // any failure, so the page still shows without audio.
            BtnPlayPause.Source = "pausewhite.png";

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
     

                // With ClearQueueOnPlay, Play(item) replaces the queue instead of appending, so
                // repeated appearances do not stack items.
                CrossMediaManager.Current.ClearQueueOnPlay = true;
                CrossMediaManager.Current.KeepScreenOn = true;

                XmlDocument xmldoc = new XmlDocument();
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore };
                // Both creating the reader and loading it run through Task.Run, so the network
                // read stays off the UI thread; DTDs are ignored.
                using (var reader = await Task.Run(() => XmlReader.Create("http://content-host.example/xmlfiles/qurlive.xml", settings)))
                    await Task.Run(() => xmldoc.Load(reader));
                List<SolmetorLiveStreaming> streams = new List<SolmetorLiveStreaming>();

                // The absolute path matches only a root element named ArrayOfT, so at most one
                // node is read. Example: a root holding T "a" and T "b" gives one stream with url
                // "a".
                XmlNodeList nodes = xmldoc.SelectNodes("/ArrayOfT");
                foreach (XmlNode node in nodes)
                {
                    SolmetorLiveStreaming stream = new SolmetorLiveStreaming();
                    stream.url = node.SelectSingleNode("T").InnerText;
                    streams.Add(stream);
                }

                // Only the first entry is used. If no ArrayOfT node matched, streams is empty and
                // indexing throws, into OnAppearing's catch.
                var liveStreamingUrL = streams[0].url.ToString();
                // The extractor builds the item from the URL, and the lines below then set its
                // display artwork, title, artist and media type.
                var item = await CrossMediaManager.Current.Extractor.CreateMediaItem(liveStreamingUrL);
                item.AlbumImage = new Xamarin.Forms.Image() { Source = "ico_quranradio.png" };
                item.AlbumImageUri = "http://station-site.example/images/header/Logo.png";
                item.Title = "Quran Radio Live..";
                item.Artist = "Quran Radio";
                item.MediaType = MediaType.Dash;  

                // Stop the current player before playing the new item. loadAudio runs on every
                // OnAppearing, so returning to this page restarts the stream.
                await CrossMediaManager.Current.Stop();

                await CrossMediaManager.Current.Play(item);
            
        }

        private void BtnPlayPause_Clicked(object sender, EventArgs e)
        {
             // The shared player's state decides the branch. Play() with no argument resumes the
             // current item. Neither call is awaited, so the icon and animation switch at once.
             if (CrossMediaManager.Current.IsPlaying())
            {
                CrossMediaManager.Current.Pause();

                BtnPlayPause.Source = "playwhite.png";

                ImgAnimation.IsAnimationPlaying = false;
            }
            else
            {
                CrossMediaManager.Current.Play();

                BtnPlayPause.Source = "pausewhite.png";

                ImgAnimation.IsAnimationPlaying = true;
            }
        }

        /// <summary>
        /// Each tap pushes a new page instance, so repeated taps stack pages.
        /// </summary>
        private async void BtnContactUs_Clicked(object sender, EventArgs e)
        {
                await this.Navigation.PushAsync(new QurContactUs());
        }

        private async void BtnAboutUs_Clicked(object sender, EventArgs e)
        {
                await this.Navigation.PushAsync(new QurAboutUs()); 
        }

        private async void BtnTwitter_Clicked(object sender, EventArgs e)
        {
                // The string passed to QrSocialMedia selects which network that page handles.
                await this.Navigation.PushAsync(new QrSocialMedia("Twitter")); 
        }
        private async void BtnInstagram_Clicked(object sender, EventArgs e)
        {
                await this.Navigation.PushAsync(new QrSocialMedia("Instagram"));
        }
      
        private async void BtnFacebook_Clicked(object sender, EventArgs e)
        {
                await this.Navigation.PushAsync(new QrSocialMedia("Facebook")); 
        }

        private async void BtnYoutube_Clicked(object sender, EventArgs e)
        {
                await this.Navigation.PushAsync(new QrSocialMedia("Youtube"));
        }

        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            // The sender is the cell that is appearing; the processor picks its background color.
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
        /// Runs blocking on a worker thread. It makes a GET request, deserializes a JSON array,
        /// prefixes image paths, keeps only today's entries and sorts them by Timing.
        /// </summary>
        private List<QurTransmission> getInfo()
        {
            List<QurTransmission> transmissions = new List<QurTransmission>();

            // This runs off the UI thread from loadSchedule, and any network or parse exception
            // ends in its catch.
            var request = WebRequest.CreateHttp("http://station-site.example/json/ts.json");
            request.Method = "GET";
            request.Accept = "application/json; charset=utf-8";
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                var json = reader.ReadToEnd();
                transmissions = JsonConvert.DeserializeObject<List<QurTransmission>>(json);
            }

            var today = DateTime.Today;
            // DayOfWeek casts to Sunday 0 through Saturday 6. On a Wednesday this is 3, so only
            // entries whose Day is 3 are kept.
            int currentDayOfWeek = (int)today.DayOfWeek; 

            // Every entry is prefixed before filtering. The site base and the stored path are
            // joined as is, so "img/a.png" is appended directly after the base's trailing slash.
            transmissions.ForEach(X => X.WebSiteImageURL = "http://station-site.example/" + X.WebSiteImageURL);
            
            // The list is ordered by Timing's own comparison. An empty result gives an empty list
            // rather than null.
            var todaysSchedule = ( from x in transmissions where x.Day == currentDayOfWeek select x).OrderBy(z => z.Timing).ToList();
               
            return (todaysSchedule);

        }
    }
}
