/*
 * Shows a popup for one radio programme and lets the user pick a reminder 5, 15 or 30 minutes
 * before it starts. The constructor fills the labels, wires the three buttons and hooks the shared
 * notification handler. Each button handler works out how long it is until the start, today, and
 * compares that with its lead time. If there is more time than the lead, it schedules a
 * notification through the platform notification manager and closes the popups. Otherwise it shows
 * an alert and leaves the popup open.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyvotorPopup : PopupPage
    {
        private string ProgramName;
        /// <summary>
        /// Time of day only. Every handler combines it with today's date, so a programme after
        /// midnight is treated as earlier today.
        /// </summary>
        private TimeSpan ProgramStart;
        private INotificationManager notificationManager;
        private int notificationNumber = 0;
        /// <summary>
        /// The programme name and start time come from the caller and are kept for the three
        /// reminder handlers.
        /// </summary>
        public SyvotorPopup(string programName, TimeSpan programTime)
        {
            InitializeComponent();
            ProgramName = programName;
            ProgramStart = programTime;
            LblProgramName.Text = ProgramName;
            // Shown in TimeSpan's default form, so 18:30 appears as "18:30:00".
            LblProgramStart.Text = programTime.ToString();
            this.BtnNotifybefore15Minutes.Clicked += BtnNotifybefore15Minutes_Clicked;
            this.BtnNotifybefore30Minutes.Clicked += BtnNotifybefore30Minutes_Clicked;
            this.BtnNotifybefore5Minutes.Clicked += BtnNotifybefore5Minutes_Clicked;
            // Gets the platform implementation registered with DependencyService. Scheduling and
            // the received event both go through this instance.
            notificationManager = DependencyService.Get<INotificationManager>();
            // A fired reminder opens the notification page once, on the app's navigation. Taking
            // the shared handler off first keeps it added once however many popups are opened.
            notificationManager.NotificationReceived -= SolmetorNotification.OnNotificationReceived;
            notificationManager.NotificationReceived += SolmetorNotification.OnNotificationReceived;
        }
        private async void BtnNotifybefore5Minutes_Clicked(object sender, EventArgs e)
        {
            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            // Today's date plus the programme's time of day, parsed in the invariant culture. The
            // programme is always assumed to start today.
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + ProgramStart.ToString(), CultureInfo.InvariantCulture);
            // Now is rebuilt from its date and its "hh:mm tt" text, which drops the seconds. Both
            // sides of the subtraction are therefore whole minutes.
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            // Seconds until the start, multiplied by 100. The thresholds below are lead minutes ×
            // 60 × 100. A negative value means the start time has passed today.
            var difference = (ProgramTime - DateNow).TotalSeconds * 100;

            // 30000 is 5 minutes. For example, with a start at 18:30 and the time now 18:20, the
            // difference is 600 × 100 = 60000, so the reminder is scheduled. Exactly 5 minutes
            // left falls to the last branch.
            if (difference > 30000)
            {
                notificationNumber++;
                string title = ProgramName;
                string message = "The Program  " + ProgramName + " starting within 5 Minutes";

                // Passes today's date plus the start time, and 5, the same lead as this button, to
                // the notification manager.
                notificationManager.ScheduleNotification(title, message, DateTime.Today + ProgramStart, 5, "SYVOTOR");

                // PopAllAsync closes every popup on the Rg stack, not only this one.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();

            }
            else if (difference < 0)
            {
                await DisplayAlert("SYVOTOR Radio Notification", "Selected Program already started", "OK");
            }
            else
            {
                await DisplayAlert("SYVOTOR Radio Notification", "Selected Program Within 5 minutes", "OK");
            }

        }
        /// <summary>
        /// Same steps as the 5-minute handler, with a 30-minute lead.
        /// </summary>
        private async void BtnNotifybefore30Minutes_Clicked(object sender, EventArgs e)
        {

            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + ProgramStart.ToString(), CultureInfo.InvariantCulture);
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            var difference = (ProgramTime - DateNow).TotalSeconds * 100;
            // 180000 is 30 × 60 × 100. With the 18:20 / 18:30 example, 60000 is under this
            // threshold, so the user gets the "Within 30 minutes" alert instead.
            if (difference > 180000)
            {
                notificationNumber++;
                string title = ProgramName;
                string message = "The Program " + ProgramName + " starting within 30 Minutes";

                notificationManager.ScheduleNotification(title, message, DateTime.Today + ProgramStart, 30, "SYVOTOR");

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();

            }
            else if(difference < 0)
            {
                await DisplayAlert("SYVOTOR Radio Notification", "Selected Program already started", "OK");

            }
            else
            {
                await DisplayAlert("SYVOTOR Radio Notification", "Selected Program Within 30 minutes", "OK");

            }

        }

        /// <summary>
        /// Same steps as the 5-minute handler, with a 15-minute lead.
        /// </summary>
        private async void BtnNotifybefore15Minutes_Clicked(object sender, EventArgs e)
        {

            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + ProgramStart.ToString(), CultureInfo.InvariantCulture);
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            var difference = (ProgramTime - DateNow).TotalSeconds * 100;

            // 90000 is 15 × 60 × 100.
            if (difference > 90000)
            {
                notificationNumber++;
                string title = ProgramName;
                string message = "The Program " + ProgramName + " starting within 15 Minutes";

                notificationManager.ScheduleNotification(title, message, DateTime.Today + ProgramStart,15, "SYVOTOR");

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();

            }
            else if (difference < 0)
            {
                await DisplayAlert("SYVOTOR Radio Notification", "Selected Program already started", "OK");

            }
            else
            {
                await DisplayAlert("SYVOTOR Radio Notification", "Selected Program Within 15 minutes", "OK");
            }

        }

        /// <summary>
        /// Dismisses the popup without scheduling anything, closing every open popup just like the
        /// successful reminder paths.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {

            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
        }
    }
}
