/*
 * Recolors the app's shared navigation bar when the page is built, then, on each button click,
 * opens the device's email composer with the text box contents as the body and fixed To and Bcc
 * recipients. If composing fails, the user sees an alert instead.
 */
using System;
using System.Collections.Generic;
using MediaManager;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PELRINIA
{
    public partial class QurContactUs : ContentPage
    {
        public QurContactUs()
        {
            InitializeComponent();
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#b29655");
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            Title = "إذاعة القرآن الكريم";
            BtnSendEmail.Clicked += BtnSendEmail_clicked;
        }
        private async void BtnSendEmail_clicked(Object sender, EventArgs e)
        {

            try
            {
                List<String> recipients = new List<String>();
                recipients.Add("info@radio.example");
                
                List<String> bccRecipients = new List<String>();
                bccRecipients.Add("mediamanager@media.example");
                var message = new EmailMessage
                {
                    Subject = "GARVORA NOW",
                    Body = TxtSMS.Text,
                    To = recipients,
                    Bcc = bccRecipients
                    
                };
                // Opens the mail app with the message prefilled; the user sends it from there.
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // This catch must stay before the general Exception catch so unsupported devices
                // get this message.
                await DisplayAlert("Sending Email..", "Email Cannot send fromthe device..", "OK");
                // Email is not supported on this device
            }
            catch (Exception)
            {
                await DisplayAlert("Sending Email..", "An error occured while sending email", "OK");
                // Some other exception occurred
            }
        }





    }
}
