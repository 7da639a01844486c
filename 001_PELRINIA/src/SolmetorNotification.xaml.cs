using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolmetorNotification : ContentPage
    {
        public SolmetorNotification()
        {
            // Must run first; the stackLayout field stays null until this builds the XAML.
            InitializeComponent();
        }

        /// <summary>
        /// Opens this page on the app's navigation when a reminder fires. The reminder popups add
        /// this one handler to the notification manager once, so each reminder opens one page.
        /// </summary>
        public static async void OnNotificationReceived(object sender, EventArgs eventArgs)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new SolmetorNotification());
        }
    }
}
