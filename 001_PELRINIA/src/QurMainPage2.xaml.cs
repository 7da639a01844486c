/*
 * Plays one live audio stream whose address is read from an XML feed, and links to social pages.
 * When the page appears, loadAudio downloads the feed, takes the first stream address, builds a
 * media item and hands it to the shared CrossMediaManager player, which the play/pause button then
 * toggles. The social buttons push a QrSocialMedia page named after the network, and the chat
 * button opens a send link.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MediaManager;
using MediaManager.Playback;
using MediaManager.Library;
using PELRINIA.Models;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QurMainPage2 : ContentPage
    {
        /// <summary>
        /// InitializeComponent must run first, because it creates the named buttons that the
        /// handlers are attached to.
        /// </summary>
        public QurMainPage2()
        {
            InitializeComponent();
            BtnYoutube.Clicked += BtnYoutube_Clicked;
            BtnInstagram.Clicked += BtnInstagram_Clicked;
            BtnTwitter.Clicked += BtnTwitter_Clicked;
            BtnWhatsapp.Clicked += BtnWhatsapp_Clicked;
            BtnPlayPause.Clicked += BtnPlayPause_Clicked;
        }

        /// <summary>
        /// The branch follows the shared player's own state, not a page field, so the icon stays
        /// right even if playback was changed elsewhere; the icon shows what the next tap will do.
        /// </summary>
        private void BtnPlayPause_Clicked(object sender, EventArgs e)
        {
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

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Shows the pause icon before loading because loadAudio ends by starting playback;
                // loadAudio is awaited, so its errors end in this catch.
                BtnPlayPause.Source = "pausewhite.png";
                await loadAudio();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Both the download and the parse run through Task.Run, so the page's thread is not
        /// blocked; prohibiting DTDs makes a feed with a document type declaration throw on load.
        /// </summary>
        private async Task loadAudio()
        {
            // With ClearQueueOnPlay set, playing the new item replaces any queued items instead of
            // adding to them.
            CrossMediaManager.Current.ClearQueueOnPlay = true;
            CrossMediaManager.Current.KeepScreenOn = true;
            XmlDocument xmldoc = new XmlDocument();
            using (XmlReader reader = await Task.Run(() => XmlReader.Create("http://stream-admin.example/xmlfiles/qur2live.xml", new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit })))
            {
                await Task.Run(() => xmldoc.Load(reader));
            }
            List<SolmetorLiveStreaming> streams = new List<SolmetorLiveStreaming>();
            // The path "/ArrayOfT" matches only the root element, so the list holds at most one
            // address; a root without a T child makes InnerText throw.
            XmlNodeList nodes = xmldoc.SelectNodes("/ArrayOfT");
            foreach (XmlNode node in nodes)
            {
                SolmetorLiveStreaming stream = new SolmetorLiveStreaming();
                stream.url = node.SelectSingleNode("T").InnerText;
                streams.Add(stream);
            }
            // Throws if the feed has no ArrayOfT root, because streams is then empty.
            var item = await CrossMediaManager.Current.Extractor.CreateMediaItem(streams[0].url.ToString());
            // These fields are only display metadata for the player's now-playing information; the
            // stream itself comes from the extracted URL.
            item.AlbumImage = new Image() { Source = "ico_quranradio.png" };

            item.AlbumImageUri = "http://radio-station.example/images/header/Logo.png";
            item.Title = "Quran Radio 2 Live..";
            item.Artist = "Quran Radio 2";
            item.MediaType = MediaType.Dash;
            // Stops the current player before playing, so a stream started earlier does not keep
            // playing alongside the new one.
            await CrossMediaManager.Current.Stop();
            await CrossMediaManager.Current.Play(item);
        }
        private void BtnWhatsapp_Clicked(object sender, EventArgs e)
        {
            // The message is empty, so sendWhatsapp adds no text parameter and only the chat with
            // this number opens.
            sendWhatsapp("+97400000000", "");
        }
        private void sendWhatsapp(string mobilenumber, string msg)
        {
            try
            {
                string url = "whatsapp://send?phone=" + mobilenumber;
                if (!string.IsNullOrWhiteSpace(msg))
                    url += "&text=" + msg;
                Device.OpenUri(new Uri(url));
            }
            catch (Exception)
            {
                // Without the chat app the link cannot open, and the tap does nothing.
            }
        }
        /// <summary>
        /// Each social button pushes a new QrSocialMedia page, passing the network name that page
        /// is given.
        /// </summary>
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
        private async void BtnYoutube_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new QrSocialMedia("Youtube"));
        }
    }
}
