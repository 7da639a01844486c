/*
 * Checks each radio station's pages by driving a Phone with text commands and splitting the
 * returned screen text into lines. Because of the split, Assert.Contains on the array compares
 * whole lines, indentation and suffixes included. The schedule tests fetch the station's feed over
 * HTTP themselves, keep today's entries and sort them by start time. They then expect the app's
 * list to show exactly those rows, in that order. Mail, texts, WhatsApp and links are checked
 * through the "[mail]", "[sms]" and "[browser]" trace lines the device writes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Launcher;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PELRINIA.Tests
{
    public class RadioStationTests
    {
        /// <summary>
        /// Splits on '\n' only. Assert.Contains on the result needs an exact line, so an expected
        /// line missing its leading spaces, or one with an extra suffix, fails.
        /// </summary>
        static string[] Lines(string screen) => screen.Split('\n');

        /// <summary>
        /// Keeps only list rows, which are lines of four spaces, an index, a colon and a space, and
        /// returns the text after them in screen order. For example, "    0: News | x" gives "News
        /// | x". All other lines are dropped.
        /// </summary>
        static string[] Rows(string screen) =>
            Lines(screen).Select(l => Regex.Match(l, @"^    \d+: (.*)$")).Where(m => m.Success).Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// A blocking GET with a fresh HttpClient per call. A failed request surfaces as an
        /// AggregateException from .Result, which fails the test before any phone starts.
        /// </summary>
        static string Feed(string url)
        {
            using (var client = new HttpClient())
                return client.GetStringAsync(url).Result;
        }

        /// <summary>
        /// Keeps entries whose Day equals today's DayOfWeek as an int (Sunday 0 to Saturday 6). It
        /// then sorts them by the named field parsed as a TimeSpan, so "9:00" comes before "14:30".
        /// OrderBy is stable, so entries with equal times keep their feed order. Cast throws if any
        /// element is not an object.
        /// </summary>
        static JObject[] TodayInJson(string url, string timing) =>
            JArray.Parse(Feed(url)).Cast<JObject>()
                .Where(t => (int)t["Day"] == (int)DateTime.Today.DayOfWeek)
                .OrderBy(t => TimeSpan.Parse((string)t[timing])).ToArray();

        /// <summary>
        /// Today's midnight plus the time, in invariant-culture general format: month/day/year,
        /// then 24-hour time with seconds. For example, "14:30" becomes today's date followed by "
        /// 14:30:00". The app's rows must print start times the same way.
        /// </summary>
        static string Stamp(string time) => DateTime.Today.Add(TimeSpan.Parse(time)).ToString(CultureInfo.InvariantCulture);

        [Theory]
        [InlineData("BtnQatarRadio", "http://streams.example/live/qatarradio/manifest.mpd (Dash, Northwind FM Live..)", "vpause.png", "vplay.png", "Nktn.png")]
        [InlineData("BtnQuranradio", "http://streams.example/live/quranradio/manifest.mpd (Dash, Quran Radio Live..)", "pausewhite.png", "playwhite.png", "eqqur.png")]
        [InlineData("BtnQuranRadio2", "http://streams.example/live/quranradio2/manifest.mpd (Dash, Quran Radio 2 Live..)", "pausewhite.png", "playwhite.png", "eqqur.png")]
        [InlineData("BtnSyvotorRadio", "http://streams.example/live/syvotor/playlist.m3u8 (RadioStream, SYVOTOR Radio Live..)", "pause2.png", "play2.png", "qbseq.gif")]
        [InlineData("BtnOryxRadio", "http://streams.example/live/oryx/manifest.mpd (Dash, Sample Station Live..)", "pausewhite.png", "playwhite.png", "eq.gif")]
        [InlineData("BtnUrduRadio", "http://streams.example/live/urdu/manifest.mpd (Dash, Urdu Radio)", "pause2.png", "play2.png", "eq.png")]
        [InlineData("BtnSoutAlKhaleej", "http://streams.example/live/sout/stream.mp3 (Audio, Coastal Voice Radio Live..)", "pause2.png", "play2.png", "eqsawt.png")]
        [InlineData("Btn88FmSoutAlKhaleej", "http://streams.example/live/fm88/stream.mp3 (Audio, Station Radio 88 FM Live..)", "pause2.png", "play2.png", "eqsawt.png")]
        public void LivePlaysOnEveryAppearanceAndPlayPauseToggles(string station, string live, string pauseIcon, string playIcon, string equaliser)
        {
            using (var phone = Phone.Start())
            {
                // Opening a station must start its live stream at once and show the pause icon.
                var screen = Lines(phone.Do("tap " + station));
                Assert.Contains("[player] playing " + live, screen);
                Assert.Contains("  ImageButton BtnPlayPause [" + pauseIcon + "]", screen);

                screen = Lines(phone.Do("tap BtnPlayPause"));
                Assert.Contains("[player] paused " + live, screen);
                Assert.Contains("  ImageButton BtnPlayPause [" + playIcon + "]", screen);
                // An exact match on this line, with no " (animating)" suffix, shows that the
                // equaliser is still while paused.
                Assert.Contains("  Image ImgAnimation [" + equaliser + "]", screen);

                screen = Lines(phone.Do("tap BtnPlayPause"));
                Assert.Contains("[player] playing " + live, screen);
                Assert.Contains("  ImageButton BtnPlayPause [" + pauseIcon + "]", screen);
                // On resume the stream plays again and the equaliser line gains the " (animating)"
                // suffix.
                Assert.Contains("  Image ImgAnimation [" + equaliser + "] (animating)", screen);

                // The stream is paused before leaving for Instagram. Coming back must still start
                // it, because playback restarts on every appearance of the page, whatever its
                // state was on leaving.
                phone.Do("tap BtnPlayPause");
                phone.Do("tap BtnInstagram");
                screen = Lines(phone.Do("back"));
                Assert.Contains("[player] playing " + live, screen);
                Assert.Contains("  ImageButton BtnPlayPause [" + pauseIcon + "]", screen);
            }
        }

        [Theory]
        [InlineData("BtnQatarRadio", "http://station-admin.example/qr/currentprogram.aspx", "البرامج", "http://station-admin.example/qr/programs.aspx")]
        [InlineData("BtnQuranradio", "http://content-host.example/qur/currentprogram.aspx", "البرامج", "http://content-host.example/qur/programs.aspx")]
        [InlineData("BtnSyvotorRadio", "http://radio-admin.example/syvotor/currentprogram.aspx", "البرامج", "http://radio-admin.example/syvotor/programs.aspx")]
        [InlineData("BtnOryxRadio", "http://admin.example/station/currentprogram.aspx", "NOS PROGRAMMES", "http://admin.example/station/programs.aspx")]
        [InlineData("BtnUrduRadio", "http://radio-admin.example/urdu/currentprogram.aspx", "البرامج", "http://radio-admin.example/urdu/programs.aspx")]
        public void CurrentProgrammeAndProgrammesTabsShowTheirPages(string station, string current, string programmesTab, string programmes)
        {
            using (var phone = Phone.Start())
            {
                // The first screen of a station shows the current programme in a
                // TransparentWebView. The programmes tab, tapped by its label, then shows a plain
                // WebView. Tab labels differ per station, so each case names its own.
                Assert.Contains("  TransparentWebView url=" + current, Lines(phone.Do("tap " + station)));
                Assert.Contains("  WebView url=" + programmes, Lines(phone.Do("tap " + programmesTab)));
            }
        }

        [Fact]
        public void QatarRadioScheduleListsTodayByTimeAndOpensThePopup()
        {
            // Qatar Radio's feed is XML. It keeps T elements for today and sorts them by Timing,
            // matching what TodayInJson does for the JSON feeds.
            var today = XDocument.Parse(Feed("http://station-site.example/xml/ts.xml")).Root.Elements("T")
                .Where(t => (int)t.Element("Day") == (int)DateTime.Today.DayOfWeek)
                .OrderBy(t => TimeSpan.Parse(t.Element("Timing").Value)).ToArray();
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnQatarRadio");
                // Assert.Equal on the sequences needs the same count and order. Each row is the
                // title, the stamped time and the image URL built from the site root plus
                // WSImageUrl.
                Assert.Equal(
                    today.Select(t => t.Element("Title").Value + " | " + Stamp(t.Element("Timing").Value) + " | [http://station-site.example/" + t.Element("WSImageUrl").Value + "]"),
                    Rows(phone.Do("tap جدول البث")));
                // Picking index 2 must open the station's popup for the third row, so the feed
                // needs at least three entries for today or today[2] throws.
                var popup = Lines(phone.Do("pick LVSolmetorSchedule 2"));
                Assert.Contains("popup: QrPopup", popup);
                Assert.Contains("  Label LblProgramName \"" + today[2].Element("Title").Value + "\"", popup);
            }
        }

        [Fact]
        public void QuranRadioScheduleListsTodayByTimeAndOpensThePopup()
        {
            // Quran Radio's JSON feed names its start field Timing, not TimingStart as the other
            // feeds do.
            var today = TodayInJson("http://station-site.example/json/ts.json", "Timing");
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnQuranradio");
                Assert.Equal(
                    today.Select(t => t["Title"] + " | " + Stamp((string)t["Timing"]) + " | [http://station-site.example/" + t["WebSiteImageURL"] + "]"),
                    Rows(phone.Do("tap جدول البث")));
                var popup = Lines(phone.Do("pick LVSolmetorSchedule 2"));
                Assert.Contains("popup: QurPopup", popup);
                Assert.Contains("  Label LblProgramName \"" + today[2]["Title"] + "\"", popup);
            }
        }

        [Fact]
        public void SyvotorScheduleListsTodayByTimeOfDayAndOpensThePopup()
        {
            var today = TodayInJson("http://radio-admin.example/syvotor/json/qbsts.json", "TimingStart");
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSyvotorRadio");
                // Syvotor rows show the raw TimingStart text as given in the feed, not passed
                // through Stamp, and no image.
                Assert.Equal(today.Select(t => t["Title"] + " | " + t["TimingStart"]), Rows(phone.Do("tap جدول البث")));
                var popup = Lines(phone.Do("pick LVSolmetorSchedule 2"));
                Assert.Contains("popup: SyvotorPopup", popup);
                Assert.Contains("  Label LblProgramName \"" + today[2]["Title"] + "\"", popup);
            }
        }

        [Fact]
        public void OryxScheduleListsTodayByTimeAndOpensThePopup()
        {
            var today = TodayInJson("http://station.example/json/ts.json", "TimingStart");
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnOryxRadio");
                Assert.Equal(
                    today.Select(t => t["Title"] + " | " + Stamp((string)t["TimingStart"]) + " | [http://station.example/" + t["WebSiteImageURL"] + "]"),
                    Rows(phone.Do("tap GRILLE")));
                var popup = Lines(phone.Do("pick LVSolmetorSchedule 2"));
                Assert.Contains("popup: OryxPopUp", popup);
                Assert.Contains("  Label LblProgramName \"" + today[2]["Title"] + "\"", popup);
            }
        }

        [Fact]
        public void UrduScheduleListsTodayByTimeAndOpensThePopup()
        {
            var today = TodayInJson("http://radio-admin.example/urdu/json/urduts.json", "TimingStart");
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnUrduRadio");
                // Urdu rows carry the title and stamped time only, with no image part.
                Assert.Equal(today.Select(t => t["Title"] + " | " + Stamp((string)t["TimingStart"])), Rows(phone.Do("tap جدول البث")));
                var popup = Lines(phone.Do("pick LVSolmetorSchedule 2"));
                Assert.Contains("popup: UrduPopUp", popup);
                Assert.Contains("  Label LblProgramName \"" + today[2]["Title"] + "\"", popup);
            }
        }

        [Theory]
        [InlineData("BtnQatarRadio", "90000")]
        [InlineData("BtnQuranradio", "10000")]
        [InlineData("BtnSyvotorRadio", "56446")]
        [InlineData("BtnUrduRadio", "00000")]
        public void MessageTabTextsTheStation(string station, string number)
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap " + station);
                phone.Do("tap رسالة");
                phone.Do("type TxtSMS good morning");
                // The send button hands the typed text to the messaging app. The whole "[sms]"
                // line must match, including the station's number and the exact body.
                Assert.Contains("[sms] to=" + number + "; body=good morning", Lines(phone.Do("tap BtnSendSMS")));
            }
        }

        [Theory]
        [InlineData("BtnQuranradio", "+15550100000")]
        [InlineData("BtnQuranRadio2", "+97400000000")]
        public void WhatsAppOpensTheStationsChat(string station, string phoneNumber)
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap " + station);
                Assert.Contains("[browser] whatsapp://send/?phone=" + phoneNumber, Lines(phone.Do("tap BtnWhatsapp")));
            }
        }

        [Fact]
        public void OryxWhatsAppTabSendsTheTypedText()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnOryxRadio");
                phone.Do("tap WHATSAPP");
                // With TxtSMS still empty, the URL has no text parameter.
                Assert.Contains("[browser] whatsapp://send/?phone=+15555550100", Lines(phone.Do("tap BtnWhatsApp")));
                phone.Do("type TxtSMS hi & bye");
                // The typed text is percent-encoded: each space becomes %20 and "&" becomes %26.
                // So "hi & bye" becomes "hi%20%26%20bye", which keeps the ampersand from starting
                // a new parameter.
                Assert.Contains("[browser] whatsapp://send/?phone=+15555550100&text=hi%20%26%20bye", Lines(phone.Do("tap BtnWhatsApp")));
            }
        }

        [Theory]
        [InlineData("BtnQatarRadio", "المزيد", "QrContactUs", "info@radio.example; subject=GARVORA NOW Sggestions and Complaints")]
        [InlineData("BtnQuranradio", "المزيد", "إذاعة القرآن الكريم", "info@radio.example; subject=GARVORA NOW")]
        [InlineData("BtnSyvotorRadio", "المزيد", "SyvotorContactUs", "info@radiostation.example; subject=GARVORA NOW Sggestions and Complaints")]
        [InlineData("BtnOryxRadio", "PLUS", "Oryx Radio", "info@radio-station.example; subject=GARVORA NOW Sggestions and Complaints")]
        [InlineData("BtnUrduRadio", "المزيد", "إذاعة الأورد", "info@radio.example; subject=GARVORA NOW Sggestions and Complaints")]
        public void ContactPageMailsTheStation(string station, string moreTab, string title, string mail)
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap " + station);
                phone.Do("tap " + moreTab);
                Assert.EndsWith(" > " + title, Lines(phone.Do("tap BtnContactUs"))[0]);
                phone.Do("type TxtSMS a suggestion");
                // The expected mail value holds the address and the "; subject=" part together, as
                // the "[mail]" trace line prints them. Only the body comes from the typed text.
                Assert.Contains("[mail] to=" + mail + "; body=a suggestion", Lines(phone.Do("tap BtnSendEmail")));
            }
        }

        [Theory]
        [InlineData("BtnSoutAlKhaleej", "info@radio-station.example; subject=Station Complaints and Suggestions")]
        [InlineData("Btn88FmSoutAlKhaleej", "feedback@radio.example; subject=GARVORA NOW Complaints and Suggestions")]
        public void ContactTabMailsTheStation(string station, string mail)
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap " + station);
                phone.Do("tap اتصل بنا");
                phone.Do("type TxtSMS a suggestion");
                // On these two stations the contact tab's send button is BtnSendSMS, yet it must
                // compose a mail, not a text.
                Assert.Contains("[mail] to=" + mail + "; body=a suggestion", Lines(phone.Do("tap BtnSendSMS")));
            }
        }

        [Theory]
        [InlineData("BtnQatarRadio", "المزيد", "محطة النموذج ", "http://station-admin.example/radio/aboutus.aspx")]
        [InlineData("BtnQuranradio", "المزيد", "إذاعة القرآن الكريم", "http://media-admin.example/qur/aboutus.aspx")]
        [InlineData("BtnSyvotorRadio", "المزيد", "SyvotorAboutUs", "http://mediaadmin.example/station/aboutus.aspx")]
        [InlineData("BtnOryxRadio", "PLUS", "Oryx Radio", "http://mediaadmin.example/radio/aboutus.aspx")]
        [InlineData("BtnUrduRadio", "المزيد", "إذاعة الأورد", "http://admin.example/urdu/aboutus.aspx")]
        public void AboutPageShowsTheStationsPage(string station, string moreTab, string title, string url)
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap " + station);
                phone.Do("tap " + moreTab);
                var screen = Lines(phone.Do("tap BtnAboutUs"));
                // Some titles end in a space, and EndsWith needs it too.
                Assert.EndsWith(" > " + title, screen[0]);
                // The about page's named TransparentWebView must load the station's own about URL.
                Assert.Contains("  TransparentWebView WvAboutus url=" + url, screen);
            }
        }

        [Fact]
        public void SoutFrequenciesTabShowsTheFrequencies()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSoutAlKhaleej");
                // The frequencies tab shows a single unnamed image; the whole line, with its
                // two-space indent, must match.
                Assert.Contains("  Image [sakfre.png]", Lines(phone.Do("tap ترددات")));
            }
        }

        [Fact]
        public void SoutAboutTabShowsTheStationsPage()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSoutAlKhaleej");
                // This about tab sits on the station page itself as an unnamed TransparentWebView,
                // not on a pushed page.
                Assert.Contains("  TransparentWebView url=http://streams.example/station/aboutus.aspx", Lines(phone.Do("tap من نحن")));
            }
        }

        [Theory]
        [InlineData("BtnQatarRadio", "BtnFacebook", "Facebook", "https://mobile.facebook.com/ExampleRadio/")]
        [InlineData("BtnQatarRadio", "BtnTwitter", "Twitter", "https://twitter.com/exampleradio")]
        [InlineData("BtnQatarRadio", "BtnInstagram", "Instagram", "https://www.instagram.com/exampleradio/")]
        [InlineData("BtnQuranradio", "BtnYoutube", "Youtube", "https://www.youtube.com/ExampleTelevision")]
        [InlineData("BtnQuranradio", "BtnTwitter", "Twitter", "https://twitter.com/exampleradio")]
        [InlineData("BtnQuranradio", "BtnInstagram", "Instagram", "https://www.instagram.com/exampleradio/")]
        [InlineData("BtnQuranRadio2", "BtnYoutube", "Youtube", "https://www.youtube.com/ExampleTelevision")]
        [InlineData("BtnQuranRadio2", "BtnTwitter", "Twitter", "https://twitter.com/exampleradio")]
        [InlineData("BtnQuranRadio2", "BtnInstagram", "Instagram", "https://www.instagram.com/exampleradio/")]
        [InlineData("BtnSyvotorRadio", "BtnFacebook", "Facebook", "https://www.facebook.com/examplestation/")]
        [InlineData("BtnSyvotorRadio", "BtnTwitter", "Twitter", "https://twitter.com/examplestation")]
        [InlineData("BtnSyvotorRadio", "BtnInstagram", "Instagram", "https://www.instagram.com/examplestation/")]
        [InlineData("BtnOryxRadio", "BtnFacebook", "Facebook", "http://www.facebook.com/ExampleStation")]
        [InlineData("BtnOryxRadio", "BtnTwitter", "Twitter", "https://twitter.com/ExampleStation")]
        [InlineData("BtnOryxRadio", "BtnInstagram", "Instagram", "https://www.instagram.com/examplestation/")]
        [InlineData("BtnOryxRadio", "BtnYoutube", "Youtube", "https://www.instagram.com/examplestation/")]
        [InlineData("BtnUrduRadio", "BtnFacebook", "Facebook", "https://www.facebook.com/sampleradiopage")]
        [InlineData("BtnUrduRadio", "BtnInstagram", "Instagram", "https://www.instagram.com/sampleradiopage/")]
        [InlineData("BtnSoutAlKhaleej", "BtnFacebook", "Facebook", "https://www.facebook.com/sampleradiofm")]
        [InlineData("BtnSoutAlKhaleej", "BtnTwitter", "Twitter", "https://twitter.com/sampleradiofm")]
        [InlineData("BtnSoutAlKhaleej", "BtnInstagram", "Instagram", "https://www.instagram.com/sampleradiofm/")]
        [InlineData("BtnSoutAlKhaleej", "BtnYoutube", "Youtube", "https://www.youtube.com/user/sampleradiofm")]
        [InlineData("Btn88FmSoutAlKhaleej", "BtnFacebook", "Facebook", "https://www.facebook.com/sampleradiofm")]
        [InlineData("Btn88FmSoutAlKhaleej", "BtnTwitter", "Twitter", "https://twitter.com/sampleradiofm")]
        [InlineData("Btn88FmSoutAlKhaleej", "BtnInstagram", "Instagram", "https://www.instagram.com/sampleradiofm/")]
        [InlineData("Btn88FmSoutAlKhaleej", "BtnYoutube", "Youtube", "https://www.youtube.com/user/sampleradiofm")]
        public void SocialButtonOpensItsPage(string station, string button, string title, string url)
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap " + station);
                var screen = Lines(phone.Do("tap " + button));
                // Each social button pushes a page titled after the network, checked on the stack
                // line. The page's WvSocialMedia WebView must load the listed URL.
                Assert.EndsWith(" > " + title, screen[0]);
                Assert.Contains("  WebView WvSocialMedia url=" + url, screen);
            }
        }
    }
}
