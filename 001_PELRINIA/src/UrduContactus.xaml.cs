/*
 * Builds a feedback page whose button opens the device mail composer with fixed recipients and the
 * text box contents as the body. Failures are turned into alerts. The constructor wires the click
 * handler and recolors the shared navigation bar.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class UrduContactus : ContentPage
    {
        public UrduContactus()
        {
            // This must run before the handler is attached, because BtnSendEmail and TxtSMS are
            // created by the compiled XAML.
            InitializeComponent();
            BtnSendEmail.Clicked += BtnSendEmail_clicked;
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#e8631e");
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            Title = "إذاعة الأورد";
        }
        /// <summary>
        /// The handler is async void so it can serve as an event handler, which is why every
        /// exception is caught inside it.
        /// </summary>
        async void BtnSendEmail_clicked(object sender, EventArgs e)
        {
            try
            {
                List<string> recipients = new List<string>();
                recipients.Add("info@radio.example");
                List<string> bccRecipients = new List<string>();
                bccRecipients.Add("media@station.example");

                var message = new EmailMessage
                {
                    Subject = "GARVORA NOW Sggestions and Complaints",
                    Body = TxtSMS.Text,
                    To = recipients,
                    Bcc = bccRecipients
                };

                // This only opens a prefilled composer, and the user still decides whether to
                // send, so a normal return does not mean a mail went out.
                await Email.ComposeAsync(message);
            }
            catch (Xamarin.Essentials.FeatureNotSupportedException)
            {
                // Email is not supported on this device
                await DisplayAlert("Sending Email..", "Email Cannot send fromthe device..", "OK");
            }
            catch (Exception)
            {
                await DisplayAlert("Sending Email..", "An error occured while sending email", "OK");
            }
        }
    }
}
