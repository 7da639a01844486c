using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using MediaManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Application;
using Newtonsoft.Json.Converters;
using BottomBar.XamarinForms;

namespace PELRINIA {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolberenSixMain : BottomBarPage {
        private readonly ListViewAlternatingRowProcessor _listViewProcessor;
        private string LiveStreamUrl;

        public SolberenSixMain(string SolberenSixUrl) {

            InitializeComponent();
            LiveStreamUrl = SolberenSixUrl;
            // The status bar colour is set only when the platform registers an IStatusBar service,
            // because ?. skips the call otherwise.
            Xamarin.Forms.DependencyService.Get<IStatusBar>()?.SetStatusBarColor(Color.FromHex("#202125"));
            LVSolmetorSchedule.ItemTapped += LVSolmetorSchedule_ItemTapped;
            // The schedule is fetched off the UI thread, so the page appears without waiting for
            // the request.
            loadSchedule();

            var even = Color.FromRgba(0, 0, 0, 0.1);
            var odd = Color.Transparent;
            var tapped = Color.FromHex("#4d6e7a");

            // Rows alternate between a faint black tint and transparent, and the tapped colour
            // marks the selected row.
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
            BtnSolberen2.Clicked += BtnSolberen2_Clicked;

            // The live-stream request runs before playback starts, so a slow response delays the
            // video too.
            LoadSolberenLiveStreams();
            playvideo(LiveStreamUrl);

            // Each lookup is matched by stream title. Visibility comes from
            // SolberenStreams.SolberenStreamsList, so a button shows only when that list has an
            // entry with the exact, case-sensitive title.
            List<SolberenStream> Solberen3 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 3").ToList();
            List<SolberenStream> Solberen1 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 1").ToList();
            List<SolberenStream> Solberen2 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 2").ToList();
            List<SolberenStream> Solberen4 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 4").ToList();
            List<SolberenStream> Solberen5 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 5").ToList();
            
            if (Solberen1.Count > 0) {
                BtnSolberen1.IsVisible = true;
            } else {
                BtnSolberen1.IsVisible = false;
            }
            if (Solberen2.Count > 0) {
                BtnSolberen2.IsVisible = true;
            } else {
                BtnSolberen2.IsVisible = false;
            }
            if (Solberen3.Count > 0) {
                BtnSolberen3.IsVisible = true;
            } else {
                BtnSolberen3.IsVisible = false;
            }
            if (Solberen4.Count > 0) {
                BtnSolberen4.IsVisible = true;
            } else {
                BtnSolberen4.IsVisible = false;
            }
            if (Solberen5.Count > 0) {
                BtnSolberen5.IsVisible = true;
            } else {
                BtnSolberen5.IsVisible = false;
            }
        }
        
        async void BtnFullScreen_Clicked(object sender, EventArgs e) {
            // This page leaves the stack once full screen is pushed, so going back from full
            // screen skips it.
            await Navigation.PushAsync(new SolmetorFullScreenVideo(LiveStreamUrl, "SOLBEREN6"));
            Navigation.RemovePage(this);
        }
        
        async void BtnSolberen2_Clicked(object sender, EventArgs e) {
            await Navigation.PushPopupAsync(new Loading());
            // Index [0] needs at least one "Solberen 2" entry. The constructor shows this button
            // only when one exists, and a list that changes after that can make this throw.
            await Navigation.PushAsync(new SolberenTwoMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 2").ToList()[0].body.ToString()));
            
            // The new page is pushed before this one is removed, so the stack is never empty. The
            // loading popup is closed last so it covers the whole switch.
            Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

        async void BtnSolberen5_Clicked(object sender, EventArgs e) {
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new SolberenFiveMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 5").ToList()[0].body.ToString()));
            
            Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

        async void BtnSolberen4_Clicked(object sender, EventArgs e) {
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new SolberenFourMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 4").ToList()[0].body.ToString()));
            
            Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

        async void BtnSolberen3_Clicked(object sender, EventArgs e) {
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new SolberenThreeMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 3").ToList()[0].body.ToString()));
            
            Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

        async void BtnSolberen1_Clicked(object sender, EventArgs e) {
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new SolberenOneMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 1").ToList()[0].body.ToString()));
            
            Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

        async void BtnYoutube_Clicked(object sender, EventArgs e) {
            await Navigation.PushAsync(new SolberenSocialMedia("Youtube"));
        }
        
        async void BtnInstagram_Clicked(object sender, EventArgs e) {
            await Navigation.PushAsync(new SolberenSocialMedia("Instagram"));
        }
        
        async void BtnTwitter_Clicked(object sender, EventArgs e) {
            await Navigation.PushAsync(new SolberenSocialMedia("Twitter"));
        }
        
        async void BtnFacebook_Clicked(object sender, EventArgs e) {
            await Navigation.PushAsync(new SolberenSocialMedia("Facebook"));
        }
        
        /// <summary>
        /// The passed URL also becomes LiveStreamUrl, so full screen opens whatever stream was last
        /// started here.
        /// </summary>
        async void playvideo(string url) {
            LiveStreamUrl = url;
            var item  = await CrossMediaManager.Current.Extractor.CreateMediaItem(url);

            // The item is always played as DASH, whatever the extractor detected from the URL.
            item.MediaType = MediaManager.Library.MediaType.Dash;
            item.Title = "Solberen Six";
            item.Artist = "Solberen Six Live..";
            
            // The current playback is stopped before the new item plays, so only one stream plays
            // at a time.
            await CrossMediaManager.Current.Stop();
            await CrossMediaManager.Current.Play(item);
            VideoView.Source = item;
            
        }
        
        async void LVSolmetorSchedule_ItemTapped(object sender, ItemTappedEventArgs e) {
            // The as-cast gives null when the tapped item is not a SolberenTs.
            SolberenTs content = e.Item as SolberenTs;
            
            await Navigation.PushPopupAsync(new SolberenPopup(content.name, content.start_time));
        }
		
        /// <summary>
        /// Row colour is set each time a cell appears, so recycled cells get the colour for their
        /// current position.
        /// </summary>
        private void Cell_OnAppearing(object sender, EventArgs e) {
            _listViewProcessor.SetBackColor(sender);
        }
        
        /// <summary>
        /// This request blocks the calling thread; a network failure or an error status gives an
        /// empty list.
        /// Each entry must carry numeric id, type_now and type_next, because casting a missing or
        /// null value to int throws.
        /// </summary>
        public static List<SolberenStream> LoadSolberenLiveStreams() {
            List<SolberenStream> streams = new List<SolberenStream>();

            var request = (HttpWebRequest)
                WebRequest.Create("https://streamadmin.example/json/live.json");
            request.Method = "GET";
            request.Accept = "application/json; charset=utf-8";
            string json;
            try {
                var response = (HttpWebResponse)request.GetResponse();
                using (var reader = new StreamReader(response.GetResponseStream())) {
                    json = reader.ReadToEnd();
                }
            } catch (Exception) {
                return streams;
            }
            dynamic entries = JsonConvert.DeserializeObject(json);

            foreach (var entry in entries) {
                SolberenStream stream = new SolberenStream();
                stream.id = (int)entry["id"];
                stream.body = (string)entry["body"];
                stream.title = (string)entry["title"];
                stream.image = (string)entry["image"];
                stream.channel_name = (string)entry["channel_name"];
                stream.now = (string)entry["now"];
                stream.nowtime = (string)entry["nowtime"];
                stream.type_now = (int)entry["type_now"];
                stream.next = (string)entry["next"];
                stream.nexttime = (string)entry["nexttime"];
                stream.type_next = (int)entry["type_next"];
                streams.Add(stream);
            }

            return streams;
        }
        /// <summary>
        /// Fetches the schedule off the UI thread, so the page opens at once and the list fills when
        /// it arrives; a failed request leaves the list empty.
        /// </summary>
        private async void loadSchedule() {
            try {
                LVSolmetorSchedule.ItemsSource = await Task.Run(() => getInfo());
            } catch (Exception) {
            }
        }
        /// <summary>
        /// The schedule is requested for the device's local date, formatted yyyy-MM-dd. Any network
        /// or parse failure throws up into loadSchedule, which leaves the list empty.
        /// </summary>
        private List<SolberenTs> getInfo() {
            List<SolberenTs> schedule = new List<SolberenTs>();
            HttpWebRequest request = (HttpWebRequest)
                WebRequest.Create("https://www.tvguide.example/ios/tvguide.aspx?cid=6&date="+DateTime.Today.ToString("yyyy-MM-dd"));
            request.Method = "GET";
            request.Accept = "application/json charset=utf-8";
            string json;
            var response = (HttpWebResponse)request.GetResponse();
            

            using (var reader = new StreamReader(response.GetResponseStream())) {
                json = reader.ReadToEnd();
            }
            JObject guide = JObject.Parse(json);
            
            
            // The expected shape is data, then each entry's "9" property, then its children, then
            // their entries. Each entry becomes one row, in the order it appears.
            foreach (var entry in guide["data"]) {
                foreach (var group in entry["9"].ToList()) {
                    
                    foreach (var programme in group.ToList()) {
                        SolberenTs slot = new SolberenTs();
                        slot.name = (string)programme["name"];
                        slot.channel_name = (string)programme["channel_name"];
                        // start_time and end_time must convert to DateTime, or the cast throws.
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
