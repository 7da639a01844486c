/*
 * Shows a popup with a program's name and start time, and lets the user book a reminder 5, 15 or
 * 30 minutes before the program starts. The constructor fills the labels, wires the three buttons
 * and fetches the platform notification manager from the DependencyService. Each button handler
 * rebuilds the start time on today's date and measures how far away it is. It then either
 * schedules the reminder and closes the popups, or shows an alert saying there is too little time
 * left. Tapping closes the popups as well.
 */
using System;
using System.Globalization;

using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolberenPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// ProgramName and ProgramStart are set once in the constructor and read by every button
        /// handler.
        /// </summary>
        string ProgramName;
        DateTime ProgramStart;
        int notificationNumber = 0;
        /// <summary>
        /// Resolved from the DependencyService in the constructor and used by all three handlers to
        /// schedule reminders.
        /// </summary>
        INotificationManager notificationManager;
        public SolberenPopup(string programName ,DateTime prgStartTime)
        {
            InitializeComponent();
            ProgramName = programName;
            ProgramStart = prgStartTime;
            LblProgramName.Text = ProgramName;
            // Shows only the time, in the current culture's long time format; the date part of the
            // start is not displayed.
            LblProgramStart.Text = prgStartTime.ToLongTimeString();

            // The three handlers differ only in lead time, threshold and message text.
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
            // Both times are rebuilt on today's date and cut to whole minutes by formatting with
            // "hh:mm tt" and parsing back with the invariant culture. Only the clock time of
            // ProgramStart counts, and seconds are dropped.
            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            string time = ProgramStart.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + time, CultureInfo.InvariantCulture);
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            TimeSpan ts = ProgramTime - DateNow;
            // The gap in seconds is scaled by 100, so 30000 here means 300 seconds, the
            // five-minute lead. Example: a start of 8:20 PM with the time now 8:10 PM gives 600 s,
            // a difference of 60000, which passes.
            double difference = ts.TotalSeconds * 100;
            // The test is strict, so a start exactly five minutes away gives 30000 and falls
            // through to the alert.
            if (difference > 30000)
            {
                notificationNumber++;
                string title = $"GARVORA NOW";
                string message = $"The Program {ProgramName} starting within 5 Minutes";
                // Passes the original ProgramStart, not the rebuilt ProgramTime, with 5 as the
                // lead minutes and a channel tag.
                notificationManager.ScheduleNotification(title, message, ProgramStart, 5, "SOLBEREN");
                // PopAllAsync closes every open popup, not just this one.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
            }
            else
            {
                // A negative gap means the start clock time has already passed today; zero or a
                // small positive gap means there is too little lead time.
                if (difference < 0)
                {
                    await this.DisplayAlert("Solberen Channel Notification", "Selected Program already started", "OK");

                }
                else
                {
                    await this.DisplayAlert("Solberen Channel Notification", "Selected Program Within 5 minutes", "OK");
                }

            }
        }

        private async void BtnNotifybefore30Minutes_Clicked(object sender, EventArgs e)
        {
            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            string time = ProgramStart.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + time, CultureInfo.InvariantCulture);
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            TimeSpan ts = ProgramTime - DateNow;
            double difference = ts.TotalSeconds * 100;
            // 180000 is 1800 seconds, thirty minutes. With the 8:20/8:10 example, 60000 is too
            // small, so the user sees the "Within 30 minutes" alert.
            if (difference > 180000)
            {
                notificationNumber++;
                string title = $"GARVORA NOW";
                string message = $"The Program {ProgramName} starting within 30 Minutes";            
                notificationManager.ScheduleNotification(title, message, ProgramStart, 30, "SOLBEREN");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
            }
            else
            {

                if (difference < 0)
                {
                    await this.DisplayAlert("Solberen Channel Notification", "Selected Program already started", "OK");

                }
                else
                {
                    await this.DisplayAlert("Solberen Channel Notification", "Selected Program Within 30 minutes", "OK");
                }


            }



        }


        private async void BtnNotifybefore15Minutes_Clicked(object sender, EventArgs e)
        {
            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            string time = ProgramStart.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + time, CultureInfo.InvariantCulture);
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            TimeSpan ts = ProgramTime - DateNow;
            double difference = ts.TotalSeconds * 100;
            // 90000 is 900 seconds, fifteen minutes; a start 20 minutes away gives 120000 and is
            // scheduled.
            if (difference > 90000)
            {
                notificationNumber++;
                string title = $"GARVORA NOW";
                string message = $"The Program {ProgramName} starting within 15 Minutes";
                notificationManager.ScheduleNotification(title, message, ProgramStart, 15, "SOLBEREN");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
            }
            else
            {
                if (difference < 0)
                {
                    await this.DisplayAlert("Solberen Channel Notification", "Selected Program already started", "OK");

                }
                else
                {
                    await this.DisplayAlert("Solberen Channel Notification", "Selected Program Within 15 minutes", "OK");
                }
            }

        }

        /// <summary>
        /// Uses the same close action as after a successful booking, taking every popup off the
        /// stack.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
        }
    }
}
