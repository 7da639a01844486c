/*
 * Shows a contact form whose button opens the device's email composer, prefilled with the text box
 * contents as the body. The constructor restyles the shared navigation bar, which needs the main
 * page to be a NavigationPage, and then wires up the button. The handler builds the message with
 * fixed To and Bcc recipients and shows alerts on failure instead of throwing.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OryxContactus : ContentPage
    {
        public OryxContactus()
        {
            InitializeComponent();
            ((NavigationPage)global::Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#252330");
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            this.Title = "Oryx Radio";
            // Subscribed once per page instance, so each click starts one compose attempt.
            BtnSendEmail.Clicked += BtnSendEmail_clicked;
        }
        /// <summary>
        /// Event handlers must be async void, so the catch blocks stop errors from leaving the
        /// handler.
        /// </summary>
        private async void BtnSendEmail_clicked(object sender, System.EventArgs e)
        {
            try
            {
                List<string> recipients = new List<string>();
                recipients.Add("info@radio-station.example");
                List<string> bccRecipients = new List<string>();
                bccRecipients.Add("mediamanager@media-company.example");
                var message = new EmailMessage
                {
                    Subject = "GARVORA NOW Sggestions and Complaints",
                    Body = TxtSMS.Text,
                    To = recipients, // The email of the recipient
                    Bcc = bccRecipients
                };

                // Only opens the platform composer, and the user still chooses whether to send.
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // Email is not supported on this device
                await DisplayAlert("Sending Email..", "Email Cannot send fromthe device..", "OK");
            }
            catch (Exception)
            {
                // Some other exception occurred
                await DisplayAlert("Sending Email..", "An error occured while sending email", "OK");
            }
        }
    }
}
