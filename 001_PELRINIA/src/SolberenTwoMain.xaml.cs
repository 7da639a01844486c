/*
 * Runs the player page for one live channel. It plays an HLS stream from the URL it is given,
 * fills a list with today's programme guide, and offers buttons that lead to the sibling channel
 * pages and the social media pages. The constructor wires every button, starts the guide download
 * without waiting for it, and starts playback. It shows each sibling channel button only when the
 * shared stream list holds an entry with that exact title. Going to a sibling channel or to full
 * screen replaces this page on the navigation stack, while social media pages are pushed on top of
 * it. LiveStreamUrl holds the stream now playing and is what the full-screen button passes on.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using BottomBar.XamarinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolberenTwoMain : BottomBarPage
    {
        /// <summary>
        /// Shades each schedule cell as it appears. It is used only by Cell_OnAppearing, so it must
        /// exist before the list shows any rows.
        /// </summary>
        private ListViewAlternatingRowProcessor _listViewProcessor;
        /// <summary>
        /// Set by the constructor and again by playvideo, so it always names the stream last handed
        /// to the player.
        /// </summary>
        string LiveStreamUrl;
        /// <summary>
        /// The page takes its live stream URL from the caller and downloads today's guide off the
        /// UI thread, without holding up the constructor.
        /// </summary>
        public SolberenTwoMain(string SolberenTwoUrl)
        {
            InitializeComponent();
            this.LiveStreamUrl = SolberenTwoUrl;
            // The null-conditional call makes this a no-op on platforms where no IStatusBar
            // implementation is registered.
            DependencyService.Get<IStatusBar>()?.SetStatusBarColor(System.Drawing.Color.FromArgb(32, 33, 37));

            // Even rows get black at 10% opacity, odd rows stay transparent, and tapped rows take
            // the fixed hex colour; all three go to the row processor below.
            Color even = Color.FromRgba(0, 0, 0, 0.1);
            Color odd = Color.Transparent;
            Color tapped = Color.FromHex("#4d6e7a");

          
            LVSolmetorSchedule.ItemTapped +=LVSolmetorSchedule_ItemTapped;
            // getInfo makes a blocking HTTP request, so loadSchedule runs it off the UI thread. A
            // failed request or bad JSON leaves the list empty.
            loadSchedule();
            // loadSchedule sets ItemsSource only after its await, so the list is not given rows
            // before this line runs, even though the download starts earlier.
            _listViewProcessor = new ListViewAlternatingRowProcessor(even, odd, tapped);
            BtnFacebook.Clicked += BtnFacebook_Clicked;
            BtnTwitter.Clicked += BtnTwitter_Clicked;
            BtnInstagram.Clicked += BtnInstagram_Clicked;
            BtnYoutube.Clicked += BtnYoutube_Clicked;
            BtnFullScreen.Clicked += BtnFullScreen_Clicked;
            BtnSolberen1.Clicked += BtnSolberen1_Clicked;
            BtnSolberen3.Clicked += BtnSolberen3_Clicked;
            BtnSolberen4.Clicked += BtnSolberen4_Clicked;
            BtnSolberen5.Clicked += BtnSolberen5_Clicked;
            BtnSolberen6.Clicked += BtnSolberen6_Clicked;

            LoadSolberenLiveStreams();
            playvideo(LiveStreamUrl);


            // Each query keeps the entries whose title matches exactly. "Solberen 2" is not looked
            // up because this page is that channel.
            var Solberen3 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 3").ToList();
            var Solberen1 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 1").ToList();
            var Solberen4 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 4").ToList();
            var Solberen5 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 5").ToList();
            var Solberen6 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 6").ToList();

            // A button is shown only when its title has at least one entry. The click handlers
            // index the first match, so a visible button always has an entry to use.
            if (Solberen1.Count > 0)
            {
                BtnSolberen1.IsVisible = true;
            }
            else
            {
                BtnSolberen1.IsVisible = false;
            }

            if (Solberen3.Count > 0)
            {
                BtnSolberen3.IsVisible = true;
            }
            else
            {
                BtnSolberen3.IsVisible = false;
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

        private async void BtnFullScreen_Clicked(object sender, EventArgs e)
        {
            // This page is removed once the full-screen page is pushed, so going back from full
            // screen does not return here. The full-screen page gets the same URL and the label
            // "SOLBEREN2".
            await Navigation.PushAsync(new SolmetorFullScreenVideo(LiveStreamUrl, "SOLBEREN2"));
            this.Navigation.RemovePage(this);

        }


        /// <summary>
        /// Shows the loading popup, opens the channel page with the body of the first "Solberen 6"
        /// entry, drops this page from the stack, then closes the popup. The new page is pushed
        /// before this one is removed, so the stack never empties.
        /// </summary>
        private async void BtnSolberen6_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new SolberenSixMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 6").ToList()[0].body.ToString()));
            this.Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();


        }

        /// <summary>
        /// Same sequence as the Solberen 6 handler, using the first "Solberen 5" entry's body.
        /// </summary>
        private async void BtnSolberen5_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new SolberenFiveMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 5").ToList()[0].body.ToString()));
            this.Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();

        }

        /// <summary>
        /// Same sequence as the Solberen 6 handler, using the first "Solberen 4" entry's body.
        /// </summary>
        private async void BtnSolberen4_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new SolberenFourMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 4").ToList()[0].body.ToString()));
            this.Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();

        }

        /// <summary>
        /// Same sequence as the Solberen 6 handler, using the first "Solberen 3" entry's body.
        /// </summary>
        private async void BtnSolberen3_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new SolberenThreeMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 3").ToList()[0].body.ToString()));
            this.Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();

        }

        /// <summary>
        /// Same sequence as the Solberen 6 handler, using the first "Solberen 1" entry's body.
        /// </summary>
        private async void BtnSolberen1_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new SolberenOneMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 1").ToList()[0].body.ToString()));
            this.Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();

        }


        /// <summary>
        /// The social media pages are pushed over this page without removing it, so going back
        /// returns here while the stream keeps its state.
        /// </summary>
        private async void BtnYoutube_Clicked(object sender, EventArgs e)
        {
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

        /// <summary>
        /// This is async void, so the constructor does not wait for playback to start, and errors
        /// here do not reach the caller.
        /// </summary>
        private async void playvideo(string url)
        {
            LiveStreamUrl = url;
            // The extractor builds a media item from the URL. Its type is then forced to HLS
            // rather than left to detection.
            var item = await MediaManager.CrossMediaManager.Current.Extractor.CreateMediaItem(url);
            item.MediaType = MediaManager.Library.MediaType.Hls;
            item.Title = "Solberen Two";
            item.Artist = "Solberen Two Live..";
            // The current playback is stopped before the new item plays, so the previous stream
            // does not keep running alongside it.
            await MediaManager.CrossMediaManager.Current.Stop();
            await MediaManager.CrossMediaManager.Current.Play(item);
            // The view is bound to the item only after Play has been awaited.
            VideoView.Source = item;


        }

        private async void LVSolmetorSchedule_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped item is cast with "as", so anything that is not a SolberenTs becomes null
            // here.
            var content = e.Item as SolberenTs;
            // The popup gets the programme name and start time; the second argument asks for an
            // animated push.
            await Navigation.PushPopupAsync(new SolberenPopup(content.name, content.start_time), true);
        }


        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            // Each cell colours itself through the shared processor when it appears, which gives
            // the alternating row shading.
            _listViewProcessor.SetBackColor(sender);
        }

        /// <summary>
        /// This is static and blocking; network and HTTP errors give an empty list. The top-level
        /// JSON must be an array of objects. id,
        /// type_now and type_next are assigned as dynamic values without a string cast, so their
        /// runtime type follows the JSON token.
        /// </summary>
        public static List<SolberenStream> LoadSolberenLiveStreams()
        {
            List<SolberenStream> streams = new List<SolberenStream>();

            var request = (HttpWebRequest)WebRequest.Create("http://channel-admin.example/solberen/json/alkasslive.json");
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
                // Only the request and the read sit inside the try, so a body that is not valid
                // JSON still throws from DeserializeObject to the caller.
                return streams;
            }
            // The result is dynamic, so the indexers and casts below are bound at runtime.
            var entries = JsonConvert.DeserializeObject<dynamic>(json);

            foreach (var entry in entries)
            {

                // Each string cast of a missing key gives null rather than throwing, so entries
                // that lack fields are still added with empty members.
                SolberenStream stream = new SolberenStream
                {
                    id = entry["id"],

                    body = (string)entry["body"],
                    title = (string)entry["title"],
                    image = (string)entry["image"],
                    channel_name = (string)entry["channel_name"],
                    now = (string)entry["now"],
                    nowtime = (string)entry["nowtime"],

                    type_now = entry["type_now"],
                    next = (string)entry["next"],

                    nexttime = (string)entry["nexttime"],

                    type_next = entry["type_next"],
                };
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
        /// Runs on a thread-pool thread through loadSchedule and throws on any failure, which
        /// loadSchedule then swallows.
        /// </summary>
        List<SolberenTs> getInfo()
        {
            List<SolberenTs> schedule = new List<SolberenTs>();
            // The date parameter is the device's local date, formatted as a four-digit year, then
            // two-digit month and two-digit day, joined by hyphens.
            var request = (HttpWebRequest)WebRequest.Create("http://www.solberen.net/ios/tvguide.aspx?cid=2&date=" + DateTime.Today.ToString("yyyy-MM-dd"));
            request.Method = "GET";
            request.Accept = "application/json charset=utf-8";
            string json;
            // GetResponse throws for network errors and for non-success HTTP status codes, so the
            // parsing below runs only on a successful reply.
            var response = (HttpWebResponse)request.GetResponse();
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                json = reader.ReadToEnd();
            }
            JObject guide = JObject.Parse(json);
            // The response has to nest three levels deep: "data", then each entry's "9" member,
            // then the schedule objects inside each child. A missing "9" key or "data" member
            // throws.
            foreach (var entry in guide["data"])
            {

                // Each child of "9" is treated as a group, and the children of each group are read
                // as programme objects.
                foreach (var group in entry["9"].ToList())
                {

                    foreach (var programme in group.ToList())
                    {
                        
                            SolberenTs slot = new SolberenTs();
                            slot.name = (string)programme["name"];
                            slot.channel_name = (string)programme["channel_name"];
                            // The DateTime casts need start_time and end_time to be present and
                            // convertible. If one programme lacks them, the whole guide is lost,
                            // because the exception discards the list built so far.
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

            // Programmes keep the order they had in the response; nothing here sorts them by start
            // time.
            return schedule;
        }
    }
}
