/*
 * Plays a live stream URL in the shared media player and shows today's programme guide in a list.
 * It also opens other channel pages and social media pages. The constructor connects the button
 * handlers, starts the guide fetch in the background and starts playback. It then shows each
 * channel button only when SolberenStreams.SolberenStreamsList has an entry with that exact title.
 * A channel button shows a loading popup, pushes the chosen channel's page with that entry's body,
 * removes this page and then closes the popup, so the stack holds one channel page at a time.
 */
using BottomBar.XamarinForms;
using MediaManager;
using MediaManager.Playback;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Button = Xamarin.Forms.Button;
using System.IO;
using MediaManager.Queue;
using MediaManager.Forms;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolberenFourMain : BottomBarPage
    {
        /// <summary>
        /// Alternating row backgrounds given to the row processor: even rows get black at 10%
        /// alpha, odd rows stay clear, and the tapped colour marks a selected row.
        /// </summary>
        Color even = Color.FromRgba(0, 0, 0, .1);  
        Color odd = Color.Transparent;  
		Color tapped = Color.FromHex("#4d6e7a"); 
        ListViewAlternatingRowProcessor _listViewProcessor;
        /// <summary>
        /// Set by the constructor and again by playvideo; the full-screen button passes this value
        /// on.
        /// </summary>
        string LiveStreamUrl;
        public SolberenFourMain(string SolberenFourUrl)
        {
            
            InitializeComponent();
            LiveStreamUrl = SolberenFourUrl;
            
            // The null-conditional call skips status bar colouring on platforms where no
            // IStatusBar implementation is registered.
            IStatusBar statusBar = DependencyService.Get<IStatusBar>();
            statusBar?.SetStatusBarColor(System.Drawing.Color.FromArgb(32, 33, 37));
            
            LVSolmetorSchedule.ItemTapped += LVSolmetorSchedule_ItemTapped;

            // The schedule is fetched off the UI thread, so the page is built without waiting for
            // the guide request.
            loadSchedule();
            
            


            // Cell_OnAppearing relies on this processor, which is created after the schedule fetch
            // has started.
            _listViewProcessor = new ListViewAlternatingRowProcessor(even, odd, tapped);
            
            BtnFacebook.Clicked += BtnFacebook_Clicked;
            BtnTwitter.Clicked += BtnTwitter_Clicked;
            BtnInstagram.Clicked += BtnInstagram_Clicked;
            BtnYoutube.Clicked += BtnYoutube_Clicked;
            BtnFullScreen.Clicked += BtnFullScreen_Clicked;

            // No Solberen 4 button is wired here, so only the other five channels can be reached
            // from this page.
            BtnSolberen1.Clicked += BtnSolberen1_Clicked;
            BtnSolberen3.Clicked += BtnSolberen3_Clicked;
            BtnSolberen2.Clicked += BtnSolberen2_Clicked;
            BtnSolberen5.Clicked += BtnSolberen5_Clicked;
            BtnSolberen6.Clicked += BtnSolberen6_Clicked;
            LoadSolberenLiveStreams();
            // playvideo is async void, so the constructor returns before the player has loaded the
            // stream.
            playvideo(LiveStreamUrl);
            // Matching uses exact, case-sensitive string equality on the title, so "solberen 3"
            // would not match and its button would stay hidden.
            var Solberen3 = (SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 3")).ToList();
            var Solberen1 = (SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 1")).ToList();
            var Solberen2 = (SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 2")).ToList();
            var Solberen5 = (SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 5")).ToList();
            var Solberen6 = (SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 6")).ToList();

            // Each button's visibility depends only on whether its title matched at least one
            // entry. It is set once here and is not refreshed later.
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
            if (Solberen3.Count > 0)
            {
                BtnSolberen3.IsVisible = true;
            }
            else
            {
                BtnSolberen3.IsVisible = false;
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
        /// Passes the current stream URL together with a fixed channel tag to the full-screen page.
        /// </summary>
        private async void BtnFullScreen_Clicked(object sender, EventArgs e)
        {
            // This page is removed once the full-screen page is pushed, so going back from full
            // screen does not return to this instance.
            await this.Navigation.PushAsync(new SolmetorFullScreenVideo(LiveStreamUrl, "SOLBEREN4"));
            this.Navigation.RemovePage(this);
        }

        private async void BtnSolberen6_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            var Solberen6 = (SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 6")).ToList();
            // Indexing [0] relies on the button having been shown only when a "Solberen 6" entry
            // existed at construction; an empty match here throws.
            await Navigation.PushAsync(new SolberenSixMain(Solberen6[0].body.ToString()));
            this.Navigation.RemovePage(this);
            // The loading popup stays up while the next page is pushed and this one is removed,
            // and it is closed last.
            await Navigation.PopPopupAsync();
        }

        /// <summary>
        /// Works the same way as the Solberen 6 handler but uses the "Solberen 5" entry and its
        /// page, and it has the same reliance on a match existing.
        /// </summary>
        private async void BtnSolberen5_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            var Solberen5 = (SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 5")).ToList();
            await Navigation.PushAsync(new SolberenFiveMain(Solberen5[0].body.ToString()));
            this.Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

        private async void BtnSolberen2_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            var Solberen2 = (SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 2")).ToList();
            await Navigation.PushAsync(new SolberenTwoMain(Solberen2[0].body.ToString()));
            this.Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

        private async void BtnSolberen3_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            var Solberen3 = (SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 3")).ToList();
            await Navigation.PushAsync(new SolberenThreeMain(Solberen3[0].body.ToString()));
            this.Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

        private async void BtnSolberen1_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            var Solberen1 = (SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 1")).ToList();
            await Navigation.PushAsync(new SolberenOneMain(Solberen1[0].body.ToString()));
            this.Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

        /// <summary>
        /// The social pages are pushed without removing this page, so going back from them returns
        /// here with playback set up as before.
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
        /// Turns the URL into a media item through the library's extractor. It then forces the type
        /// to DASH and sets fixed title and artist text for the player's display.
        /// </summary>
        private async void playvideo(string url)
        {
            LiveStreamUrl = url;
            var item = await CrossMediaManager.Current.Extractor.CreateMediaItem(url);

            item.MediaType = MediaManager.Library.MediaType.Dash;
            item.Title = "Solberen Four";
            item.Artist = "Solberen Four Live..";
            // The shared player is stopped before the new item is played, so the item starts on a
            // player that holds no earlier stream.
            await CrossMediaManager.Current.Stop();
            await CrossMediaManager.Current.Play(item);
            // The view is given the item only after Play has been awaited, so it attaches to an
            // item that is already playing.
            this.VideoView.Source = item;
        }

        private async void LVSolmetorSchedule_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Tapped items that are not SolberenTs give null here.
            SolberenTs content = e.Item as SolberenTs;
            // Opens a popup showing the tapped programme's name and start time.
            await Navigation.PushPopupAsync(new SolberenPopup(content.name, content.start_time));
        }

        /// <summary>
        /// Runs for each cell as it appears, and the processor picks that cell's background from
        /// the colours set in the fields.
        /// </summary>
        void Cell_OnAppearing(object sender, EventArgs e)
        {
            _listViewProcessor.SetBackColor(sender);
        }


        /// <summary>
        /// Static, and shares nothing with the page instance. It builds a fresh list on every call
        /// and returns it.
        /// </summary>
        public static List<SolberenStream> LoadSolberenLiveStreams()
        {
            List<SolberenStream> streams = new List<SolberenStream>();

            // The request asks for JSON, and the response is read to the end as text before any
            // parsing.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://media-admin.example/channels/json/live.json");
            request.Method = "GET";
            request.Accept = "application/json; charset=utf-8";
            String json;
            // Synchronous call that blocks until the response arrives; network or HTTP errors
            // give an empty list.
            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    json = reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return streams;
            }
            // The response must be a top-level JSON array; each element becomes one SolberenStream
            // in the order received.
            dynamic entries = JsonConvert.DeserializeObject(json);
            // id, type_now and type_next are assigned straight from the dynamic tokens, so they
            // are converted to the property types at run time, while the other fields are cast to
            // string first.
            foreach (var entry in entries)
            {
                SolberenStream stream = new SolberenStream()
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
            // Parse errors after the download are not caught, so unlike network errors they reach
            // the caller.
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
                // Task.Run keeps the blocking request off the UI thread. The await then resumes on
                // the page's context, so ItemsSource is set there. The empty catch also swallows
                // JSON and date-conversion errors from getInfo.
                LVSolmetorSchedule.ItemsSource = await Task.Run(() => getInfo());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on a worker thread through loadSchedule. It has no error handling of its own, so
        /// any failure ends the whole fetch and no partial list is returned.
        /// </summary>
        private List<SolberenTs> getInfo()
        {
            List<SolberenTs> schedule = new List<SolberenTs>();
            // The date parameter is today's local date as a four-digit year, two-digit month and
            // two-digit day separated by hyphens. The cid parameter is fixed at 4.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://www.tv-guide.example/ios/tvguide.aspx?cid=4&date=" + DateTime.Today.ToString("yyyy-MM-dd"));
            request.Method = "GET";
            request.Accept = "application/json charset=utf-8";
            String json;
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                json = reader.ReadToEnd();
            }
            // Expects a JSON object with a "data" token. Each item under it must have a "9" key
            // whose children are groups of programme objects.
            var guide = JObject.Parse(json);
            // The schedule is flattened across all three levels. For example, if one data entry's
            // "9" holds two groups of three programmes each, six slots are added in that order.
            foreach (var entry in guide.SelectToken("data"))
            {
                foreach (var group in entry["9"].ToList())
                {
                    foreach (var programme in group.ToList())
                    {
                        SolberenTs slot = new SolberenTs();
                        slot.name = (string)programme["name"];
                        slot.channel_name = (string)programme["channel_name"];
                        // The DateTime casts throw on a missing or unparseable time, and that one
                        // bad programme leaves the whole guide list unset.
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
            // Slots keep the order of the response. No sorting or filtering by time is done, so
            // the list shows every programme the guide returned for the day.
            return schedule;
        }
    }
}
