/*
 * Lets the user send suggestions by opening the device's email composer, prefilled with the text
 * they typed; the Clicked handler wired in the constructor does all the work.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyvotorContactUs : ContentPage
    {
        public SyvotorContactUs()
        {
            InitializeComponent();
            BtnSendEmail.Clicked += BtnSendEmail_clicked;
        }
        async void BtnSendEmail_clicked(object sender, EventArgs e)
        {
            try
            {
                List<string> recipients = new List<string>();
                recipients.Add("info@radiostation.example");
                List<string> bccRecipients = new List<string>();
                bccRecipients.Add("mediamanager@mediacorp.example");
                var message = new EmailMessage
                {
                    Subject = "GARVORA NOW Sggestions and Complaints",
                    Body = TxtSMS.Text,
                    To = recipients,
                    Bcc = bccRecipients,
                };
                // This only opens the platform composer, where the user still sends or discards
                // the message, so returning here does not mean the email went out.
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // Raised when the device has no email support; any other failure falls through to
                // the general catch below.
                await DisplayAlert("Sending Email..", "Email Cannot send fromthe device..", "OK");
            }
            catch (Exception)
            {
                await DisplayAlert("Sending Email..", "An error occured while sending email", "OK");
            }
        }
    }
}
