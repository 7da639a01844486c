/*
 * Runs the main live-channel page. The constructor wires the list and button handlers, starts
 * downloading the schedule in the background, fetches the stream catalogue synchronously and
 * starts playing the URL it was given. Sister-channel buttons appear only when the shared
 * catalogue has a matching title. Clicking one replaces this page on the navigation stack with
 * that channel's page, built from the entry's body. The day's programme guide is read by getInfo
 * on a worker thread and bound to the list, and an alternating-row processor colours each row as
 * its cell appears.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using BottomBar.XamarinForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MediaManager;
using MediaManager.Library;
using System.IO;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolberenOneMain : BottomBarPage
    {
        #region global variables
        /// <summary>
        /// Created in the constructor with the even, odd and tapped colours, then used by
        /// Cell_OnAppearing to colour each row as it appears.
        /// </summary>
        private ListViewAlternatingRowProcessor _listViewProcessor;
        #endregion
        #region live video
        /// <summary>
        /// Holds the URL currently playing. It is set from the constructor argument and again by
        /// playvideo, then handed to the full-screen page.
        /// </summary>
        string LiveStreamUrl;
        #endregion
        #region Page Events
        public SolberenOneMain(string SolberenOneUrl)
        {
            #region listviewItems colors
            // Even rows get black at 10% alpha, a faint shade over the background, while odd rows
            // stay transparent.
            var even = Color.FromRgba(0, 0, 0, .1);
            var odd = Color.Transparent;
            var tapped = Color.FromHex("#4d6e7a");
            #endregion
            // Must run before any named control such as LVSolmetorSchedule or the buttons is
            // touched, because it creates those fields.
            InitializeComponent();
            #region vidoe intial
            LiveStreamUrl = SolberenOneUrl;
            #endregion
            #region colors
            // The null-conditional call skips the status bar colour on a platform that registers
            // no IStatusBar implementation.
            DependencyService.Get<IStatusBar>()?.SetStatusBarColor(Color.FromHex("#202125"));
            #endregion

            #region tv schedule events
            LVSolmetorSchedule.ItemTapped += LVSolmetorSchedule_ItemTapped;
            // Assigning ItemsSource replaces the SolmetorSchedule binding declared in XAML. The
            // guide is requested off the UI thread, so the constructor does not wait for it.
            loadSchedule();
            _listViewProcessor = new ListViewAlternatingRowProcessor(even, odd, tapped);
            #endregion
            #region buttons events
            BtnFacebook.Clicked += BtnFacebook_Clicked;
            BtnTwitter.Clicked += BtnTwitter_Clicked;
            BtnInstagram.Clicked += BtnInstagram_Clicked;
            BtnYoutube.Clicked += BtnYoutube_Clicked;
            BtnFullScreen.Clicked += BtnFullScreen_Clicked;
            BtnSolberen2.Clicked += BtnSolberen2_Clicked;
            BtnSolberen3.Clicked += BtnSolberen3_Clicked;
            BtnSolberen4.Clicked += BtnSolberen4_Clicked;
            BtnSolberen5.Clicked += BtnSolberen5_Clicked;
            BtnSolberen6.Clicked += BtnSolberen6_Clicked;
            #endregion

            #region linksWork
            // A synchronous network call, so the constructor waits here and playback below starts
            // only after the request finishes or fails.
            LoadSolberenLiveStreams();
            // playvideo is async void, so the constructor returns without waiting for extraction
            // or playback, and an exception inside it is not caught here.
            playvideo(LiveStreamUrl);
            #endregion

            #region check buttons
            // Each sister-channel button is shown only when SolberenStreams.SolberenStreamsList has at
            // least one entry with the exact, case-sensitive matching title.
            var Solberen3 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 3").ToList();
            var Solberen2 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 2").ToList();
            var Solberen4 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 4").ToList();
            var Solberen5 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 5").ToList();
            var Solberen6 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 6").ToList();
            #region solberen 2
            // For example, a list holding one item titled "Solberen 2" shows BtnSolberen2, while a
            // title of "solberen 2" does not match and the button stays hidden.
            if (Solberen2.Count > 0)
            {
                BtnSolberen2.IsVisible = true;
            }
            else
            {
                BtnSolberen2.IsVisible = false;
            }

            #endregion
            #region solberen 3
            if (Solberen3.Count > 0)
            {
                BtnSolberen3.IsVisible = true;
            }
            else
            {
                BtnSolberen3.IsVisible = false;
            }

            #endregion
            #region solberen 4
            if (Solberen4.Count > 0)
            {
                BtnSolberen4.IsVisible = true;
            }
            else
            {
                BtnSolberen4.IsVisible = false;
            }
            #endregion 
            #region solberen 5
            if (Solberen5.Count > 0)
            {
                BtnSolberen5.IsVisible = true;
            }
            else
            {
                BtnSolberen5.IsVisible = false;
            }
            #endregion
            #region solberen 6
            if (Solberen6.Count > 0)
            {
                BtnSolberen6.IsVisible = true;
            }
            else
            {
                BtnSolberen6.IsVisible = false;
            }
            #endregion
            #endregion
        }

        private async void BtnFullScreen_Clicked(object sender, EventArgs e)
        {
            // This page leaves the navigation stack once the full-screen page is pushed, so
            // going back from full screen does not return to this instance.
            await Navigation.PushAsync(new SolmetorFullScreenVideo(LiveStreamUrl, "SOLBEREN1"));
            Navigation.RemovePage(this);
        }

        /// <summary>
        /// All five channel handlers follow one order: a Loading popup covers the switch, the new
        /// page is pushed, this page is removed only after the push so the stack is never empty,
        /// and then the popup is dismissed.
        /// </summary>
        private async void BtnSolberen6_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            // Index 0 throws when the list has no "Solberen 6" entry. The constructor hides this
            // button in that case, so a click is only reachable if the entry existed at
            // construction time.
            await Navigation.PushAsync(new SolberenSixMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 6").ToList()[0].body.ToString()));
            Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

        private async void BtnSolberen5_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            // Same flow as the Solberen 6 handler, with the "Solberen 5" entry's body as the new
            // page's argument.
            await Navigation.PushAsync(new SolberenFiveMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 5").ToList()[0].body.ToString()));
            Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }
        private async void BtnSolberen4_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new SolberenFourMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 4").ToList()[0].body.ToString()));
            Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

        private async void BtnSolberen3_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new SolberenThreeMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 3").ToList()[0].body.ToString()));
            Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

        private async void BtnSolberen2_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new SolberenTwoMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 2").ToList()[0].body.ToString()));
            Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

        /// <summary>
        /// Social pages are pushed on top of this page without removing it, so going back returns
        /// to this instance.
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
        /// Replaces whatever the shared CrossMediaManager player holds with the given URL, marked
        /// as a DASH stream whatever its real format.
        /// </summary>
        async private void playvideo(string url)
        {
            // Stored first, so LiveStreamUrl changes even if extraction or playback later throws.
            LiveStreamUrl = url;
            // Extraction is awaited before Stop, so the old stream keeps playing until the new
            // item is ready.
            var media = await CrossMediaManager.Current.Extractor.CreateMediaItem(url);
            media.MediaType = MediaType.Dash;
            media.Title = "Solberen One";
            media.Artist = "Solberen One Live..";

            // The shared player is stopped before the new item plays, so the previous stream does
            // not keep playing alongside the new one.
            await CrossMediaManager.Current.Stop();

            await CrossMediaManager.Current.Play(media);
            // The view is pointed at the item only after Play is awaited, so it shows the stream
            // the player is already running.
            VideoView.Source = media;
        }
        private async void LVSolmetorSchedule_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var content = e.Item as SolberenTs;
            // The tapped item is cast with 'as', so this line assumes the bound item is a
            // SolberenTs.
            await Navigation.PushPopupAsync(new SolberenPopup(content.name, content.start_time));
        }
        void Cell_OnAppearing(object sender, EventArgs e)
        {
            // Passes the appearing cell to the shared processor, which picks its background from
            // the even, odd and tapped colours.
            _listViewProcessor.SetBackColor(sender);
        }

        #endregion

        #region functions
        /// <summary>
        /// This is a synchronous GET, so it blocks the caller. Network and HTTP errors give an
        /// empty list; JSON errors propagate as exceptions. The body is expected to be a JSON array of stream objects.
        /// </summary>
        public static List<SolberenStream> LoadSolberenLiveStreams()
        {
            // The catch below returns this list unchanged, so a caller cannot tell a failed
            // request from an empty catalogue.
            var streams = new List<SolberenStream>();
            var request = (HttpWebRequest)WebRequest.Create("https://streams-admin.example/solberen/json/alkasslive.json");
            request.Method = "GET";
            request.Accept = "application/json; charset=utf-8";
            string json;
            try
            {
                HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse();
                using (var reader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    json = reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                // This catch covers only the request and the read; parsing below sits outside it.
                return streams;
            }
            // Parsed as dynamic, so each entry's members are looked up at run time, and a missing
            // key gives null for the string-cast fields.
            dynamic entries = JsonConvert.DeserializeObject(json);

            foreach (var entry in entries)
            {
                SolberenStream stream = new SolberenStream();
                {
                    // id, type_now and type_next are assigned without a string cast, so their
                    // conversion depends on the declared field types in SolberenStream.
                    stream.id = entry["id"];
                    stream.body = (string)entry["body"];
                    stream.title = (string)entry["title"];
                    stream.image = (string)entry["image"];
                    stream.channel_name = (string)entry["channel_name"];
                    stream.now = (string)entry["now"];
                    stream.nowtime = (string)entry["nowtime"];
                    stream.type_now = entry["type_now"];
                    stream.next = (string)entry["next"];
                    stream.nexttime = (string)entry["nexttime"];
                    stream.type_next = entry["type_next"];
                }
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
                // Task.Run moves the blocking getInfo off the UI thread, and the await resumes on
                // the UI thread to set ItemsSource. Any exception from getInfo comes out at this
                // await.
                LVSolmetorSchedule.ItemsSource = await Task.Run(() => getInfo());
            }
            catch (Exception)
            {
            }
        }

        List<SolberenTs> getInfo()
        {

            var schedule = new List<SolberenTs>();
            // The cid value is fixed and the date is the device's local date formatted
            // year-month-day, so the guide covers only the current calendar day.
            var request = (HttpWebRequest)WebRequest.Create("https://tvguide.example/ios/tvguide.aspx?cid=1&date=" + DateTime.Today.ToString("yyyy-MM-dd"));
            request.Method = "GET";
            request.Accept = "application/json charset=utf-8";
            // There is no try here, so a network or HTTP error throws out through Task.Run to
            // loadSchedule.
            HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse();
            string json;
            using (var reader = new StreamReader(httpResponse.GetResponseStream()))
            {
                json = reader.ReadToEnd();
            }
            JObject guide = JObject.Parse(json); //parse JSON string to JObject
            // The guide is read three levels deep: each element of data, its "9" member, then each
            // group inside that. Every innermost token becomes one SolberenTs. A missing data or
            // "9" member makes the enumeration throw.
            foreach (var entry in guide["data"])
            {
                foreach (var group in entry["9"].ToList())
                {
                    foreach (var programme in group.ToList())
                    {
                        SolberenTs slot = new SolberenTs();
                        slot.name = (string)programme["name"];
                        slot.channel_name = (string)programme["channel_name"];
                        // The DateTime casts throw on a missing or unparseable time. Because the
                        // list is returned only at the end, that discards the whole schedule, not
                        // just this slot.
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
        #endregion
    }
}
