/*
 * Shows a popup for one Urdu radio program with its name and start time, and three buttons that
 * each request a reminder a fixed number of minutes before the start. Each button handler moves
 * the start's clock time onto today's date to the minute and compares it with the current minute.
 * It then either schedules the reminder through the notification manager and closes all popups, or
 * shows an alert that the program has started or is too close. The tap handler closes every open
 * popup.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UrduPopUp : PopupPage
    {
        string ProgramName;
        DateTime ProgramStart;
        int notificationNumber = 0;
        INotificationManager notificationManager;
        /// <summary>
        /// Fills the labels and wires the three button handlers; an INotificationManager must be
        /// registered with the dependency service, since its event is used at once and a null
        /// result would throw.
        /// </summary>
        public UrduPopUp(string programName, DateTime prgStartTime)
        {
            InitializeComponent();
            ProgramName = programName;
            ProgramStart = prgStartTime;
            LblProgramName.Text = ProgramName;
            // ToLongTimeString follows the current culture, so the shown start time matches device
            // settings.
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
            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            string time = ProgramStart.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            // Only the clock time of ProgramStart survives; it is placed on today's date, so a
            // start on another day is compared as if it were today.
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + time, CultureInfo.InvariantCulture);
            // The current time is cut to the minute the same way, so both sides lose their seconds
            // before subtracting.
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            // Seconds are scaled by 100, so the thresholds below are in hundredths of a second:
            // 30000 here is 300 seconds, five minutes.
            double difference = (ProgramTime - DateNow).TotalSeconds * 100;

            if (difference > 30000)
            {
                notificationNumber++;
                var title = ProgramName;
                var message = "The Program " + ProgramName + " starting within 5 Minutes";
                // The unmodified ProgramStart is passed, not the rebuilt today time, together with
                // the lead minutes and the URDU tag.
                notificationManager.ScheduleNotification(title, message, ProgramStart, 5, "URDU");
                // Closing every popup, not only this one, returns the user to the page beneath
                // once the reminder is set.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                // A negative gap means the start minute has passed; a gap from zero up to the
                // threshold leaves too little time for this lead.
                if (difference < 0)
                {

                    await DisplayAlert("Urdu Radio Notification", "Selected Program already started", "OK");
                }
                else
                {
                    await DisplayAlert("Urdu Radio Notification", "Selected program within due time", "OK");
                }
            }

        }

        private async void BtnNotifybefore30Minutes_Clicked(object sender, EventArgs e)
        {
            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            string time = ProgramStart.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + time, CultureInfo.InvariantCulture);
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            double difference = (ProgramTime - DateNow).TotalSeconds * 100;

            // 180000 is 1800 seconds, thirty minutes, so the program must be more than thirty
            // minutes away.
            if (difference > 180000)
            {
                notificationNumber++;
                var title = ProgramName;
                var message = "The Program " + ProgramName + " starting within 30 Minutes";
                notificationManager.ScheduleNotification(title, message, ProgramStart, 30, "URDU");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                if (difference < 0)
                {

                    await DisplayAlert("Urdu Radio Notification", "Selected Program already started", "OK");
                }
                else
                {
                    await DisplayAlert("Urdu Radio Notification", "Selected program within due time", "OK");
                }
            }

        }
        private async void BtnNotifybefore15Minutes_Clicked(object sender, EventArgs e)
        {
            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            string time = ProgramStart.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + time, CultureInfo.InvariantCulture);
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            double difference = (ProgramTime - DateNow).TotalSeconds * 100;

            // 90000 is 900 seconds. Example: start 10:20 PM, now 10:10 PM gives 600 seconds,
            // 60000, so this button shows the due-time alert while the five-minute button
            // schedules.
            if (difference > 90000)
            {
                notificationNumber++;
                var title = ProgramName;
                var message = "The Program " + ProgramName + " starting within 15 Minutes";
                notificationManager.ScheduleNotification(title, message, ProgramStart, 15, "URDU");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                if (difference < 0)
                {

                    await DisplayAlert("Urdu Radio Notification", "Selected Program already started", "OK");
                }
                else
                {
                    await DisplayAlert("Urdu Radio Notification", "Selected program within due time", "OK");
                }
            }

        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            // Passing true animates the close, and all stacked popups are removed.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
        }

       
    }
}
