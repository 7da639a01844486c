/*
 * Shows a program's name and start time in a popup and lets the user ask for a reminder 5, 15 or
 * 30 minutes before it starts. The constructor fills the labels, wires the three buttons and gets
 * the platform notification manager through DependencyService, which each button handler then
 * uses. Each handler rebuilds the start as today's date plus the program's clock time and compares
 * it with the current minute. It then either schedules the reminder and closes every popup, or
 * shows an alert saying why it can't.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OryxPopUp : PopupPage
    {
        #region ReceiveProgramNameStartTime

        /// <summary>
        /// Set once in the constructor and read by every handler for the notification title and
        /// message.
        /// </summary>
        private string ProgramName;

        /// <summary>
        /// The handlers use only its time of day; they replace its date with today's.
        /// </summary>
        private System.DateTime ProgramStart;

        #endregion ReceiveProgramNameStartTime

        private INotificationManager notificationManager;

        private int notificationNumber = 0;

        public OryxPopUp(string programName, System.DateTime prgStartTime)
        {
            InitializeComponent();

            ProgramName = programName;

            ProgramStart = prgStartTime;

            LblProgramName.Text = ProgramName;

            // Uses the device culture's long time format, unlike the invariant formats the
            // handlers parse.
            LblProgramStart.Text = prgStartTime.ToLongTimeString();

            // The three handlers differ only in threshold, lead minutes and message text.
            BtnNotifybefore15Minutes.Clicked += BtnNotifybefore15Minutes_Clicked;

            BtnNotifybefore30Minutes.Clicked += BtnNotifybefore30Minutes_Clicked;

            BtnNotifybefore5Minutes.Clicked += BtnNotifybefore5Minutes_Clicked;

            // The lines below use it without a null check, so a platform implementation must be
            // registered.
            notificationManager = DependencyService.Get<INotificationManager>();

            // A fired reminder opens the notification page once, on the app's navigation. Taking
            // the shared handler off first keeps it added once however many popups are opened.
            notificationManager.NotificationReceived -= SolmetorNotification.OnNotificationReceived;
            notificationManager.NotificationReceived += SolmetorNotification.OnNotificationReceived;
        }

        #region Remind Before 5 Minutes

        private async void BtnNotifybefore5Minutes_Clicked(object sender, System.EventArgs e)
        {
            string TodayDate = System.DateTime.Now.ToString("MM/dd/yyy", System.Globalization.CultureInfo.InvariantCulture);

            string time = ProgramStart.ToString("hh:mm tt", System.Globalization.CultureInfo.InvariantCulture);

            // Formatting with "hh:mm tt" drops seconds, so both ProgramTime and DateNow fall on a
            // whole minute of today.
            System.DateTime ProgramTime = System.Convert.ToDateTime(TodayDate + " " + time, System.Globalization.CultureInfo.InvariantCulture);

            System.DateTime DateNow = System.Convert.ToDateTime(System.DateTime.Now.ToString("MM/dd/yyy", System.Globalization.CultureInfo.InvariantCulture) + " " + System.DateTime.Now.ToString("hh:mm tt", System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);

            // Seconds times 100, so 30000 stands for 300 s, the 5-minute lead. Example: start
            // 14:40, now 14:30:45 becomes 14:30, giving 600 s and 60000, which passes. A start at
            // exactly 14:35 gives 30000 and is refused, because the test is strict.
            double difference = (ProgramTime - DateNow).TotalSeconds * 100;

            if (difference > 30000)
            {
                notificationNumber++;
                string title = ProgramName;
                string message = "The Program " + ProgramName + " starting within 5 Minutes";
                // Passes the original ProgramStart, not the rebuilt ProgramTime, with 5 as the
                // lead in minutes.
                notificationManager.ScheduleNotification(title, message, ProgramStart, 5, "ORYX");

                // Runs only after scheduling and closes this popup and any others on the popup
                // stack.
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                // A value below zero means the start minute has already passed today. From zero up
                // to the threshold, not enough lead time is left.
                if (difference < 0.0)
                {
                    await DisplayAlert("Oryx Radio Notification", "Selected Program already started", "OK");
                }
                else
                {
                    await DisplayAlert("Oryx Radio Notification", "Selected program within due time", "OK");
                }
            }
        }

        #endregion Remind Before 5 Minutes

        #region Remind Before 30 Minutes

        private async void BtnNotifybefore30Minutes_Clicked(object sender, System.EventArgs e)
        {
            string TodayDate = System.DateTime.Now.ToString("MM/dd/yyy", System.Globalization.CultureInfo.InvariantCulture);

            string time = ProgramStart.ToString("hh:mm tt", System.Globalization.CultureInfo.InvariantCulture);

            System.DateTime ProgramTime = System.Convert.ToDateTime(TodayDate + " " + time, System.Globalization.CultureInfo.InvariantCulture);

            System.DateTime DateNow = System.Convert.ToDateTime(System.DateTime.Now.ToString("MM/dd/yyy", System.Globalization.CultureInfo.InvariantCulture) + " " + System.DateTime.Now.ToString("hh:mm tt", System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);

            double difference = (ProgramTime - DateNow).TotalSeconds * 100;

            // 180000 stands for 1800 s, the 30-minute lead. With the 14:40 start and 14:30 now
            // from above, 60000 falls short and the within-due-time alert shows.
            if (difference > 180000)
            {
                notificationNumber++;
                string title = ProgramName;
                string message = "The Program " + ProgramName + " starting within 30 Minutes";
                // Same call as the 5-minute case, with 30 as the lead.
                notificationManager.ScheduleNotification(title, message, ProgramStart, 30, "ORYX");

                await PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                if (difference < 0.0)
                {
                    await DisplayAlert("Oryx Radio Notification", "Selected Program already started", "OK");
                }
                else
                {
                    await DisplayAlert("Oryx Radio Notification", "Selected program within due time", "OK");
                }
            }
        }


        #endregion Remind Before 30 Minutes

        #region Remind Before 15 Minutes

        private async void BtnNotifybefore15Minutes_Clicked(object sender, System.EventArgs e)
        {
            string TodayDate = System.DateTime.Now.ToString("MM/dd/yyy", System.Globalization.CultureInfo.InvariantCulture);

            string time = ProgramStart.ToString("hh:mm tt", System.Globalization.CultureInfo.InvariantCulture);

            System.DateTime ProgramTime = System.Convert.ToDateTime(TodayDate + " " + time, System.Globalization.CultureInfo.InvariantCulture);

            System.DateTime DateNow = System.Convert.ToDateTime(System.DateTime.Now.ToString("MM/dd/yyy", System.Globalization.CultureInfo.InvariantCulture) + " " + System.DateTime.Now.ToString("hh:mm tt", System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);

            double difference = (ProgramTime - DateNow).TotalSeconds * 100;

            // 90000 stands for 900 s, the 15-minute lead. A start 20 minutes away gives 120000 and
            // is scheduled.
            if (difference > 90000)
            {
                notificationNumber++;
                string title = ProgramName;
                string message = "The Program " + ProgramName + " starting within 15 Minutes";
                notificationManager.ScheduleNotification(title, message, ProgramStart, 15, "ORYX");

                await PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                if (difference < 0.0)
                {
                    await DisplayAlert("Oryx Radio Notification", "Selected Program already started", "OK");
                }
                else
                {
                    await DisplayAlert("Oryx Radio Notification", "Selected program within due time", "OK");
                }
            }
        }

        #endregion Remind Before 15 Minutes

        /// <summary>
        /// Dismisses every open popup without scheduling anything.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            await PopupNavigation.Instance.PopAllAsync(true);
        }
    }
}
