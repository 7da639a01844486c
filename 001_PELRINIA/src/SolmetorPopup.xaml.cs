/*
 * Shows a popup for one program with its name and start time, and lets the user pick a reminder 5,
 * 15 or 30 minutes before it. The constructor fills the labels, wires the three buttons and
 * fetches the platform notification manager from the DependencyService. Each button handler
 * rebuilds the start as today's date plus the program's clock time and compares it with the
 * current minute. It then either schedules a reminder and closes all open popups, or shows an
 * alert saying the program has started or is too close. A tap on the background also closes all
 * popups.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace PELRINIA
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolmetorPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        private string ProgramName;
        /// <summary>
        /// Only the hour and minute of this value are used in the reminder checks, because each
        /// handler replaces its date with today's.
        /// </summary>
        private DateTime ProgramStart;
        int notificationNumber = 0;

        INotificationManager notificationManager;
        public SolmetorPopup(string programName, DateTime prgStartTime)
        {
            InitializeComponent();
            ProgramName = programName;
            ProgramStart = prgStartTime;
            LblProgramName.Text = ProgramName;
            // ToLongTimeString formats with the current culture, unlike the invariant formats the
            // button handlers use for their checks.
            LblProgramStart.Text = prgStartTime.ToLongTimeString();
            BtnNotifybefore15Minutes.Clicked += BtnNotifybefore15Minutes_Clicked;
            BtnNotifybefore30Minutes.Clicked += BtnNotifybefore30Minutes_Clicked;
            BtnNotifybefore5Minutes.Clicked += BtnNotifybefore5Minutes_Clicked;

            // Fetched once here and shared by all three button handlers.
            notificationManager = DependencyService.Get<INotificationManager>();
            // A fired reminder opens the notification page once, on the app's navigation. Taking
            // the shared handler off first keeps it added once however many popups are opened.
            notificationManager.NotificationReceived -= SolmetorNotification.OnNotificationReceived;
            notificationManager.NotificationReceived += SolmetorNotification.OnNotificationReceived;
        }

        private async void BtnNotifybefore5Minutes_Clicked(object sender, EventArgs e)
        {

         
            // Both times are round-tripped through invariant "hh:mm tt" strings, which drops the
            // seconds, so the comparison works in whole minutes. With a start at 23:50 on any
            // date, ProgramTime becomes today at 23:50.
            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            string time = ProgramStart.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + time, CultureInfo.InvariantCulture);
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            // difference is the gap in seconds times 100. With the start at 20:10 and now 20:00, the gap
            // is 600 s and difference is 60000.
            var difference = (ProgramTime - DateNow).TotalSeconds * 100;

         
            // 30000 is 300 s, five minutes. A gap of exactly five minutes or less, down to zero,
            // takes the else branch.
            if ( difference > 30000)
            {             
                notificationNumber ++;
                var title = "GARVORA NOW";
                var message = "The Program " + ProgramName + " starting within 5 Minutes";
                // The reminder is scheduled against the full ProgramStart, not the rebuilt
                // ProgramTime, with the lead of 5 passed alongside it.
                notificationManager.ScheduleNotification(title, message, ProgramStart, 5, "SOLMETOR");
                // Popups are closed only after a reminder is scheduled. When an alert is shown
                // instead, this popup stays open so the user can pick a shorter lead.
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                // A negative value means today's start minute is already behind the current
                // minute.
                if (difference < 0)
                {
                    await DisplayAlert("Lumen TV Notification", "Selected Program already started", "OK");
                    
                }
                else
                {
                    await DisplayAlert("Lumen TV Notification", "Selected program within due time", "OK");
                }
            }

        }

        private async void BtnNotifybefore30Minutes_Clicked(object sender, EventArgs e)
        {

            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            string time = ProgramStart.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + time, CultureInfo.InvariantCulture);
            DateTime DateNow = Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            var difference = (ProgramTime - DateNow).TotalSeconds * 100;

            // 180000 is 1800 s, thirty minutes. At 20:00, a 20:25 start gives 150000, so it falls
            // through to an alert.
            if (difference > 180000)
            {
                notificationNumber ++;
                var title = "GARVORA NOW";
                var message = "The Program " + ProgramName + " starting within 30 Minutes";
                notificationManager.ScheduleNotification(title, message, ProgramStart, 30,"SOLMETOR");
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                if (difference < 0)
                {
                    await DisplayAlert("Lumen TV Notification", "Selected Program already started", "OK");
                }
                else
                {
                    await DisplayAlert("Lumen TV Notification", "Selected program within due time", "OK");
                }
            }

        }




        private async void BtnNotifybefore15Minutes_Clicked(object sender, EventArgs e)
        {           
            string TodayDate = DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture);
            string time = ProgramStart.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            DateTime ProgramTime = Convert.ToDateTime(TodayDate + " " + time, CultureInfo.InvariantCulture);
            DateTime DateNow =  Convert.ToDateTime(DateTime.Now.ToString("MM/dd/yyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            var difference = (ProgramTime - DateNow).TotalSeconds * 100;
                    
            // 90000 is 900 s, fifteen minutes. At 20:00, a 20:20 start gives 120000, so a reminder
            // is scheduled.
            if (difference > 90000)
            {
                notificationNumber ++;
                var title = "GARVORA NOW";
                var message = "The Program " + ProgramName + " starting within 15 Minutes";
                notificationManager.ScheduleNotification(title, message, ProgramStart, 15, "SOLMETOR");
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                if (difference < 0)
                {
                    await DisplayAlert("Lumen TV Notification", "Selected Program already started", "OK");
                }
                else
                {
                    await DisplayAlert("Lumen TV Notification", "Selected program within due time", "OK");
                }                
            }            

        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Closes every open popup, this one included, with animation, and schedules nothing.
            await PopupNavigation.Instance.PopAllAsync(true);
        }
    }
}
