/*
 * Drives the prayer-time page end to end. Each test starts its own Phone in a using block, sends
 * it text commands through Do (tap, type, ok, offline) and checks the screen text that Do returns.
 * That text begins with a "stack:" line giving the page path, then lists labels and alerts one per
 * line. Commands run in order, and each one sees what the earlier ones left on the page.
 */
using Launcher;
using Xunit;

namespace PELRINIA.Tests
{
    public class PrayerTimeTests
    {
        /// <summary>
        /// These are the label lines expected for Doha, in 12-hour form with AM/PM. AlKhorTimes is
        /// in 24-hour form, so the two results differ in format as well as in times.
        /// </summary>
        const string DohaTimes = "  Label LblSubahTime \"4:52 AM\"\n  Label LblShrook \"شروق\"\n  Label LblShrookTime \"6:13 AM\"\n  Label LblDhuhr \"ظهر\"\n  Label LblDhuhrTime \"11:36 AM\"\n  Label LblAsr \"عصر\"\n  Label LblAsrTime \"2:37 PM\"\n  Label LblMaghrib \"مغرب\"\n  Label LblMaghribTime \"4:58 PM\"\n  Label LblIsha \"عشاء\"\n  Label LblIshaTime \"6:28 PM\"";
        const string AlKhorTimes = "  Label LblSubahTime \"04:53\"\n  Label LblShrook \"شروق\"\n  Label LblShrookTime \"06:15\"\n  Label LblDhuhr \"ظهر\"\n  Label LblDhuhrTime \"11:36\"\n  Label LblAsr \"عصر\"\n  Label LblAsrTime \"14:35\"\n  Label LblMaghrib \"مغرب\"\n  Label LblMaghribTime \"16:57\"\n  Label LblIsha \"عشاء\"\n  Label LblIshaTime \"18:27\"";
        /// <summary>
        /// This is the alert line, with its single OK button, shown when prayer times can't be
        /// loaded. Unknown cities and a lost network both expect it word for word.
        /// </summary>
        const string ErrorAlert = "alert: \"GARVORA NOW\" \"An Error Occured while loading Prayer Time.. Please try again later..\" [OK]";

        /// <summary>
        /// Types the city into TxtLocation, taps BtnSearch and returns only the screen after the
        /// tap. The screen printed by the typing step is dropped.
        /// </summary>
        static string Search(Phone phone, string city)
        {
            phone.Do("type TxtLocation " + city);
            return phone.Do("tap BtnSearch");
        }

        [Fact]
        public void OpensOnDohaWithTheStationsTimes()
        {
            using (var phone = Phone.Start())
            {
                var screen = phone.Do("tap BtnPrayerTime");
                Assert.StartsWith("stack: MainPage > أوقات الصلاة\n", screen);
                Assert.Contains("CustomEntry TxtLocation \"doha\"", screen);
                Assert.Contains(DohaTimes, screen);
            }
        }

        [Fact]
        public void AKnownCityShowsItsTimingsAndDohaOrQatarReadTheStationsFileAgain()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnPrayerTime");
                // Al Khor is searched first, so the Doha times seen for "QATAR" come from a new
                // load, not from the opening one. "QATAR" and "al khor" also vary the letter case.
                // The "al khor" screen is not checked; it only moves the page off Doha before the
                // last search.
                Assert.Contains(AlKhorTimes, Search(phone, "Al Khor"));
                Assert.Contains(DohaTimes, Search(phone, "QATAR"));
                Search(phone, "al khor");
                var screen = Search(phone, "Doha");
                Assert.Contains(DohaTimes, screen);
                Assert.DoesNotContain("alert:", screen);
            }
        }

        [Fact]
        public void AnUnknownCityGivesTheErrorAlertAndKeepsTheTimes()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnPrayerTime");
                // An unknown name must raise the alert while the Doha times loaded on opening stay
                // on screen. After "ok", no alert line is left.
                var screen = Search(phone, "Atlantis");
                Assert.Contains(ErrorAlert, screen);
                Assert.Contains(DohaTimes, screen);
                Assert.DoesNotContain("alert:", phone.Do("ok"));
            }
        }

        [Fact]
        public void ANetworkLostAfterStartGivesTheErrorAlert()
        {
            using (var phone = Phone.Start())
            {
                // The network goes off before the page opens, so its first load fails. The page is
                // still pushed and shows the alert, and the screen text has no "[error]" line.
                phone.Do("offline");
                var screen = phone.Do("tap BtnPrayerTime");
                Assert.StartsWith("stack: MainPage > أوقات الصلاة\n", screen);
                Assert.Contains(ErrorAlert, screen);
                Assert.DoesNotContain("[error]", screen);
            }
        }

        [Fact]
        public void AnEmptyLocationAsksNothingAndKeepsTheTimes()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnPrayerTime");
                Search(phone, "Al Khor");
                // The trailing space leaves the typed text empty, so the entry shows "". Searching
                // then must keep the Al Khor times with no alert.
                Assert.Contains("CustomEntry TxtLocation \"\"", phone.Do("type TxtLocation "));
                var screen = phone.Do("tap BtnSearch");
                Assert.Contains(AlKhorTimes, screen);
                Assert.DoesNotContain("alert:", screen);
            }
        }

        [Fact]
        public void TheQiblaButtonOpensTheQiblaPage()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnPrayerTime");
                // The Qibla button pushes a page above the prayer-time page. Its
                // TransparentWebView loads the Qibla finder, and no popup is shown.
                var screen = phone.Do("tap BtnQiblaDirection");
                Assert.StartsWith("stack: MainPage > أوقات الصلاة > QiblaDirectionMainPage\n", screen);
                Assert.Contains("TransparentWebView url=https://qiblafinder.withgoogle.com", screen);
                Assert.DoesNotContain("popup:", screen);
            }
        }
    }
}
