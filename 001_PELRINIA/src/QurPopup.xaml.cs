/*
 * Shows a popup with a program's name and start time, with three buttons that each ask the
 * platform notification service for a reminder 5, 15 or 30 minutes before that start. The
 * constructor fills the labels, wires the buttons and fetches the notification manager, which
 * every click handler then uses. Each handler puts the start time and the current time on today's
 * date to the minute and compares the gap with its lead time. If the gap is long enough, it
 * schedules the reminder and closes all popups; otherwise it shows an alert saying why not.
 */
using System;
using System.Globalization;

using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QurPopup : Rg.Plugins.Popup.Pages.PopupPage
	{
        string ProgramName;
        /// <summary>
        /// Only the time of day of this value feeds the gap checks, since the handlers pair it with
        /// today's date.
        /// </summary>
        DateTime ProgramStart;

        /// <summary>
        /// Resolved once in the constructor and shared by all three click handlers.
        /// </summary>
        INotificationManager notificationManager;
        private int notificationNumber = 0;
        public QurPopup(string programName,DateTime prgStartTime)
		{
           
            InitializeComponent();
            ProgramName = programName;
            ProgramStart = prgStartTime;
            LblProgramName.Text = ProgramName;
            // The label uses the device culture's long time format, while the handlers format the
            // same value with the invariant culture.
            LblProgramStart.Text = prgStartTime.ToLongTimeString();
            BtnNotifybefore15Minutes.Clicked += BtnNotifybefore15Minutes_Clicked;
            BtnNotifybefore30Minutes.Clicked += BtnNotifybefore30Minutes_Clicked;
            BtnNotifybefore5Minutes.Clicked += BtnNotifybefore5Minutes_Clicked;
            // If no implementation is registered with the dependency service, this is null and the
            // unsubscribe below throws.
            notificationManager = DependencyService.Get<INotificationManager>();
            // A fired reminder opens the notification page once, on the app's navigation. Taking
            // the shared handler off first keeps it added once however many popups are opened.
            notificationManager.NotificationReceived -= SolmetorNotification.OnNotificationReceived;
            notificationManager.NotificationReceived += SolmetorNotification.OnNotificationReceived;

        }

        private async void BtnNotifybefore5Minutes_Clicked(object sender, EventArgs e)
        {
           
            // Both times pass through "hh:mm tt" text, so seconds are dropped and the gap is
            // always a whole number of minutes.
            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            string time = ProgramStart.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            // The text is written and read back in the invariant culture, so its month/day order
            // holds whatever the device's culture.
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + time, CultureInfo.InvariantCulture);
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            // The gap in seconds is scaled by 100, so each threshold is its minutes times 6000.
            // Example: start 10:20, now 10:10 gives 600 s, scaled to 60000, which passes the
            // 5-minute check.
            double difference = (ProgramTime - DateNow).TotalSeconds * 100;
            // The test is strictly greater, so a gap of exactly 5 minutes falls through to the
            // alert instead of scheduling.
            if (difference > 30000)
            {
                notificationNumber++;
                string title = "GARVORA NOW";
                string message = "The Program " + ProgramName + " starting within 5 Minutes";
                // The unmodified start time and the lead in minutes are passed on. After
                // scheduling, every open popup is closed with animation.
                notificationManager.ScheduleNotification(title, message, ProgramStart, 5, "QUR");
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                // A gap of exactly zero is not negative, so a program starting this very minute
                // gets the "within" alert.
                if (difference < 0)
                {
                    await DisplayAlert("Quran Radio Notification", "Selected Program already started", "OK");
                }
                else
                {
                    await DisplayAlert("Quran Radio Notification", "Selected Program Within 5 minutes", "OK");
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
            // 30 minutes is 1800 s, scaled to 180000. With the 10:20/10:10 example, the 60000 gap
            // falls short, so the "within 30 minutes" alert is shown.
            if (difference > 180000)
            {
                notificationNumber++;
                string title = "GARVORA NOW";
                string message = "The Program " + ProgramName + " starting within 30 Minutes";
                notificationManager.ScheduleNotification(title, message, ProgramStart, 30, "QUR");
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                if (difference < 0)
                {
                    await DisplayAlert("Quran Radio Notification", "Selected Program already started", "OK");
                }
                else
                {
                   await DisplayAlert("Quran Radio Notification", "Selected Program Within 30 minutes", "OK");
                }
            }
        }
        private async void BtnNotifybefore15Minutes_Clicked(object sender, EventArgs e)
        {
            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            string time = ProgramStart.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + time, CultureInfo.InvariantCulture);
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            double difference =(ProgramTime - DateNow).TotalSeconds * 100;
            // 15 minutes is 900 s, scaled to 90000. A 20-minute gap gives 120000 and schedules the
            // reminder.
            if (difference >  90000)
            {
                notificationNumber++;
                string title = "GARVORA NOW";
                string message = "The Program " + ProgramName + " starting within 15 Minutes";
                notificationManager.ScheduleNotification(title, message,ProgramStart, 15, "QUR");
                await  PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                if (difference < 0)
                {
                    await DisplayAlert("Quran Radio Notification", "Selected Program already started", "OK");
                }
                else
                {
                  await  DisplayAlert("Quran Radio Notification", "Selected Program Within 15 minutes","OK");
                }
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
           // Closes all open popups, not only this one.
           await  PopupNavigation.Instance.PopAllAsync(true);
        }
    }
}
