/*
 * Code-behind for a contact page whose button opens the device's mail composer, filled with the
 * typed text, one fixed recipient and one blind-copy address, and shows an alert when composing
 * fails.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolmetorContactUs : ContentPage
    {
        public SolmetorContactUs()
        {
            InitializeComponent();
            BtnSendEmail.Clicked += BtnSendEmail_clicked;
        }

        private async void BtnSendEmail_clicked(object sender, EventArgs e)
        {
            try
            {
                var recipients = new List<string>();
                recipients.Add("info@channel.example");

                var bccRecipients = new List<string>();
                bccRecipients.Add("mediamanager@media.example");

                var message = new EmailMessage
                {
                    Subject = "GARVORA NOW Sggestions and Complaints",
                    Body = TxtSMS.Text,
                    To = recipients,
                    Bcc = bccRecipients
                };

                // ComposeAsync opens the platform's mail app with a draft that the user still has
                // to send, so finishing here does not mean the mail was sent.
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // Thrown when the device offers no email support.
                await DisplayAlert("Sending Email..", "Email Cannot send fromthe device..", "OK");
            }
            catch (Exception)
            {
                // Other failures get a general alert instead of escaping the async void handler,
                // where they could crash the app.
                await DisplayAlert("Sending Email..", "An error occured while sending email", "OK");
            }
        }
    }
}
