using MediaManager;
using MediaManager.Library;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

  

    public partial class Solmetor2MainPage : ContentPage
    {
        string LiveStreamUrl;

        public Solmetor2MainPage()
        {
            InitializeComponent();
            IStatusBar Statusbar = DependencyService.Get<IStatusBar>();
            // The status bar service may be absent on a platform, hence the null-conditional call.
            Statusbar?.SetStatusBarColor(Color.FromHex("#a42252"));
         
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#a42252");
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
          

            Title = "قناة قطر2";
            loadvideo();

            BtnFullScreen.Clicked += BtnFullScreen_Clicked;
            BtnFacebook.Clicked += BtnFacebook_Clicked;
            BtnTwitter.Clicked += BtnTwitter_Clicked;
            BtnInstagram.Clicked += BtnInstagram_Clicked;
            BtnYoutube.Clicked += BtnYoutube_Clicked;

        }
        private async void BtnYoutube_Clicked(object sender, EventArgs e)
        {

            await Navigation.PushAsync(new SolmetorSocialMedia("Youtube"));
        }

        private async void BtnInstagram_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SolmetorSocialMedia("Instagram"));
        }

        private async void BtnTwitter_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SolmetorSocialMedia("Twitter"));
        }

        private async void BtnFacebook_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SolmetorSocialMedia("Facebook"));
        }
        private async void BtnFullScreen_Clicked(object sender, EventArgs e)
        {

            // This page is removed once the full-screen page is pushed, so back navigation from
            // full screen skips it.
            // LiveStreamUrl stays null until loadvideo has read the XML, so a tap before then
            // passes null.
            await Navigation.PushAsync(new SolmetorFullScreenVideo(LiveStreamUrl, "SOLMETOR2"));
            Navigation.RemovePage(this);
        }



        /// <summary>
        /// This is async void and is started from the constructor without being awaited, so its
        /// failures end in its own catch, and nothing plays.
        /// </summary>
        protected async void loadvideo()
        {
            CrossMediaManager.Current.ClearQueueOnPlay = true;
            CrossMediaManager.Current.KeepScreenOn = true;


            try
            {
                XmlDocument xmldoc = new XmlDocument();
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore };
                using (XmlReader reader = await Task.Run(() => XmlReader.Create("http://streams.example/xmlfiles/solmetor2live.xml", settings)))
                {
                    await Task.Run(() => xmldoc.Load(reader));
                }
                List<SolmetorStreamingLive> streams = new List<SolmetorStreamingLive>();
                XmlNodeList nodes = xmldoc.SelectNodes("/ArrayOfT");

                foreach (XmlNode node in nodes)
                {
                    var entry = new SolmetorStreamingLive();

                    // SelectSingleNode returns null when a matched node has no T child, so reading
                    // InnerText then throws.
                    entry.url = node.SelectSingleNode("T").InnerText;
                    streams.Add(entry);
                }
                // Only the first matching node's url is used; if the XML has no /ArrayOfT node the
                // list is empty and this indexing throws.
                LiveStreamUrl = streams[0].url.ToString();
                var item = await CrossMediaManager.Current.Extractor.CreateMediaItem(LiveStreamUrl);
                item.MediaType = MediaType.Dash;
                item.Title = "Qatar Television2";
                item.Artist = "SOLMETOR 2 Live..";

                // The current playback is stopped before the new item plays; with ClearQueueOnPlay
                // set, the queue holds only this stream.
                await CrossMediaManager.Current.Stop();
                await CrossMediaManager.Current.Play(item);
                VideoView.Source = item;
            }
            catch (Exception)
            {
            }


        }



    }
}
