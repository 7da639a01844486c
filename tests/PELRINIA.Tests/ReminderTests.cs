/*
 * Drives the app with Phone text commands and checks the returned screen dumps for the reminder
 * popups that the stations' schedules open. Several tests push a popup straight onto
 * Application.Current.MainPage's navigation through Device.BeginInvokeOnMainThread, so its start
 * can be set relative to the clock. They then tap a BtnNotifybefore button and look for a booking,
 * a notification or an alert. Tests that compare times first call WaitPastMidnight, because the
 * popups work on times of day.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Launcher;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xunit;

namespace PELRINIA.Tests
{
    public class ReminderTests
    {
        [Fact]
        public void ABookedReminderFiresAtTheStartLessTheLeadAndOpensTheNotificationPage()
        {
            using (var phone = Phone.Start())
            {
                // Eight minutes covers the start, which is at most about six minutes and ten
                // seconds ahead, plus the waits.
                WaitPastMidnight(phone, 8);
                phone.Do("tap BtnSolmetor");
                phone.Do("tap جدول البث");
                // Popups opened and closed before, of this station and another, open no page of their own.
                phone.Do("pick LVSolmetorSchedule 0");
                phone.Do("tap CloseImage");
                Device.BeginInvokeOnMainThread(async () =>
                    await Application.Current.MainPage.Navigation.PushPopupAsync(new QrPopup("Music Mix", DateTime.Now)));
                phone.Do("screen");
                phone.Do("tap CloseImage");
                // Due on the first whole minute at least 10 s away: the start is then more than
                // 5 minutes away at minute precision, and the reminder fires within 70 s.
                var due = DateTime.Now.AddSeconds(70);
                // Seconds are dropped, so due lands 10 to 70 s ahead: at 10:15:20 the sum is
                // 10:16:30 and due is 10:16:00, 40 s away; at 10:15:55 due is 10:17:00, 65 s away.
                due = new DateTime(due.Year, due.Month, due.Day, due.Hour, due.Minute, 0);
                // The start is exactly the 5-minute lead after due, when the
                // BtnNotifybefore5Minutes reminder should fire.
                var start = due.AddMinutes(5);
                Device.BeginInvokeOnMainThread(async () =>
                    await Application.Current.MainPage.Navigation.PushPopupAsync(new SolmetorPopup("Evening News", start)));
                Assert.Contains("popup: SolmetorPopup", phone.Do("screen"));

                var booked = phone.Do("tap BtnNotifybefore5Minutes");
                Assert.DoesNotContain("popup:", booked);
                Assert.DoesNotContain("[notification]", booked);

                // Waits until 4 s before due, clamped at 0 if due is nearer: for due 40 s away
                // that is wait 36, so the next 6 s run from 4 s before due to 2 s after it.
                Assert.DoesNotContain("[notification]", phone.Do("wait " + Math.Max(0, (int)(due - DateTime.Now).TotalSeconds - 4)));
                var fired = phone.Do("wait 6");
                Assert.Contains("[notification] GARVORA NOW: The Program Evening News starting within 5 Minutes", fired);
                // Opening the notification pushes the Local Notifications page above the station
                // page that was showing.
                Assert.StartsWith("stack: MainPage > SolmetorMainPage > Local Notifications\n", fired);
            }
        }

        [Fact]
        public void AProgrammeAlreadyStartedIsNotBooked()
        {
            using (var phone = Phone.Start())
            {
                // One minute suffices: the row chosen below starts before now, and
                // WaitPastMidnight also skips the 00:00 minute.
                WaitPastMidnight(phone, 1);
                phone.Do("tap BtnSyvotorRadio");
                phone.Do("tap جدول البث");
                // Picks the half-hour row that began at least a minute ago, so it counts as
                // started at minute precision: at 00:45 it is (45 - 1) / 30 = 1, the 00:30 row; at
                // exactly 00:30 it is 29 / 30 = 0, the 00:00 row.
                var row = ((int)DateTime.Now.TimeOfDay.TotalMinutes - 1) / 30;
                Assert.Contains("popup: SyvotorPopup", phone.Do("pick LVSolmetorSchedule " + row));

                var screen = phone.Do("tap BtnNotifybefore15Minutes");
                Assert.Contains("alert: \"SYVOTOR Radio Notification\" \"Selected Program already started\" [OK]", screen);
                Assert.Contains("popup: SyvotorPopup", phone.Do("ok"));
            }
        }

        [Fact]
        public void AProgrammeSoonerThanTheLeadGetsTheWithinAlert()
        {
            using (var phone = Phone.Start())
            {
                WaitPastMidnight(phone, 4);
                phone.Do("tap BtnQatarRadio");
                phone.Do("tap جدول البث");
                // Two minutes is shorter than the 5-minute lead tapped below, which gives the
                // within alert instead of a booking.
                var start = DateTime.Now.AddMinutes(2);
                Device.BeginInvokeOnMainThread(async () =>
                    await Application.Current.MainPage.Navigation.PushPopupAsync(new QrPopup("Music Mix", start), true));
                Assert.Contains("popup: QrPopup", phone.Do("screen"));

                var screen = phone.Do("tap BtnNotifybefore5Minutes");
                Assert.Contains("alert: \"Qatar Radio Notification\" \"Selected Program Within 5 minutes\" [OK]", screen);
                Assert.Contains("popup: QrPopup", phone.Do("ok"));
            }
        }

        [Fact]
        public void ADayFirstCultureBooksTheReminderToo()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // Qatar's culture writes the day first: from the 13th of a month it cannot read a month-first date.
                CultureInfo.CurrentCulture = new CultureInfo("ar-QA");
                using (var phone = Phone.Start())
                {
                    WaitPastMidnight(phone, 41);
                    var start = DateTime.Now.AddMinutes(40);
                    // Factories build each popup only when it is pushed on the main thread;
                    // SyvotorPopup takes the time of day rather than a full DateTime.
                    var popups = new Func<PopupPage>[]
                    {
                        () => new SolmetorPopup("Evening News", start), () => new SolberenPopup("Match Highlights", start),
                        () => new QrPopup("Music Mix", start), () => new QurPopup("Recitation", start),
                        () => new SyvotorPopup("Morning Show", start.TimeOfDay), () => new UrduPopUp("Evening Talk", start),
                    };
                    foreach (var popup in popups)
                    {
                        Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.Navigation.PushPopupAsync(popup()));
                        Assert.Contains("popup: ", phone.Do("screen"));
                        // A 30-minute lead on a start 40 minutes away must book, without an error,
                        // and close every station's popup.
                        var booked = phone.Do("tap BtnNotifybefore30Minutes");
                        Assert.DoesNotContain("[error]", booked);
                        Assert.DoesNotContain("popup:", booked);
                    }
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TheCloseImageClosesThePopup()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnUrduRadio");
                phone.Do("tap جدول البث");
                Assert.Contains("popup: UrduPopUp", phone.Do("pick LVSolmetorSchedule 0"));

                var screen = phone.Do("tap CloseImage");
                Assert.DoesNotContain("popup:", screen);
                Assert.StartsWith("stack: MainPage > UrduMainPage\n", screen);
            }
        }

        [Fact]
        public void EachStationsScheduleRowOpensItsPopup()
        {
            // Each entry is the station button, its schedule tab label and the popup type a row
            // opens; only Oryx's tab has another label.
            var stations = new[]
            {
                ("BtnSolmetor", "جدول البث", "SolmetorPopup"),
                ("BtnSolberen", "جدول البث", "SolberenPopup"),
                ("BtnQatarRadio", "جدول البث", "QrPopup"),
                ("BtnQuranradio", "جدول البث", "QurPopup"),
                ("BtnSyvotorRadio", "جدول البث", "SyvotorPopup"),
                ("BtnOryxRadio", "GRILLE", "OryxPopUp"),
                ("BtnUrduRadio", "جدول البث", "UrduPopUp"),
            };
            foreach (var (button, tab, popup) in stations)
                using (var phone = Phone.Start())
                {
                    phone.Do("tap " + button);
                    // Takes row 1's first column, the text before the first pipe, as the programme
                    // name the popup must show.
                    var name = Regex.Match(phone.Do("tap " + tab), @"\n    1: ([^|\n]+?) \|").Groups[1].Value;
                    var screen = phone.Do("pick LVSolmetorSchedule 1");
                    // The trailing newline makes the popup type match in full, not as a prefix of
                    // a longer name.
                    Assert.Contains("popup: " + popup + "\n", screen);
                    Assert.Contains("LblProgramName \"" + name + "\"", screen);
                    Assert.Contains("LblProgramStart \"00:30:00\"", screen);
                }
        }

        /// <summary>
        /// The popups compare times of day only, so a test whose start would cross midnight first waits it out.
        /// </summary>
        static void WaitPastMidnight(Phone phone, int minutesBefore)
        {
            var now = DateTime.Now;
            var midnight = now.Date.AddDays(1);
            // Within the last minutesBefore minutes of the day it waits to 62 s past midnight: at
            // 23:55:00 with 8 that is 362 s, to 00:01:02. Within the 00:00 minute it waits to
            // 00:01:01, which is 41 s at 00:00:20.
            if (now > midnight.AddMinutes(-minutesBefore))
                phone.Do("wait " + ((int)(midnight - now).TotalSeconds + 62));
            else if (now.Hour == 0 && now.Minute == 0)
                phone.Do("wait " + (61 - now.Second));
        }
    }
}
