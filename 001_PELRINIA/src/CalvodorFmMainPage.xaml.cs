/*
 * Plays a live audio stream, lets the user email feedback and opens social-media pages. Each time
 * the page appears, loadAudio downloads an XML list off the UI thread and takes the text of the
 * first T element under the root ArrayOfT. It builds a media item from that text and starts it on
 * the shared CrossMediaManager player. The play/pause button toggles that same player and keeps
 * its icon and the animated image in step. The email button passes the text box content to the
 * device's mail composer, and each social button pushes a SawitSocialMedia page given a platform
 * name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using MediaManager;
using MediaManager.Library;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PELRINIA
{
    public partial class CalvodorFmMainPage : BottomBar.XamarinForms.BottomBarPage
    {
        /// <summary>
        /// Last size seen by OnSizeAllocated; both start at zero, so the first real allocation
        /// always counts as a change.
        /// </summary>
        private double width = 0;
        private double height = 0;

        public CalvodorFmMainPage()
        {
            InitializeComponent();

            // The status bar service is resolved per platform; where none is registered, Get
            // returns null and the color step is skipped.
            IStatusBar statusBar = DependencyService.Get<IStatusBar>();
            if (statusBar != null)
            {
                statusBar.SetStatusBarColor(Color.FromHex("#1d5a93"));
            }

            //Click Events
            BtnFacebook.Clicked += BtnFacebook_Clicked;
            BtnTwitter.Clicked += BtnTwitter_Clicked;
            BtnInstagram.Clicked += BtnInstagram_Clicked;
            BtnYoutube.Clicked += BtnYoutube_Clicked;
            BtnPlayPause.Clicked += BtnPlayPause_Clicked;
            BtnSendSMS.Clicked += BtnSendSMS_Clicked;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height); //must be called

            // OnSizeAllocated can fire many times with the same values, so the stored size is
            // updated only when it really changes.
            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;

                if (width > height)
                {
                }
                else
                {
                }
            }

        }
        /// <summary>
        /// Email.ComposeAsync opens the mail composer instead of sending directly, so the user
        /// still confirms the send. FeatureNotSupportedException must be caught before the general
        /// Exception, or the general handler would take it.
        /// </summary>
        private async void BtnSendSMS_Clicked(object sender, EventArgs e)
        {
            try
            {
                List<string> recipients = new List<string>();
                recipients.Add("feedback@radio.example");
                List<string> bccRecipients = new List<string>();
                bccRecipients.Add("media@broadcaster.example");
                EmailMessage message = new EmailMessage
                {
                    Subject = "GARVORA NOW Complaints and Suggestions",
                    Body = TxtSMS.Text,
                    To = recipients,
                    Bcc = bccRecipients,
                };
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                await DisplayAlert("Sending Email..", "Email Cannot send fromthe device..", "OK");
            }
            catch (Exception)
            {
                await DisplayAlert("Sending Email..", "An error occured while sending email", "OK");
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The icon is set to pause before loading starts; if loading fails, the error is
            // swallowed and the icon stays on pause.
            BtnPlayPause.Source = "pause2.png";
            try
            {
                await loadAudio();
            }
            catch (Exception)
            {
            }
        }

        private async Task loadAudio()
        {
            // With ClearQueueOnPlay set, each Play(item) replaces whatever was queued rather than
            // adding to it.
            CrossMediaManager.Current.ClearQueueOnPlay = true;
            CrossMediaManager.Current.KeepScreenOn = true;
            XmlDocument xmldoc = new XmlDocument();
            // The list is fetched off the UI thread each time the page appears; a failed request
            // ends in OnAppearing's catch, and nothing plays.
            using (XmlReader reader = await Task.Run(() => XmlReader.Create("http://radio.example/xmlfiles/live.xml", new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore })))
            {
                await Task.Run(() => xmldoc.Load(reader));
            }

            List<SolmetorLiveStreaming> streams = new List<SolmetorLiveStreaming>();
            // The path "/ArrayOfT" matches only the root element, so nodes holds at most one node
            // and streams at most one entry.
            XmlNodeList nodes = xmldoc.SelectNodes("/ArrayOfT");
            foreach (XmlNode node in nodes)
            {
                SolmetorLiveStreaming stream = new SolmetorLiveStreaming();
                // SelectSingleNode returns the first T child; if there is none, it returns null
                // and InnerText throws, which ends in OnAppearing's catch.
                stream.url = node.SelectSingleNode("T").InnerText;
                streams.Add(stream);
            }

            // Only the first matched node is used; an empty list throws here, into OnAppearing's
            // catch.
            var item = await CrossMediaManager.Current.Extractor.CreateMediaItem(streams[0].url.ToString());
            item.AlbumImage = new Image() { Source = "ico_quranradio.png" };
            item.Title = "Station Radio 88 FM Live..";
            item.Artist = "Station Radio";
            item.MediaType = MediaType.Audio;

            // The current session is stopped before the new item plays, so reappearing the page
            // restarts the stream instead of queueing it.
            await CrossMediaManager.Current.Stop();

            await CrossMediaManager.Current.Play(item);

        }

        protected override void OnDisappearing()
        {

            base.OnDisappearing();
        }

        private void BtnPlayPause_Clicked(object sender, EventArgs e)
        {
            // The toggle reads the player's own state at click time instead of keeping a page
            // flag, so the icon and animation follow what the player reports.
            if (CrossMediaManager.Current.IsPlaying())
            {
                CrossMediaManager.Current.Pause();
                BtnPlayPause.Source = "play2.png";
                ImgAnimation.IsAnimationPlaying = false;
            }
            else
            {
                CrossMediaManager.Current.Play();
                BtnPlayPause.Source = "pause2.png";
                ImgAnimation.IsAnimationPlaying = true;
            }

        }

        private async void BtnYoutube_Clicked(object sender, EventArgs e)
        {
            // Each social button pushes a new page, and PushAsync only works when this page is
            // hosted inside a NavigationPage.
            await Navigation.PushAsync(new SawitSocialMedia("Youtube"));
        }

        private async void BtnInstagram_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SawitSocialMedia("Instagram"));
        }

        private async void BtnTwitter_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SawitSocialMedia("Twitter"));
        }

        private async void BtnFacebook_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SawitSocialMedia("Facebook"));
        }

    }




}
