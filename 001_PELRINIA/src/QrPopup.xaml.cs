/*
 * Shows a popup that lets the user ask for a reminder 5, 15 or 30 minutes before a program starts.
 * The constructor shows the program's name and start time, wires the three buttons and resolves
 * the platform notification manager once. Each button handler compares the program's clock time
 * against the current time, both on today's date. If enough lead time remains, it schedules a
 * reminder through the shared manager and closes every open popup; otherwise it shows an alert and
 * leaves the popup open.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QrPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        private string ProgramName;
        private DateTime ProgramStart;
        /// <summary>
        /// Resolved once in the constructor and shared by all three button handlers.
        /// </summary>
        INotificationManager notificationManager;
        int notificationNumber = 0;
        public QrPopup(string programName,DateTime prgStartTime)
        {
            // Must run before the lines below, because it creates the labels and buttons they use.
            InitializeComponent();
            ProgramName = programName;
            ProgramStart = prgStartTime;
            LblProgramName.Text = ProgramName;
            LblProgramStart.Text = prgStartTime.ToLongTimeString();
            BtnNotifybefore15Minutes.Clicked += BtnNotifybefore15Minutes_Clicked;
            BtnNotifybefore30Minutes.Clicked += BtnNotifybefore30Minutes_Clicked;
            BtnNotifybefore5Minutes.Clicked += BtnNotifybefore5Minutes_Clicked;
            notificationManager = DependencyService.Get<INotificationManager>();
            // A fired reminder opens the notification page once, on the app's navigation. Taking
            // the shared handler off first keeps it added once however many popups are opened.
            notificationManager.NotificationReceived -= SolmetorNotification.OnNotificationReceived;
            notificationManager.NotificationReceived += SolmetorNotification.OnNotificationReceived;
        }

        private async void BtnNotifybefore5Minutes_Clicked(object sender, EventArgs e)
        {
            // Only the clock time of ProgramStart counts here, since its date is replaced by
            // today's.
            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            string time = ProgramStart.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + time, CultureInfo.InvariantCulture);
            // Formatting and parsing back drops the seconds, so both times are whole minutes and
            // their difference is a whole number of minutes.
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            // Seconds are scaled by 100. For example, a program at 20:40 viewed at 20:30 gives 600
            // s, so 60000.
            var difference = (ProgramTime - DateNow).TotalSeconds * 100;
            // 30000 is 300 s, or 5 minutes. A gap of exactly 5 minutes falls to the last branch.
            if (difference > 30000)
            {
                notificationNumber++;
                string title = "GARVORA NOW";
                string message = "The Program " + ProgramName + " starting within 5 Minutes";
                // Passes the ProgramStart value as given, not the rebuilt ProgramTime, along with
                // the lead in minutes.
                notificationManager.ScheduleNotification(title, message, ProgramStart, 5, "QR");
                // Closes the whole popup stack, with animation, once the reminder is set.
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            else if (difference < 0)
            {
                // A negative difference means the program's clock time is already past today.
                await DisplayAlert("Qatar Radio Notification", "Selected Program already started", "OK");
            }
            else
            {
                // Reached when 0 to 5 minutes remain, including a start in the current minute.
                await DisplayAlert("Qatar Radio Notification", "Selected Program Within 5 minutes", "OK");
            }
        }
        private async void BtnNotifybefore30Minutes_Clicked(object sender, EventArgs e)
        {
            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            string time = ProgramStart.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + time, CultureInfo.InvariantCulture);
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            var difference = (ProgramTime - DateNow).TotalSeconds * 100;
            // 180000 is 1800 s, or 30 minutes. The 20:40 program seen at 20:30 (60000) lands in
            // the last branch.
            if (difference > 180000)
            {
                notificationNumber++;
                string title = "GARVORA NOW";
                string message = "The Program " + ProgramName + " starting within 30 Minutes";
                notificationManager.ScheduleNotification(title, message, ProgramStart, 30, "QR");
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            else if (difference < 0)
            {
                await DisplayAlert("Qatar Radio Notification", "Selected Program already started", "OK");
            }
            else
            {
                await DisplayAlert("Qatar Radio Notification", "Selected Program Within 30 minutes", "OK");
            }
        }
        private async void BtnNotifybefore15Minutes_Clicked(object sender, EventArgs e)
        {
            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            string time = ProgramStart.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            DateTime ProgramTime =Convert.ToDateTime(TodayDate + " " + time, CultureInfo.InvariantCulture);
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
             var difference =(ProgramTime - DateNow).TotalSeconds * 100;
            // 90000 is 900 s, or 15 minutes. A program 20 minutes away (120000) gets scheduled;
            // one 10 minutes away (60000) gets the alert.
            if (difference>90000)
            {
                notificationNumber++;
                string title = "GARVORA NOW";
                string message = "The Program "+ProgramName+" starting within 15 Minutes";
                notificationManager.ScheduleNotification(title, message, ProgramStart, 15, "QR");
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            else if (difference < 0)
            {
                await DisplayAlert("Qatar Radio Notification", "Selected Program already started", "OK");
            }
            else
            {
                await DisplayAlert("Qatar Radio Notification", "Selected Program Within 15 minutes", "OK");
            }
        }

        /// <summary>
        /// Dismissing by tap closes the whole popup stack without scheduling anything.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAllAsync(true);
        }
    }
}
