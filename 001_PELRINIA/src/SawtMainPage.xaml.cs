/*
 * A tabbed radio page that plays a live audio stream, toggles playback, composes an email and
 * opens social-media pages. Each time the page appears, loadAudio fetches an XML feed off the UI
 * thread, takes the first stream URL from it, builds a media item and plays it. The play/pause
 * handler and loadAudio both act on the shared CrossMediaManager.Current player, so the button
 * icon and the animation follow whatever that player is doing. The email button puts the text box
 * contents into a composed message, and four buttons push a SawitSocialMedia page with a platform
 * name.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using BottomBar.XamarinForms;

using System.Net.NetworkInformation;
using System.IO;
using MediaManager;
using System.Xml;
using Newtonsoft.Json;

namespace PELRINIA
{
    public partial class SawtMainPage : BottomBarPage
    {

        /// <summary>
        /// Last size seen by OnSizeAllocated; both start at 0, so the first real allocation always
        /// counts as a change.
        /// </summary>
        double width = 0, height = 0;

        public SawtMainPage()
        {
            InitializeComponent();

            // The status bar service is resolved through DependencyService, and the
            // null-conditional call skips coloring when no implementation is registered.
            IStatusBar statusBar = DependencyService.Get<IStatusBar>();

            statusBar?.SetStatusBarColor(Color.FromHex("#1d5a93"));

            BtnFacebook.Clicked += BtnFacebook_Clicked;
            BtnTwitter.Clicked += BtnTwitter_Clicked;
            BtnInstagram.Clicked += BtnInstagram_Clicked;
            BtnYoutube.Clicked += BtnYoutube_Clicked;

            BtnPlayPause.Clicked += BtnPlayPause_Clicked;
            BtnSendSMS.Clicked += BtnSendSMS_Clicked;

        }


        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // OnSizeAllocated can fire many times with the same size, and this comparison lets
            // only real changes through.
            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;
                if (width > height)
                {
                }
            }
        }


        /// <summary>
        /// Email.ComposeAsync opens the device's mail composer with the text box as the body rather
        /// than sending the message directly.
        /// </summary>
        private async void BtnSendSMS_Clicked(object sender, EventArgs e)
        {
            try
            {

                List<string> recipients = new List<string>(); //create new list for email recepient addresses
                recipients.Add("info@radio-station.example"); //add email to the list

                List<string> bccRecipients = new List<string>(); //create new list for bccemail recepient addresses
                bccRecipients.Add("media@broadcaster.example"); //add email to the list


                EmailMessage message = new EmailMessage
                {
                    Subject = "Station Complaints and Suggestions",
                    Body = TxtSMS.Text,
                    To = recipients,
                    Bcc = bccRecipients
                };

                await Xamarin.Essentials.Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // FeatureNotSupportedException means the device has no email support, which is
                // reported apart from other failures.
                await DisplayAlert("Sending Email..", "Email Cannot send fromthe device..", "OK");
            }
            catch
            {
                await DisplayAlert("Sending Email..", "An error occured while sending email", "OK");
            }
        }

        protected override async void OnAppearing()
        {
            // The pause icon is set first because loadAudio starts playback on its own.
            BtnPlayPause.Source = ImageSource.FromFile("pause2.png");
            base.OnAppearing();

            try
            {
                // Any failure in fetching, parsing or playing is swallowed here, so the page still
                // shows without audio.
                await loadAudio();
            }
            catch (Exception)
            {
            }

        }

        private async Task loadAudio()
        {
            // With ClearQueueOnPlay set, Play(item) replaces the queue instead of appending to it,
            // so repeated appearances never build up a queue.
            CrossMediaManager.Current.ClearQueueOnPlay = true;

            CrossMediaManager.Current.KeepScreenOn = true;

            //load live streaming url
            XmlDocument xmldoc = new XmlDocument();
            // Ignoring the DTD lets a feed with a DOCTYPE still parse.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore };
            // This fetches the feed off the UI thread each time the page appears; a network
            // failure ends in OnAppearing's catch.
            using (XmlReader reader = await Task.Run(() => XmlReader.Create("http://streams.example/xmlfiles/live.xml", settings)))
            {
                await Task.Run(() => xmldoc.Load(reader));
            }

            List<SolmetorLiveStreaming> streams = new List<SolmetorLiveStreaming>();

            // A document has a single root, so this yields zero or one node; a missing T child
            // gives null and throws into OnAppearing's catch.
            XmlNodeList nodes = xmldoc.SelectNodes("/ArrayOfT");

            foreach (XmlNode node in nodes)
            {
                SolmetorLiveStreaming stream = new SolmetorLiveStreaming();
                stream.url = node.SelectSingleNode("T").InnerText;

                streams.Add(stream);
            }
            // Only the first parsed entry is used; an empty list makes this index throw, into
            // OnAppearing's catch.
            var item = await CrossMediaManager.Current.Extractor.CreateMediaItem(streams[0].url.ToString());
            // These fields fill the player's metadata for the current item.
            item.AlbumImage = new Image() { Source = "ico_quranradio.png" };
            item.Title = "Coastal Voice Radio Live..";
            item.Artist = "Coastal Voice Radio";
            item.MediaType = MediaManager.Library.MediaType.Audio;

            // The current playback is stopped before playing the new item, so reappearing
            // restarts the stream instead of layering a second one.
            await CrossMediaManager.Current.Stop();

            await CrossMediaManager.Current.Play(item);

        }

        private void BtnPlayPause_Clicked(object sender, EventArgs e)
        {
            // IsPlaying picks the branch, so one button toggles both ways. The icon then shows the
            // next action: play2 while paused and pause2 while playing.
            if( CrossMediaManager.Current.IsPlaying())
            {
                CrossMediaManager.Current.Pause();
                this.BtnPlayPause.Source = ImageSource.FromFile("play2.png");
                this.ImgAnimation.IsAnimationPlaying = false;
            }
            else
            {
                // Play with no argument resumes the item that loadAudio queued.
                CrossMediaManager.Current.Play();
                this.BtnPlayPause.Source = ImageSource.FromFile("pause2.png");
                this.ImgAnimation.IsAnimationPlaying = true;
            }
        }

        /// <summary>
        /// Each social button pushes a new page and passes the platform name as a plain string.
        /// </summary>
        private async void BtnYoutube_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new SawitSocialMedia("Youtube"));
        }

        private async void BtnInstagram_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new SawitSocialMedia("Instagram"));
        }

        private async void BtnTwitter_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new SawitSocialMedia("Twitter"));
        }

        private async void BtnFacebook_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new SawitSocialMedia("Facebook"));
        }
    }
}
