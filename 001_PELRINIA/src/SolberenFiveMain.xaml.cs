/*
 * Shows one live channel: it plays the channel's HLS stream in the page's video view, lists
 * today's programme guide, and offers buttons to switch to sister channels, open social pages or
 * go fullscreen. The constructor drives everything. It starts the guide fetch in the background,
 * requests the live-stream feed synchronously, starts playback, and shows each channel button only
 * when a matching title is in SolberenStreams.SolberenStreamsList. Channel switches and fullscreen
 * push the new page and then remove this one, so this page does not stay beneath it. LiveStreamUrl
 * is shared between playback and the fullscreen button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using MediaManager;
using MediaManager.Library;
using MediaManager.Playback;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolberenFiveMain : BottomBar.XamarinForms.BottomBarPage
    {
        /// <summary>
        /// Gives each list cell its background through Cell_OnAppearing. It is built in the
        /// constructor from the even, odd and tapped colours.
        /// </summary>
        ListViewAlternatingRowProcessor _listViewProcessor;
        /// <summary>
        /// Stream address passed in at construction and set again by playvideo. The fullscreen page
        /// receives it.
        /// </summary>
        string LiveStreamUrl;

        /// <summary>
        /// Construction blocks until the live-stream request finishes; the guide is fetched off
        /// the UI thread. A network error leaves the lists empty; a JSON error in the live-stream
        /// feed is thrown from here, so the page is never created.
        /// </summary>
        public SolberenFiveMain(string SolberenFiveUrl)
        {
            // Even rows get black at 10% opacity and odd rows stay transparent. The three colours
            // are handed to the row processor in this order.
            var even = Color.FromRgba(0, 0, 0, 0.1);
            var odd = Color.Transparent;
            var tapped = Color.FromHex("#4d6e7a");
            InitializeComponent();
            LiveStreamUrl = SolberenFiveUrl;

            // Get returns null when no platform implementation is registered, and the
            // null-conditional call then skips the colour change.
            var statusBar = DependencyService.Get<IStatusBar>();
            statusBar?.SetStatusBarColor(Color.FromHex("#202125"));

            LVSolmetorSchedule.ItemTapped += LVSolmetorSchedule_ItemTapped;
            // Assigning ItemsSource here replaces the SolmetorSchedule binding declared in the XAML.
            // Rows keep the feed's order.
            loadSchedule();
            _listViewProcessor = new ListViewAlternatingRowProcessor(even, odd, tapped);

            // Social buttons push on top of this page, so Back returns here.
            BtnFacebook.Clicked += BtnFacebook_Clicked;
            BtnTwitter.Clicked += BtnTwitter_Clicked;
            BtnInstagram.Clicked += BtnInstagram_Clicked;
            BtnYoutube.Clicked += BtnYoutube_Clicked;

            BtnFullScreen.Clicked += BtnFullScreen_Clicked;

            BtnSolberen1.Clicked += BtnSolberen1_Clicked;
            BtnSolberen3.Clicked += BtnSolberen3_Clicked;
            BtnSolberen4.Clicked += BtnSolberen4_Clicked;
            BtnSolberen2.Clicked += BtnSolberen2_Clicked;
            BtnSolberen6.Clicked += BtnSolberen6_Clicked;
            // The sister-channel buttons below read SolberenStreams.SolberenStreamsList, not this
            // returned list.
            LoadSolberenLiveStreams();

            // playvideo is async void and not awaited, so the constructor carries on while the
            // media item is being created, and a failure there is not seen here.
            playvideo(LiveStreamUrl);
            // Titles must match exactly and case-sensitively, for example "Solberen 3". A channel
            // missing from the list keeps its button hidden.
            var Solberen3 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 3").ToList();
            var Solberen1 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 1").ToList();
            var Solberen2 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 2").ToList();
            var Solberen4 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 4").ToList();
            var Solberen6 = SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 6").ToList();
            // Each button's visibility depends only on whether its query found at least one entry,
            // so duplicate titles make no difference.
            if (Solberen1.Count > 0)
                BtnSolberen1.IsVisible = true;
            else
                BtnSolberen1.IsVisible = false;
            if (Solberen2.Count > 0)
                BtnSolberen2.IsVisible = true;
            else
                BtnSolberen2.IsVisible = false;
            if (Solberen3.Count > 0)
                BtnSolberen3.IsVisible = true;
            else
                BtnSolberen3.IsVisible = false;
            if (Solberen4.Count > 0)
                BtnSolberen4.IsVisible = true;
            else
                BtnSolberen4.IsVisible = false;
            if (Solberen6.Count > 0)
                BtnSolberen6.IsVisible = true;
            else
                BtnSolberen6.IsVisible = false;
        }

        private async void BtnFullScreen_Clicked(object sender, EventArgs e)
        {
            // This page is removed after the push, so going back from fullscreen skips it.
            await Navigation.PushAsync(new SolmetorFullScreenVideo(LiveStreamUrl, "SOLBEREN5"));
            Navigation.RemovePage(this);
        }



        private async void BtnSolberen6_Clicked(object sender, EventArgs e)
        {
            // The loading popup stays up across the push and the removal, and is popped last.
            await Navigation.PushPopupAsync(new Loading());
            
            // The list is read again when tapped, and [0] throws if "Solberen 6" is no longer
            // present. The new page is pushed before this one is removed, so the stack is never
            // left empty. Back then returns to the page below this one.
            await Navigation.PushAsync(new SolberenSixMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 6").ToList()[0].body.ToString()));
            Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

        /// <summary>
        /// Same sequence as the Solberen 6 handler, with the body of the first "Solberen 2" entry
        /// passed to the new page. The handlers for channels 4, 3 and 1 below follow the same
        /// pattern.
        /// </summary>
        private async void BtnSolberen2_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new SolberenTwoMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 2").ToList()[0].body.ToString()));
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

        private async void BtnSolberen1_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Loading());
            await Navigation.PushAsync(new SolberenOneMain(SolberenStreams.SolberenStreamsList.Where(x => x.title == "Solberen 1").ToList()[0].body.ToString()));
            Navigation.RemovePage(this);
            await Navigation.PopPopupAsync();
        }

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

        private async void playvideo(string url)
        {
            LiveStreamUrl = url;
            // The extractor builds the item from the URL. MediaType is then set explicitly to Hls,
            // so the item is treated as an HLS stream.
            var mediaItem = await CrossMediaManager.Current.Extractor.CreateMediaItem(url);
            mediaItem.MediaType = MediaType.Hls;
            mediaItem.Title = "Solberen Five";
            mediaItem.Artist = "Solberen Five Live..";
            // Playback is stopped before the new item plays, so the previous channel's stream does
            // not keep running.
            await CrossMediaManager.Current.Stop();
            await CrossMediaManager.Current.Play(mediaItem);
            // The view is given the same item that was started, so it shows the stream that is
            // playing.
            VideoView.Source = mediaItem;
        }

        private async void LVSolmetorSchedule_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The list's ItemsSource holds SolberenTs items.
            var content = e.Item as SolberenTs;
            // A tap opens a popup with the programme's name and start time, and the page stays in
            // place beneath it.
            await Navigation.PushPopupAsync(new SolberenPopup(content.name, content.start_time));
        }

        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            // Runs as each cell appears, and the processor receives the cell itself as sender.
            _listViewProcessor.SetBackColor(sender);
        }
        /// <summary>
        /// Reads the channel feed synchronously on the calling thread. The constructor calls it on
        /// the UI thread, so the page waits for the response.
        /// </summary>
        public static List<SolberenStream> LoadSolberenLiveStreams()
        {
            var streams = new List<SolberenStream>();

            var request = (HttpWebRequest)WebRequest.Create("http://streams-admin.example/solberen/json/alkasslive.json");
            request.Method = "GET";
            request.Accept = "application/json; charset=utf-8";
            string json;
            try
            {
                using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    json = reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                // Any failure in creating the request, getting the response or reading the body
                // returns an empty list instead of throwing.
                return streams;
            }
            // Parsing and the int casts below sit outside the try, so malformed JSON, or a missing
            // or non-numeric id, type_now or type_next, throws to the caller.
            var entries = JsonConvert.DeserializeObject<dynamic>(json);
            // Each element of the parsed feed becomes one stream, in feed order. The remaining
            // fields are assigned straight from the dynamic tokens.
            foreach (var entry in entries)
            {
                streams.Add(new SolberenStream
                {
                    id = (int)entry["id"],
                    body = entry["body"],
                    title = entry["title"],
                    image = entry["image"],
                    channel_name = entry["channel_name"],
                    now = entry["now"],
                    nowtime = entry["nowtime"],
                    type_now = (int)entry["type_now"],
                    next = entry["next"],
                    nexttime = entry["nexttime"],
                    type_next = (int)entry["type_next"],
                });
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
                // Task.Run keeps getInfo's blocking request off the UI thread. After the await,
                // the assignment runs back on the calling context.
                LVSolmetorSchedule.ItemsSource = await Task.Run(() => getInfo());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds today's schedule for the guide. Errors are not caught here, so they propagate to
        /// loadSchedule, which swallows them.
        /// </summary>
        List<SolberenTs> getInfo()
        {
            var schedule = new List<SolberenTs>();

            // The request date is the device's local date, formatted as yyyy-MM-dd.
            var request = (HttpWebRequest)WebRequest.Create("http://tvguide.example/ios/tvguide.aspx?cid=5&date=" + DateTime.Today.ToString("yyyy-MM-dd"));
            request.Method = "GET";
            request.Accept = "application/json charset=utf-8";
            string json;
            using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
            {
                json = reader.ReadToEnd();
            }

            // Expected shape: data holds entries, each entry's "9" property holds groups, and each
            // group holds programme objects. Every programme at that depth becomes one row.
            var guide = Newtonsoft.Json.Linq.JObject.Parse(json);
            foreach (var entry in guide["data"])
            {
                foreach (var group in entry["9"].ToList())
                    foreach (var programme in group.ToList())
                    {
                        var slot = new SolberenTs();
                        slot.name = (string)programme["name"];
                        slot.channel_name = (string)programme["channel_name"];
                        // Casting a missing or unparsable time throws, which discards the whole
                        // list, not just this programme.
                        slot.start_time = (DateTime)programme["start_time"];
                        slot.end_time = (DateTime)programme["end_time"];
                        slot.duration = (string)programme["duration"];
                        slot.body = (string)programme["body"];
                        slot.tag = (string)programme["tag"];
                        slot.type = (string)programme["type"];
                        schedule.Add(slot);
                    }
            }
            return schedule;
        }
    }
}
