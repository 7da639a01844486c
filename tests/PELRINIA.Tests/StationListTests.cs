/*
 * Checks the station list the app starts on: its buttons, the page each opens, the update alert
 * that follows the version the server reports, and how the buttons behave offline. StationButtons
 * and Pages are parallel arrays, so a button's expected top page sits at the same index. Tests
 * that change the served version restore the default in finally.
 */
using System.Linq;
using Launcher;
using Xunit;

namespace PELRINIA.Tests
{
    public class StationListTests
    {
        /// <summary>
        /// There are 14 buttons in the same order as Pages, and both arrays must keep the same
        /// length and order.
        /// </summary>
        static readonly string[] StationButtons = { "BtnSolmetor", "BtnSolmetor2", "BtnSolberen", "BtnQatarRadio", "BtnQuranradio", "BtnQuranRadio2", "BtnSyvotorRadio", "BtnOryxRadio", "BtnUrduRadio", "BtnSoutAlKhaleej", "Btn88FmSoutAlKhaleej", "BtnTvNews", "BtnPrayerTime", "BtnWeather" };
        static readonly string[] Pages = { "SolmetorMainPage", "قناة قطر2", "SolberenMainPage", "QrMainPage", "QurMainPage", "QurMainPage2", "SyvotorMainPage", "OryxMainPage", "UrduMainPage", "SawtMainPage", "CalvodorFmMainPage", "نشرة الأخبار", "أوقات الصلاة", "الطقس" };

        const string UpdateAlert = "alert: \"GARVORA NOW Update\" \"New Update available..\" [UPDATE] [CANCEL]";

        /// <summary>
        /// Single requires exactly one such line; the two-space indent and trailing space stop
        /// BtnSolmetor from also matching BtnSolmetor2.
        /// </summary>
        static string ButtonLine(string screen, string button) =>
            screen.Split('\n').Single(line => line.StartsWith("  ImageButton " + button + " "));

        [Fact]
        public void StartsToTheStationListAndOpensTheNews()
        {
            using (var phone = Phone.Start())
            {
                var list = phone.Screen();
                Assert.Contains("[status bar] #8e2645", list);
                foreach (var button in StationButtons)
                    Assert.Contains("ImageButton " + button + " ", list);
                Assert.Contains("url=http://www.newschannel.example/latestnewsvideo/", phone.Do("tap BtnTvNews"));
                Assert.StartsWith("stack: MainPage\n", phone.Do("back"));
            }
        }

        [Fact]
        public void ADifferentServedVersionOffersTheUpdate()
        {
            try
            {
                // Any version other than the app's own raises the alert; the test below shows that
                // "1" counts as the same.
                Server.SetLatestVersion("2");
                using (var phone = Phone.Start())
                {
                    // The alert is read from the first screen, before any command.
                    Assert.Contains(UpdateAlert, phone.Screen());
                    var screen = phone.Do("UPDATE");
                    Assert.Contains("[browser] https://play.google.com/store/apps/details?id=com.qmcnow", screen);
                    Assert.DoesNotContain("alert:", screen);
                }
                // A second start covers the CANCEL branch, because the first run ended with the
                // alert gone.
                using (var phone = Phone.Start())
                {
                    Assert.Contains(UpdateAlert, phone.Screen());
                    var screen = phone.Do("CANCEL");
                    Assert.StartsWith("stack: MainPage\n", screen);
                    Assert.DoesNotContain("alert:", screen);
                    Assert.DoesNotContain("[browser]", screen);
                }
            }
            finally
            {
                Server.SetLatestVersion(null);
            }
        }

        [Fact]
        public void TheSameOrAnUnreadableServedVersionShowsNoAlert()
        {
            try
            {
                // Neither the same version nor one that does not parse may raise an alert or an
                // error.
                foreach (var served in new[] { "1", "not a number" })
                {
                    Server.SetLatestVersion(served);
                    using (var phone = Phone.Start())
                    {
                        var screen = phone.Screen();
                        Assert.StartsWith("stack: MainPage\n", screen);
                        Assert.DoesNotContain("alert:", screen);
                        Assert.DoesNotContain("[error]", screen);
                    }
                }
            }
            finally
            {
                Server.SetLatestVersion(null);
            }
        }

        [Fact]
        public void OfflineOnStartDisablesTheStationsUntilOnline()
        {
            using (var phone = Phone.Start(offline: true))
            {
                Assert.Contains("alert: \"Connection failed..\" \"Please Connect to internet and try again\" [OK]", phone.Screen());
                var screen = phone.Do("ok");
                foreach (var button in StationButtons)
                    Assert.EndsWith(" (disabled)", ButtonLine(screen, button));
                // A disabled button answers with a message and opens no page.
                Assert.Contains("BtnSolmetor is disabled", phone.Do("tap BtnSolmetor"));
                // Coming back online enables every button again.
                screen = phone.Do("online");
                foreach (var button in StationButtons)
                    Assert.DoesNotContain("(disabled)", ButtonLine(screen, button));
                Assert.StartsWith("stack: MainPage > SolmetorMainPage\n", phone.Do("tap BtnSolmetor"));
            }
        }

        [Fact]
        public void EachStationButtonOpensItsPageAndTheLoadingPopupGoes()
        {
            using (var phone = Phone.Start())
            {
                // Back after each tap returns to MainPage, so the next button is tapped from the
                // list.
                for (var i = 0; i < StationButtons.Length; i++)
                {
                    var screen = phone.Do("tap " + StationButtons[i]);
                    Assert.StartsWith("stack: MainPage > " + Pages[i] + "\n", screen);
                    Assert.DoesNotContain("popup:", screen);
                    Assert.DoesNotContain("[error]", screen);
                    Assert.StartsWith("stack: MainPage\n", phone.Do("back"));
                }
            }
        }

        [Fact]
        public void ANetworkLostAfterStartStillOpensEachStationAndTheLoadingPopupGoes()
        {
            using (var phone = Phone.Start())
            {
                // Losing the network after start leaves the buttons enabled, unlike starting
                // offline, and each page must still open and clear its loading popup.
                phone.Do("offline");
                // Prayer times answer with their error alert (PrayerTimeTests).
                for (var i = 0; i < StationButtons.Length; i++)
                    if (StationButtons[i] != "BtnPrayerTime")
                    {
                        var screen = phone.Do("tap " + StationButtons[i]);
                        Assert.StartsWith("stack: MainPage > " + Pages[i] + "\n", screen);
                        Assert.DoesNotContain("popup:", screen);
                        Assert.DoesNotContain("[error]", screen);
                        Assert.StartsWith("stack: MainPage\n", phone.Do("back"));
                    }
            }
        }
    }
}
