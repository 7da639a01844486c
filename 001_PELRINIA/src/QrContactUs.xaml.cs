/*
 * Lets the user send the text typed on this page as a feedback email: the button's click handler
 * builds a message with fixed recipients and a blind copy, then hands it to the device's mail
 * composer, showing an alert if that fails.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace PELRINIA
{
    public partial class QrContactUs : ContentPage
    {
        public QrContactUs()
        {
            InitializeComponent();
            // The button is only available after InitializeComponent loads the XAML, so the
            // handler is attached here.
            BtnSendEmail.Clicked += BtnSendEmail_clicked;
        }

        private async void BtnSendEmail_clicked(object sender, EventArgs e)
        {
            try
            {
                List<string> recipients = new List<string>();
                recipients.Add("info@radio.example");

                List<string> bccRecipients = new List<string>();
                bccRecipients.Add("mediamanager@media.example");
                var message = new Xamarin.Essentials.EmailMessage
                {
                    Subject = "GARVORA NOW Sggestions and Complaints",
                    Body = TxtSMS.Text,
                    To = recipients,
                    Bcc = bccRecipients
                };

                // Opens the platform's email composer prefilled; the user still chooses whether to
                // send.
                await Xamarin.Essentials.Email.ComposeAsync(message);
            }
            catch (Xamarin.Essentials.FeatureNotSupportedException)
            {
                // Reached when the device offers no email support.
                await DisplayAlert("Sending Email..", "Email Cannot send fromthe device..", "OK");
            }
            catch (Exception)
            {
                await DisplayAlert("Sending Email..", "An error occured while sending email", "OK");
                // Some other exception occurred
            }

        }
    }
}
