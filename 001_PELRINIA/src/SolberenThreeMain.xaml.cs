/*
 * Shows one live channel. The constructor starts HLS playback of the URL it is given and calls
 * LoadSolberenLiveStreams. It then shows each sibling-channel button only if
 * SolberenStreams.SolberenStreamsList holds a stream with that exact title, and it loads today's
 * programme guide into a list view in the background. Channel buttons open that channel's page
 * with the matched stream's body, remove this page, and show a loading popup meanwhile. Guide rows
 * open a popup with the programme's name and start time. LiveStreamUrl is the state shared between
 * playback and the full-screen button.
 */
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
using MediaManager.Forms;
using MediaManager;
using MediaManager.Playback;
using System.Timers;
using MediaManager.Library;
using Newtonsoft.Json.Serialization;
using BottomBar.XamarinForms;
using Rg.Plugins.Popup.Extensions;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolberenThreeMain : BottomBarPage
    {
        /// <summary>
        /// Row colouring helper, built in the constructor from the three colours below and used as
        /// guide cells appear.
        /// </summary>
        ListViewAlternatingRowProcessor _listViewProcessor;
        /// <summary>
        /// Even rows get black at 10% alpha, odd rows stay transparent, and tapped is the colour
        /// given to the processor for tapped rows.
        /// </summary>
        Color even, odd, tapped;
        /// <summary>
        /// Set by the constructor and again by playvideo, and read by the full-screen button, so
        /// full screen opens whatever URL was last played.
        /// </summary>
        string LiveStreamUrl;
        public SolberenThreeMain(string SolberenThreeUrl)
        {
            even = Color.FromRgba(0, 0, 0, 0.1);
            odd = Color.Transparent;
            tapped = Color.FromHex("#4d6e7a");
            InitializeComponent();
            LiveStreamUrl = SolberenThreeUrl;
            // The status bar colour is set only when a platform implementation of IStatusBar is
            // registered; otherwise Get returns null and the step is skipped.
            IStatusBar StatusBar = DependencyService.Get<IStatusBar>();
            if (StatusBar != null)
                StatusBar.SetStatusBarColor(Color.FromHex("#202125"));


            LVSolmetorSchedule.ItemTapped += LVSolmetorSchedule_ItemTapped;
            // The guide is fetched off the UI thread, so the page is built without waiting for the
            // response, and a network or parse exception leaves the list empty.
            loadSchedule();
            // Cell_OnAppearing hands each appearing cell to this processor.
            _listViewProcessor = new ListViewAlternatingRowProcessor(even, odd, tapped);


            BtnFacebook.Clicked += BtnFacebook_Clicked;
            BtnTwitter.Clicked += BtnTwitter_Clicked;
            BtnInstagram.Clicked += BtnInstagram_Clicked;
            BtnYoutube.Clicked += BtnYoutube_Clicked;
            BtnFullScreen.Clicked += BtnFullScreen_Clicked;


            BtnSolberen1.Clicked += BtnSolberen1_Clicked;
            BtnSolberen2.Clicked += BtnSolberen2_Clicked;
            BtnSolberen4.Clicked += BtnSolberen4_Clicked;
            BtnSolberen5.Clicked += BtnSolberen5_Clicked;
            BtnSolberen6.Clicked += BtnSolberen6_Clicked;



            // The button visibility below reads SolberenStreams.SolberenStreamsList, not the list
            // returned here.
            LoadSolberenLiveStreams();
            // playvideo is async void, so the constructor continues to the button setup while the
            // media item is still being created and started.
            playvideo(LiveStreamUrl);
            
            // Each query keeps every stream whose title matches exactly, case included, so
            // duplicates are allowed and only an empty result hides the button.
            List<SolberenStream> Solberen1 = (from x in SolberenStreams.SolberenStreamsList where x.title == "Solberen 1" select x).ToList();
            List<SolberenStream> Solberen2 = (from x in SolberenStreams.SolberenStreamsList where x.title == "Solberen 2" select x).ToList();
            List<SolberenStream> Solberen4 = (from x in SolberenStreams.SolberenStreamsList where x.title == "Solberen 4" select x).ToList();
            List<SolberenStream> Solberen5 = (from x in SolberenStreams.SolberenStreamsList where x.title == "Solberen 5" select x).ToList();
            List<SolberenStream> Solberen6 = (from x in SolberenStreams.SolberenStreamsList where x.title == "Solberen 6" select x).ToList();

            // Each if/else pair sets IsVisible to Count > 0. For example, a list with no "Solberen
            // 4" entry hides BtnSolberen4, so its handler cannot be reached from the page.
            if (Solberen1.Count > 0)
            {
                BtnSolberen1.IsVisible = true;
            }
            else
            {
                BtnSolberen1.IsVisible = false;
            }
            if (Solberen2.Count > 0)
            {
                BtnSolberen2.IsVisible = true;
            }
            else
            {
                BtnSolberen2.IsVisible = false;
            }
            if (Solberen4.Count > 0)
            {
                BtnSolberen4.IsVisible = true;
            }
            else
            {
                BtnSolberen4.IsVisible = false;
            }
            if (Solberen5.Count > 0)
            {
                BtnSolberen5.IsVisible = true;
            }
            else
            {
                BtnSolberen5.IsVisible = false;
            }
            if (Solberen6.Count > 0)
            {
                BtnSolberen6.IsVisible = true;
            }
            else
            {
                BtnSolberen6.IsVisible = false;
            }
        }

        /// <summary>
        /// The second argument passes this channel's label along with the stream URL.
        /// </summary>
        private async void BtnFullScreen_Clicked(object sender, EventArgs e)
        {
            // This page is removed once the full-screen player is pushed, so going back from the
            // player does not return here.
            await Navigation.PushAsync(new SolmetorFullScreenVideo(LiveStreamUrl, "SOLBEREN3"));
            Navigation.RemovePage(this);
        }

        private async void BtnSolberen6_Clicked(object sender, EventArgs e)
        {
            // The loading popup is pushed first and popped only after the new page is on the stack
            // and this page is removed, so it covers the whole page switch.
            await Navigation.PushPopupAsync(new Loading(), true);
            List<SolberenStream> Solberen6 = (from x in SolberenStreams.SolberenStreamsList where x.title == "Solberen 6" select x).ToList();

            // The handler takes the first match, relying on the same title lookup that made the
            // button visible. The stream's body is converted to a string and becomes the new
            // page's stream URL.
            await Navigation.PushAsync(new SolberenSixMain(Solberen6[0].body.ToString()));
            Navigation.RemovePage(this);

            await Navigation.PopPopupAsync(true);
        }

        private async void BtnSolberen5_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading(), true);
            List<SolberenStream> Solberen5 = (from x in SolberenStreams.SolberenStreamsList where x.title == "Solberen 5" select x).ToList();

            // Same sequence as the Solberen 6 button, keyed on the title "Solberen 5".
            await Navigation.PushAsync(new SolberenFiveMain(Solberen5[0].body.ToString()));
            Navigation.RemovePage(this);

            await Navigation.PopPopupAsync(true);
        }

        private async void BtnSolberen4_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading(), true);
            List<SolberenStream> Solberen4 = (from x in SolberenStreams.SolberenStreamsList where x.title == "Solberen 4" select x).ToList();

            // Same sequence, keyed on "Solberen 4".
            await Navigation.PushAsync(new SolberenFourMain(Solberen4[0].body.ToString()));
            Navigation.RemovePage(this);

            await Navigation.PopPopupAsync(true);
        }

        private async void BtnSolberen2_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading(), true);
            List<SolberenStream> Solberen2 = (from x in SolberenStreams.SolberenStreamsList where x.title == "Solberen 2" select x).ToList();

            // Same sequence, keyed on "Solberen 2".
            await Navigation.PushAsync(new SolberenTwoMain(Solberen2[0].body.ToString()));
            Navigation.RemovePage(this);

            await Navigation.PopPopupAsync(true);
        }

        private async void BtnSolberen1_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading(), true);
            List<SolberenStream> Solberen1 = (from x in SolberenStreams.SolberenStreamsList where x.title == "Solberen 1" select x).ToList();

            // Same sequence, keyed on "Solberen 1".
            await Navigation.PushAsync(new SolberenOneMain(Solberen1[0].body.ToString()));
            Navigation.RemovePage(this);
            
            await Navigation.PopPopupAsync(true);
        }

        private async void BtnYoutube_Clicked(object sender, EventArgs e)
        {
            // Unlike the channel buttons, the social media buttons keep this page on the stack, so
            // going back returns here. The string selects which service page is shown.
            await Navigation.PushAsync(new SolberenSocialMedia("Youtube"));

        }

        private async void BtnInstagram_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SolberenSocialMedia("Instagram"));

        }

        private async void BtnTwitter_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SolberenSocialMedia("Twitter"));
        }

        private async void BtnFacebook_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SolberenSocialMedia("Facebook"));

        }

        private async void playvideo(string url)
        {
            // The URL is stored before any await, so full screen uses the new URL even while
            // playback is still starting.
            LiveStreamUrl = url;
            IMediaItem item = await CrossMediaManager.Current.Extractor.CreateMediaItem(url);

            // The type is forced to HLS rather than left to whatever the extractor detected.
            item.MediaType = MediaType.Hls;
            item.Title = "Solberen Three";
            item.Artist = "Solberen Three Live..";

            // The current item is stopped before the new item plays, so only one stream is open
            // at a time.
            await CrossMediaManager.Current.Stop();

            await CrossMediaManager.Current.Play(item);
            // The view is bound to the item only after Play has been awaited.
            VideoView.Source = item;
        }

        private async void LVSolmetorSchedule_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped item is cast with as, so the popup receives the name and start_time of
            // the guide row that was tapped.
            var content = e.Item as SolberenTs;
            await Navigation.PushPopupAsync(new SolberenPopup(content.name, content.start_time), true);
        }

        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            _listViewProcessor.SetBackColor(sender);
        }
        /// <summary>
        /// Static, and touches no page state, so it can be called without an instance. It returns a
        /// new list on each call.
        /// </summary>
        public static List<SolberenStream> LoadSolberenLiveStreams()
        {

            List<SolberenStream> streams = new List<SolberenStream>();
            // The request blocks the calling thread, and a non-success status throws a
            // WebException from GetResponse, which gives an empty list.
            var request = (HttpWebRequest)WebRequest.Create("http://media-admin.example/solberen/json/alkasslive.json");
            request.Method = "GET";
            // Failures while fetching or reading the response are caught here. JSON errors,
            // however, come from DeserializeObject after the try, so they reach the caller.
            request.Accept = "application/json; charset=utf-8";
            string json;
            try
            {
                HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse();
                using (StreamReader reader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    json = reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return streams;
            }

            // The body is expected to be a JSON array of objects. Each object's keys are read
            // through dynamic indexing and converted to the SolberenStream field types on
            // assignment.
            dynamic entries = JsonConvert.DeserializeObject(json);
            foreach (var entry in entries)
            {
                SolberenStream stream = new SolberenStream();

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
                // Task.Run runs getInfo on a thread-pool thread. The await resumes here to set
                // ItemsSource. Any exception thrown inside getInfo is rethrown at the await and
                // swallowed below, so the list stays unset.
                LVSolmetorSchedule.ItemsSource = await Task.Run(() => getInfo());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on a background thread and does no error handling, so every failure goes to
        /// loadSchedule's catch.
        /// </summary>
        List<SolberenTs> getInfo()
        {
            List<SolberenTs> schedule = new List<SolberenTs>();
            // The date parameter is the device's local date as year-month-day, so the guide
            // follows the device's day boundary.
            var request = (HttpWebRequest)WebRequest.Create("http://www.solberen.net/ios/tvguide.aspx?cid=3&date=" + DateTime.Today.ToString("yyyy-MM-dd"));
            request.Method = "GET";
            request.Accept = "application/json charset=utf-8";
            HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse();
            string json;
            using (StreamReader reader = new StreamReader(httpResponse.GetResponseStream()))
            {
                json = reader.ReadToEnd();
            }
            // The guide is read as data[*]["9"][*][*]. Each entry under "data" holds key "9",
            // whose children are groups, and each group's children are programmes. All programmes
            // are flattened into one list in document order.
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
                        // An explicit DateTime cast on a JToken accepts a date token or a parsable
                        // date string. Anything else throws, which discards the whole schedule,
                        // not just that row.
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
            // Returns the flattened list. Its order is the order in the response, not sorted by
            // start_time.
            return schedule;
        }

    }
}
