using BottomBar.XamarinForms;
using MediaManager;
using MediaManager.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Extensions;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolberenMainPage : BottomBarPage
    {
        private ListViewAlternatingRowProcessor _listViewProcessor;
        Color even, odd, tapped;
        private string LiveStreamUrl;
        private List<SolberenStream> alkassonlinestreams;
        public SolberenMainPage()
        {
            // Even rows get a black overlay at ten percent opacity and odd rows stay transparent,
            // so the background image shows through.
            even = Color.FromRgba(0, 0, 0, 0.10);
            odd = Color.Transparent;
            tapped = Color.FromHex("#4d6e7a");
            InitializeComponent();
            IStatusBar statusBar = DependencyService.Get<IStatusBar>();
            statusBar?.SetStatusBarColor(Color.FromHex("#202125"));
            LVSolmetorSchedule.ItemTapped += LVSolmetorSchedule_ItemTapped;
            // The schedule is downloaded off the UI thread while the page opens, and it covers only
            // the current day.
            loadSchedule();
            // Cell_OnAppearing uses this processor to colour each row as it appears, alternating
            // the even and odd colours.
            _listViewProcessor = new ListViewAlternatingRowProcessor(even, odd, tapped);
            BtnFacebook.Clicked += BtnFacebook_Clicked;
            BtnTwitter.Clicked += BtnTwitter_Clicked;
            BtnInstagram.Clicked += BtnInstagram_Clicked;
            BtnYoutube.Clicked += BtnYoutube_Clicked;
            BtnFullScreen.Clicked += BtnFullScreen_Clicked;
            BtnSolberen1.Clicked += BtnSolberen1_Clicked;
            BtnSolberen2.Clicked += BtnSolberen2_Clicked;
            BtnSolberen3.Clicked += BtnSolberen3_Clicked;
            BtnSolberen4.Clicked += BtnSolberen4_Clicked;
            BtnSolberen5.Clicked += BtnSolberen5_Clicked;
            BtnSolberen6.Clicked += BtnSolberen6_Clicked;
            // This fetch runs synchronously, so the page is not built until the live-stream JSON
            // has been downloaded; without it the list is empty. The same list instance is handed
            // to SolberenStreams and SolberenChannelList.
            alkassonlinestreams = LoadSolberenLiveStreams();
            SolberenStreams.SolberenStreamsList = alkassonlinestreams;
            // The stream list must be loaded first, because loadvideo filters it.
            // loadvideo also sets which channel buttons are visible and what the current-programme
            // view shows, so it has to run after InitializeComponent.
            playvideo(loadvideo());
            SolberenChannelList.channelList = alkassonlinestreams;
            BtnSendEmail.Clicked += BtnSendEmail_clicked;
        }
        async void BtnSendEmail_clicked(object sender, EventArgs e)
        {
            try
            {
                // The message is only prefilled. ComposeAsync opens the device's mail composer
                // with the typed text as the body, and the viewer sends it from there. The Bcc
                // address receives a copy that the To recipient does not see.
                List<string> recipients = new List<string>();
                recipients.Add("info@channel.example");

                List<string> bccRecipients = new List<string>();
                bccRecipients.Add("mediamanager@media.example");
                var message = new EmailMessage
                {
                    Subject = "GARVORA NOW Sggestions and Complaints",
                    Body = TxtSMS.Text,
                    To = recipients,
                    Bcc = bccRecipients
                };
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {

                // This exception is raised when the device has no mail composer available.
                await DisplayAlert("Sending Email..", "Email Cannot send fromthe device..", "OK");
                // Email is not supported on this device
            }
            catch (Exception)
            {
                // Any other failure while opening the composer ends here, and only a generic alert
                // is shown.
                await DisplayAlert("Sending Email..", "An error occured while sending email", "OK");

                // Some other exception occurred
            }
        }
        async void BtnFullScreen_Clicked(object sender, EventArgs e)
        {
            // This page is taken off the navigation stack once the full-screen page is pushed,
            // so going back does not return to this instance. The full-screen page receives the
            // url that playvideo recorded.
            await Navigation.PushAsync(new SolmetorFullScreenVideo(LiveStreamUrl, "SOLBEREN"));
            Navigation.RemovePage(this);

        }

        async void BtnSolberen6_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushPopupAsync(new Loading(), true);
            // The click handler takes the first entry titled "Solberen 6". It depends on loadvideo
            // having hidden this button when no such entry exists. The loading popup stays up
            // until the push has finished.
            await Navigation.PushAsync(new SolberenSixMain(alkassonlinestreams.Where(x => x.title == "Solberen 6").ToList()[0].body.ToString()));
            await this.Navigation.PopPopupAsync(true);


        }

        async void BtnSolberen5_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushPopupAsync(new Loading(), true);
            await Navigation.PushAsync(new SolberenFiveMain(alkassonlinestreams.Where(x => x.title == "Solberen 5").ToList()[0].body.ToString()));
            await this.Navigation.PopPopupAsync(true);


        }

        async void BtnSolberen4_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushPopupAsync(new Loading(), true);
            await Navigation.PushAsync(new SolberenFourMain(alkassonlinestreams.Where(x => x.title == "Solberen 4").ToList()[0].body.ToString()));
            await this.Navigation.PopPopupAsync(true);


        }

        async void BtnSolberen3_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushPopupAsync(new Loading(), true);
            await Navigation.PushAsync(new SolberenThreeMain(alkassonlinestreams.Where(x => x.title == "Solberen 3").ToList()[0].body.ToString()));
            await this.Navigation.PopPopupAsync(true);

        }

        async void BtnSolberen2_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushPopupAsync(new Loading(), true);
            await Navigation.PushAsync(new SolberenTwoMain(alkassonlinestreams.Where(x => x.title == "Solberen 2").ToList()[0].body.ToString()));
            await this.Navigation.PopPopupAsync(true);

        }

        async void BtnSolberen1_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushPopupAsync(new Loading(), true);
            await Navigation.PushAsync(new SolberenOneMain(alkassonlinestreams.Where(x => x.title == "Solberen 1").ToList()[0].body.ToString()));
            await this.Navigation.PopPopupAsync(true);

        }

        async void BtnYoutube_Clicked(object sender, EventArgs e)
        {
            // Each social media button opens the same page and passes the network name as a
            // string.
            await Navigation.PushAsync(new SolberenSocialMedia("Youtube"));
        }

        async void BtnInstagram_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SolberenSocialMedia("Instagram"));
        }

        async void BtnTwitter_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SolberenSocialMedia("Twitter"));
        }

        async void BtnFacebook_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SolberenSocialMedia("Facebook"));
        }
        private async void playvideo(string url)
        {
            // The url is stored before the first await. This lets the full-screen button pass it
            // on even while the media item is still being created.
            LiveStreamUrl = url;
            IMediaItem item = await CrossMediaManager.Current.Extractor.CreateMediaItem(url);
            // The type is set to HLS whatever the extractor reports for the url.
            item.MediaType = MediaManager.Library.MediaType.Hls;
            item.Title = "Solberen Online";
            item.Artist = "Solberen Online Live..";
            // The current session is stopped before the new item plays, so the earlier stream
            // does not keep running. loadvideo sets ClearQueueOnPlay, which makes Play replace the
            // queue.
            await CrossMediaManager.Current.Stop();
            await CrossMediaManager.Current.Play(item);
            VideoView.Source = item;
        }
        /// <summary>
        /// This method picks the live stream to play, shows the buttons of the available channels
        /// and points the current programme view at the matching page.
        /// </summary>
        /// <returns>The url of the stream to play.</returns>
        protected string loadvideo()
        {
            // These player settings are applied before playvideo calls Play. KeepScreenOn stops
            // the display from sleeping during playback.
            CrossMediaManager.Current.ClearQueueOnPlay = true;
            CrossMediaManager.Current.KeepScreenOn = true;
            var three = alkassonlinestreams.Where(x => x.title == "Solberen 3").ToList();
            var one = alkassonlinestreams.Where(x => x.title == "Solberen 1").ToList();
            var two = alkassonlinestreams.Where(x => x.title == "Solberen 2").ToList();
            var four = alkassonlinestreams.Where(x => x.title == "Solberen 4").ToList();
            var five = alkassonlinestreams.Where(x => x.title == "Solberen 5").ToList();
            var six = alkassonlinestreams.Where(x => x.title == "Solberen 6").ToList();
            var nowonline = alkassonlinestreams.Where(x => x.title == "Solberen Online").ToList();
            // A channel button is shown only when an entry with exactly that title exists. The
            // title comparison is ordinal and case-sensitive.
            if (one.Count > 0)
            {
                BtnSolberen1.IsVisible = true;
            }
            else
            {
                BtnSolberen1.IsVisible = false;
            }
            if (two.Count > 0)
            {
                BtnSolberen2.IsVisible = true;
            }
            else
            {
                BtnSolberen2.IsVisible = false;
            }
            if (three.Count > 0)
            {
                BtnSolberen3.IsVisible = true;
            }
            else
            {
                BtnSolberen3.IsVisible = false;
            }
            if (four.Count > 0)
            {
                BtnSolberen4.IsVisible = true;
            }
            else
            {
                BtnSolberen4.IsVisible = false;
            }
            if (five.Count > 0)
            {
                BtnSolberen5.IsVisible = true;
            }
            else
            {
                BtnSolberen5.IsVisible = false;
            }
            if (six.Count > 0)
            {
                BtnSolberen6.IsVisible = true;
            }
            else
            {
                BtnSolberen6.IsVisible = false;
            }

            // The channel that plays is chosen in this order: "Solberen Online", then "Solberen 1"
            // through "Solberen 6". The first title that matches decides both the stream url and
            // the now-playing page.
            string url = "";
            if (nowonline.Count > 0)
            {
                url = nowonline[0].body.ToString();

                WvCurrentPrograms.Source = "http://admin.example/channel/online/now.aspx";
                return url;
            }
            else if (one.Count > 0)
            {

                url = one[0].body.ToString();

                WvCurrentPrograms.Source = "http://admin.example/channel/one/now.aspx";

                return url;
            }
            else if (two.Count > 0)
            {
                url = two[0].body.ToString();
                WvCurrentPrograms.Source = "http://admin.example/channel/two/now.aspx";
                return url;
            }
            else if (three.Count > 0)
            {
                url = three[0].body.ToString();
                WvCurrentPrograms.Source = "http://admin.example/channel/three/now.aspx";
                return url;
            }
            else if (four.Count > 0)
            {
                url = four[0].body.ToString();
                WvCurrentPrograms.Source = "http://admin.example/channel/four/now.aspx";
                return url;
            }
            else if (five.Count > 0)
            {
                url = five[0].body.ToString();
                WvCurrentPrograms.Source = "http://admin.example/channel/five/now.aspx";
                return url;
            }
            else if (six.Count > 0)
            {
                url = six[0].body.ToString();
                WvCurrentPrograms.Source = "http://admin.example/channel/six/now.aspx";
                return url;
            }
            // This is reached only when no title matches. The returned url is then empty, and
            // WvCurrentPrograms keeps the source set in XAML.
            return url;
        }
        private async void LVSolmetorSchedule_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var content = e.Item as SolberenTs;
            // The popup receives the tapped item's name and date, and it is pushed with animation.
            await this.Navigation.PushPopupAsync(new SolberenPopup(content.name, content.start_time), true);
        }
        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            _listViewProcessor.SetBackColor(sender);
        }


        /// <summary>
        /// This method retrive stream information from the backend json data. This json object has
        /// following attributes,
        ///  
        ///  id
        /// body
        /// channel_name
        /// now
        /// nowtime
        /// next
        /// nexttime
        /// title
        /// image
        /// type_next
        /// type_now
        /// </summary>
        /// <returns>The live streams.</returns>
        public static List<SolberenStream> LoadSolberenLiveStreams()
        {
            List<SolberenStream> streams = new List<SolberenStream>();
            var request = (HttpWebRequest)WebRequest.Create("http://admin.example/channel/json/live.json");

            request.Method = "GET";
            request.Accept = "application/json; charset=utf-8";
            string json;
            try
            {
                var response = (HttpWebResponse)request.GetResponse();
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    json = reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return streams;
            }
            // The response is expected to be a top-level JSON array with one object per stream.
            // Each listed field is copied into a SolberenStream in the order the server returns
            // them.
            dynamic entries = JsonConvert.DeserializeObject(json);
            foreach (var entry in entries)
            {
                var stream = new SolberenStream();
                stream.id = entry["id"];
                stream.body = entry["body"];
                stream.title = entry["title"];
                stream.image = entry["image"];
                stream.channel_name = entry["channel_name"];
                stream.now = entry["now"];
                stream.nowtime = entry["nowtime"];
                stream.type_now = entry["type_now"];
                stream.next = entry["next"];
                stream.nexttime = entry["nexttime"];
                stream.type_next = entry["type_next"];
                streams.Add(stream);
            }
            return streams;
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
        /// This method to retrive Solberen Daily Schedule from remote api. Json Data show following attributes.
        /// 
        /// tag
        /// duration
        /// type
        /// name
        /// body
        /// start_time
        /// channel_name
        /// end_time
        /// </summary>
        /// <returns></returns>
        private List<SolberenTs> getInfo()
        {
            List<SolberenTs> schedule = new List<SolberenTs>();
            // The date parameter is the device's local date, formatted as a four-digit year, a
            // two-digit month and a two-digit day joined by dashes.
            var request = (HttpWebRequest)WebRequest.Create("http://www.channel.example/ios/tvguide.aspx?cid=9&date=" + DateTime.Today.ToString("yyyy-MM-dd"));
            request.Method = "GET";
            request.Accept = "application/json charset=utf-8";
            string json;
            var response = (HttpWebResponse)request.GetResponse();
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                json = reader.ReadToEnd();
            }
            // The guide is expected to be an object holding a "data" array. Each element has a "9"
            // key, matching cid=9 in the query, and its value contains arrays of programme
            // objects. The DateTime casts throw if start_time or end_time is missing or cannot be
            // parsed.
            JObject guide = JObject.Parse(json);

            foreach (var entry in guide["data"])
            {
                foreach (var group in entry["9"].ToList())
                {
                    foreach (var programme in group.ToList())
                    {
                        SolberenTs slot = new SolberenTs();
                        slot.name = (string)programme["name"];
                        slot.channel_name = (string)programme["channel_name"];
                        slot.start_time = (DateTime)programme["start_time"];
                        slot.end_time = (DateTime)programme["end_time"];
                        slot.duration = (string)programme["duration"];
                        slot.body = (string)programme["body"];
                        slot.tag = (string)programme["tag"];
                        slot.type = (string)programme["type"];
                        schedule.Add(slot);
                    }
                }
            }
            return schedule;
        }
    }
}
