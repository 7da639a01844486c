/*
 * Exercises the TV pages through Phone commands: Solmetor, Solmetor2, the Solberen hub with its
 * six channel pages, and the news and weather pages. Each test checks the returned screen dump for
 * the player line, web view URLs, schedule rows and colours, full-screen orientation, the contact
 * mail and the social pages. Row and At read and build schedule dump text, AssertSocial walks the
 * four social buttons, and Channels, Streams and FirstProgrammes are indexed by channel number
 * minus one. The test that narrows the served Solberen channels resets them in finally.
 */
using System;
using System.Globalization;
using Launcher;
using Xunit;

namespace PELRINIA.Tests
{
    public class TvStationTests
    {
        /// <summary>
        /// The player line on Solmetor's own page; in full screen the same stream shows with an
        /// empty title after the format.
        /// </summary>
        const string Solmetor = "[player] playing http://streams.example/live/solmetor/manifest.mpd (Dash, Qatar Television)";
        /// <summary>
        /// This is the prefix of the mail line; text typed into TxtSMS is appended as the body, so
        /// an empty message leaves the line ending at body=.
        /// </summary>
        const string Mail = "[mail] to=info@channel.example; subject=GARVORA NOW Sggestions and Complaints; body=";
        /// <summary>
        /// Channel n's name is Channels[n - 1]; it forms both the page type Solberen{name}Main and
        /// the title Solberen {name} on the player line.
        /// </summary>
        static readonly string[] Channels = { "One", "Two", "Three", "Four", "Five", "Six" };
        /// <summary>
        /// Each entry ends with the format's opening parenthesis; the test adds ", Solberen ", the
        /// name and ")" to complete the line.
        /// </summary>
        static readonly string[] Streams =
        {
            "one/manifest.mpd (Dash", "two/playlist.m3u8 (Hls", "three/playlist.m3u8 (Hls",
            "four/manifest.mpd (Dash", "five/playlist.m3u8 (Hls", "six/manifest.mpd (Dash",
        };
        /// <summary>
        /// The programme in row 0 of channel n's guide is FirstProgrammes[n - 1].
        /// </summary>
        static readonly string[] FirstProgrammes = { "Studio Analysis", "Motorsport Weekly", "Basketball Night", "Match Highlights", "Tennis Open", "Athletics Today" };

        /// <summary>
        /// Gives the start of the slot halfHours after today's midnight, in the invariant format so
        /// the match ignores the current culture: At(3) is today at 01:30:00, written MM/dd/yyyy
        /// HH:mm:ss.
        /// </summary>
        static string At(int halfHours) => DateTime.Today.AddMinutes(30 * halfHours).ToString(CultureInfo.InvariantCulture);

        static string Row(string screen, int i)
        {
            // Searching for a newline, four spaces, the index and a colon keeps row 1 from
            // matching row 10. The +1 skips the newline, and a missing row gives -1 + 1 = 0, which
            // the assert reports.
            var start = screen.IndexOf("\n    " + i + ": ") + 1;
            Assert.True(start > 0, "no row " + i);
            var end = screen.IndexOf('\n', start);
            // The row runs to the next newline, or to the end of the screen on the last line.
            return end < 0 ? screen.Substring(start) : screen.Substring(start, end - start);
        }

        /// <summary>
        /// Taps the four social buttons in order, so urls must follow the Facebook, Twitter,
        /// Instagram, Youtube order. Each page must sit on top of page with its web view URL ending
        /// the screen, and back then returns.
        /// </summary>
        static void AssertSocial(Phone phone, string page, string[] urls)
        {
            var names = new[] { "Facebook", "Twitter", "Instagram", "Youtube" };
            for (var i = 0; i < names.Length; i++)
            {
                var screen = phone.Do("tap Btn" + names[i]);
                Assert.StartsWith("stack: MainPage > " + page + " > " + names[i] + "\n", screen);
                Assert.EndsWith("WvSocialMedia url=" + urls[i], screen);
                phone.Do("back");
            }
        }

        [Fact]
        public void SolmetorPlaysTheFirstLiveStreamAndRestartsWhenShownAgain()
        {
            using (var phone = Phone.Start())
            {
                Assert.Contains(Solmetor, phone.Do("tap BtnSolmetor"));
                // Covers the page with another and comes back, so the player line must show again
                // when the page reappears.
                phone.Do("tap BtnFacebook");
                var again = phone.Do("back");
                Assert.StartsWith("stack: MainPage > SolmetorMainPage\n", again);
                Assert.Contains(Solmetor, again);
            }
        }

        [Fact]
        public void SolmetorTabsShowTheirPages()
        {
            using (var phone = Phone.Start())
            {
                Assert.Contains("WvCurrentProgram url=http://feeds.example/solmetor/currentprogram.aspx", phone.Do("tap BtnSolmetor"));
                Assert.Contains("url=http://feeds.example/solmetor/programs.aspx", phone.Do("tap البرامج"));
                Assert.Contains("url=http://feeds.example/solmetor/series.aspx", phone.Do("tap المسلسلات"));
            }
        }

        [Fact]
        public void SolmetorScheduleListsTodaysEntriesInTimeOrderInAlternatingColours()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSolmetor");
                var schedule = phone.Do("tap جدول البث");
                // The 48 rows are the 24 hours in half-hour slots, and row i starts at At(i).
                Assert.Contains("ListView LVSolmetorSchedule (48 rows)", schedule);
                for (var i = 0; i < 48; i++)
                {
                    Assert.Contains(" | " + At(i) + " | ", Row(schedule, i));
                    Assert.Contains(" | [http://assets.example/images/programs/", Row(schedule, i));
                }
                // Rows alternate two colours from the first row.
                Assert.Contains("    colours: #19000000 #00FFFFFF #19000000 #00FFFFFF ", schedule);
                Assert.Contains("popup: SolmetorPopup", phone.Do("pick LVSolmetorSchedule 3"));
                // After row 3 is picked and its popup closed, row 3 alone takes the highlight
                // colour while the rows around it keep alternating.
                Assert.Contains("    colours: #19000000 #00FFFFFF #19000000 #FF4D6E7A #19000000 ", phone.Do("tap CloseImage"));
            }
        }

        [Fact]
        public void SolmetorFullScreenPlaysTheStreamAndMinimiseOrBackReturnsPortrait()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSolmetor");
                // Full screen turns landscape and plays the same stream with an empty title.
                var full = phone.Do("tap BtnFullScreen");
                Assert.StartsWith("stack: MainPage > SolmetorFullScreenVideo\n", full);
                Assert.Contains("[orientation] Landscape", full);
                Assert.Contains("[player] playing http://streams.example/live/solmetor/manifest.mpd (Dash, )", full);
                // Both ways out are tried: tapping the full-screen button again, and back. Each
                // must return the Solmetor page in portrait with its player line, and full screen
                // is opened again at the end of each pass.
                foreach (var leave in new[] { "tap BtnFullScreen", "back" })
                {
                    var home = phone.Do(leave);
                    Assert.StartsWith("stack: MainPage > SolmetorMainPage\n", home);
                    Assert.Contains("[orientation] Portrait", home);
                    Assert.Contains(Solmetor, home);
                    phone.Do("tap BtnFullScreen");
                }
            }
        }

        [Fact]
        public void SolmetorMoreTabShowsAboutAndMailsTheContactText()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSolmetor");
                phone.Do("tap المزيد");
                Assert.Contains("WvAboutus url=http://portal.example/tv/aboutus.aspx", phone.Do("tap BtnAboutUs"));
                phone.Do("back");
                Assert.StartsWith("stack: MainPage > SolmetorMainPage > SolmetorContactUs\n", phone.Do("tap BtnContactUs"));
                // Split makes the check match a whole line, so with nothing typed the body must be
                // empty.
                Assert.Contains(Mail, phone.Do("tap BtnSendEmail").Split('\n'));
                phone.Do("type TxtSMS the picture freezes");
                // The typed text becomes the mail body.
                Assert.Contains(Mail + "the picture freezes", phone.Do("tap BtnSendEmail").Split('\n'));
            }
        }

        [Fact]
        public void SolmetorSocialButtonsOpenTheirPages()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSolmetor");
                AssertSocial(phone, "SolmetorMainPage", new[] { "https://m.facebook.com/SampleChannel", "https://mobile.twitter.com/SampleChannel", "https://www.instagram.com/SampleChannel/", "https://www.youtube.com/SampleChannel" });
            }
        }

        [Fact]
        public void Solmetor2PlaysItsFeedAndFullScreenReturnsToIt()
        {
            using (var phone = Phone.Start())
            {
                var live = phone.Do("tap BtnSolmetor2");
                Assert.StartsWith("stack: MainPage > قناة قطر2\n", live);
                Assert.Contains("[player] playing http://streams.example/live/solmetor2/manifest.mpd (Dash, Qatar Television2)", live);
                var full = phone.Do("tap BtnFullScreen");
                Assert.StartsWith("stack: MainPage > SolmetorFullScreenVideo\n", full);
                Assert.Contains("[player] playing http://streams.example/live/solmetor2/manifest.mpd (Dash, )", full);
                // Back from full screen lands on the Solmetor2 page in portrait, with its titled
                // player line as the last line of the screen.
                var back = phone.Do("back");
                Assert.StartsWith("stack: MainPage > قناة قطر2\n", back);
                Assert.Contains("[orientation] Portrait", back);
                Assert.EndsWith("[player] playing http://streams.example/live/solmetor2/manifest.mpd (Dash, Qatar Television2)", back.TrimEnd());
            }
        }

        [Fact]
        public void Solmetor2SocialButtonsOpenTheirPages()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSolmetor2");
                AssertSocial(phone, "قناة قطر2", new[] { "https://m.facebook.com/SampleChannel", "https://mobile.twitter.com/SampleChannel", "https://www.instagram.com/SampleChannel/", "https://www.youtube.com/SampleChannel" });
            }
        }

        [Fact]
        public void SolberenHubPlaysSolberenOnlineWithItsStripAndTheFeedsChannelButtons()
        {
            using (var phone = Phone.Start())
            {
                var hub = phone.Do("tap BtnSolberen");
                Assert.Contains("[player] playing http://streams.example/live/solberen/online/playlist.m3u8 (Hls, Solberen Online)", hub);
                Assert.Contains("WvCurrentPrograms url=http://admin.example/channel/online/now.aspx", hub);
                // The hub shows a button for each of the six channels.
                for (var n = 1; n <= 6; n++)
                    Assert.Contains("ImageButton BtnSolberen" + n + " ", hub);
            }
        }

        [Fact]
        public void SolberenWithoutOnlinePlaysTheFirstListedChannelAndHidesTheMissingOnes()
        {
            // The served live list then lacks the online channel and channels 1, 4 and 6.
            Server.SetSolberenChannels("Solberen 2", "Solberen 3", "Solberen 5");
            try
            {
                using (var phone = Phone.Start())
                {
                    var hub = phone.Do("tap BtnSolberen");
                    // With no online channel, the first listed one, channel 2, plays and feeds the
                    // current-programmes view.
                    Assert.Contains("[player] playing http://streams.example/live/solberen/two/playlist.m3u8 ", hub);
                    Assert.Contains("WvCurrentPrograms url=http://admin.example/channel/two/now.aspx", hub);
                    foreach (var n in new[] { 2, 3, 5 })
                        Assert.Contains("ImageButton BtnSolberen" + n + " ", hub);
                    // Missing channels leave no button at all, whatever the control type.
                    foreach (var n in new[] { 1, 4, 6 })
                        Assert.DoesNotContain("BtnSolberen" + n + " ", hub);
                    // On channel 2's own page its button is hidden, as on every channel page,
                    // while the other served channels stay.
                    var two = phone.Do("tap BtnSolberen2");
                    foreach (var n in new[] { 3, 5 })
                        Assert.Contains("ImageButton BtnSolberen" + n + " ", two);
                    foreach (var n in new[] { 1, 4, 6 })
                        Assert.DoesNotContain("BtnSolberen" + n + " ", two);
                }
            }
            finally
            {
                Server.SetSolberenChannels(null);
            }
        }

        [Fact]
        public void SolberenHubScheduleIsTodaysOnlineGuideAndARowOpensItsReminder()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSolberen");
                var guide = phone.Do("tap جدول البث");
                // The hub's guide has 48 half-hour rows, from At(0) in row 0 to row 47.
                Assert.Contains("ListView LVSolmetorSchedule (48 rows)", guide);
                Assert.StartsWith("    0: Sports News | " + At(0) + " | The latest from every ground.", Row(guide, 0));
                Assert.Contains("    47: ", guide);
                // Row 2 opens the reminder popup with that row's programme name.
                var popup = phone.Do("pick LVSolmetorSchedule 2");
                Assert.Contains("popup: SolberenPopup\n", popup);
                Assert.Contains("LblProgramName \"Match Highlights\"", popup);
            }
        }

        [Fact]
        public void SolberenChannelSchedulesShowTheirOwnGuideAndRowsOpenTheReminder()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSolberen");
                for (var n = 1; n <= 6; n++)
                {
                    phone.Do("tap BtnSolberen" + n);
                    var guide = phone.Do("tap جدول البث");
                    // Each channel guide starts with its own first programme at midnight.
                    Assert.Contains("    0: " + FirstProgrammes[n - 1] + " | " + At(0) + " | ", guide);
                    Assert.Contains("    1: ", guide);
                    var popup = phone.Do("pick LVSolmetorSchedule 1");
                    Assert.Contains("popup: SolberenPopup\n", popup);
                    // Row 1 starts at 00:30.
                    Assert.Contains("LblProgramStart \"00:30:00\"", popup);
                    // Two backs must bring the hub back on top, so the next channel is opened from
                    // it.
                    phone.Do("back");
                    Assert.StartsWith("stack: MainPage > SolberenMainPage\n", phone.Do("back"));
                }
            }
        }

        [Fact]
        public void SolberenChannelPagesPlayTheirStreamAndSiblingButtonsReplaceThePage()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSolberen");
                // Starts at channel 1 and steps through the sibling buttons.
                var screen = phone.Do("tap BtnSolberen1");
                for (var n = 1; n <= 6; n++)
                {
                    Assert.StartsWith("stack: MainPage > SolberenMainPage > Solberen" + Channels[n - 1] + "Main\n", screen);
                    Assert.Contains("[player] playing http://streams.example/live/solberen/" + Streams[n - 1] + ", Solberen " + Channels[n - 1] + ")", screen);
                    for (var other = 1; other <= 6; other++)
                        Assert.Equal(other != n, screen.Contains("ImageButton BtnSolberen" + other + " "));
                    // n % 6 + 1 moves to the next channel and wraps from 6 to 1, so the loop ends
                    // back on channel One, as checked below.
                    screen = phone.Do("tap BtnSolberen" + (n % 6 + 1));
                }
                Assert.StartsWith("stack: MainPage > SolberenMainPage > SolberenOneMain\n", screen);
            }
        }

        [Fact]
        public void SolberenChannelPagesOpenWhenTheNetworkIsLost()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSolberen");
                // The network drops after the hub is shown, and each channel page must still open,
                // clear its loading popup and raise no error.
                phone.Do("offline");
                var screen = phone.Do("tap BtnSolberen1");
                for (var n = 1; n <= 6; n++)
                {
                    Assert.StartsWith("stack: MainPage > SolberenMainPage > Solberen" + Channels[n - 1] + "Main\n", screen);
                    Assert.DoesNotContain("popup:", screen);
                    Assert.DoesNotContain("[error]", screen);
                    screen = phone.Do("tap BtnSolberen" + (n % 6 + 1));
                }
            }
        }

        [Fact]
        public void SolberenFullScreenReturnsToThePageItCameFrom()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSolberen");
                // From the hub, the stack holds only MainPage under full screen, yet back returns
                // to the hub.
                var full = phone.Do("tap BtnFullScreen");
                Assert.StartsWith("stack: MainPage > SolmetorFullScreenVideo\n", full);
                Assert.Contains("[player] playing http://streams.example/live/solberen/online/playlist.m3u8 (Dash, )", full);
                Assert.StartsWith("stack: MainPage > SolberenMainPage\n", phone.Do("back"));
                for (var n = 1; n <= 6; n++)
                {
                    phone.Do("tap BtnSolberen" + n);
                    full = phone.Do("tap BtnFullScreen");
                    // From a channel page, full screen sits above the hub and the channel page is
                    // not in the stack.
                    Assert.StartsWith("stack: MainPage > SolberenMainPage > SolmetorFullScreenVideo\n", full);
                    Assert.Contains("[orientation] Landscape", full);
                    // Even channels leave by back and odd ones by the full-screen button; both
                    // must bring the channel page back in portrait.
                    var back = phone.Do(n % 2 == 0 ? "back" : "tap BtnFullScreen");
                    Assert.StartsWith("stack: MainPage > SolberenMainPage > Solberen" + Channels[n - 1] + "Main\n", back);
                    Assert.Contains("[orientation] Portrait", back);
                    // Goes back to the hub before the next channel button is tapped.
                    phone.Do("back");
                }
            }
        }

        [Fact]
        public void SolberenAboutContactAndWebsiteTabs()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSolberen");
                // Covers the about, contact and website tabs; the contact tab mails with the same
                // prefix as Solmetor's.
                Assert.Contains("url=http://admin.example/channel/aboutus.aspx", phone.Do("tap من نحن"));
                phone.Do("tap اتصل بنا");
                phone.Do("type TxtSMS no sound on channel 2");
                Assert.Contains(Mail + "no sound on channel 2", phone.Do("tap BtnSendEmail").Split('\n'));
                Assert.Contains("url=https://www.channel.example/site/default.aspx", phone.Do("tap الموقع الكتروني"));
            }
        }

        [Fact]
        public void SolberenSocialButtonsOpenTheirPages()
        {
            using (var phone = Phone.Start())
            {
                phone.Do("tap BtnSolberen");
                // Solberen's social URLs differ from Solmetor's and Solmetor2's.
                AssertSocial(phone, "SolberenMainPage", new[] { "https://www.facebook.com/alkasstv", "https://twitter.com/alkasschannel", "https://www.instagram.com/alkasssports/", "https://www.youtube.com/SolberenSportsTV" });
            }
        }

        [Fact]
        public void TvNewsAndWeatherShowTheirPagesWithTitles()
        {
            using (var phone = Phone.Start())
            {
                // News and weather open web pages under their titles in the stack, and back
                // returns to the list between them.
                var news = phone.Do("tap BtnTvNews");
                Assert.StartsWith("stack: MainPage > نشرة الأخبار\n", news);
                Assert.Contains("url=http://www.newschannel.example/latestnewsvideo/", news);
                phone.Do("back");
                var weather = phone.Do("tap BtnWeather");
                Assert.StartsWith("stack: MainPage > الطقس\n", weather);
                Assert.Contains("url=http://www.newschannel.example/weather/", weather);
            }
        }
    }
}
