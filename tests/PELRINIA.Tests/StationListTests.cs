using Launcher;
using Xunit;

namespace PELRINIA.Tests
{
    public class StationListTests
    {
        [Fact]
        public void StartsToTheStationListAndOpensTheNews()
        {
            using (var phone = Phone.Start())
            {
                var list = phone.Screen();
                foreach (var button in new[] { "BtnSolmetor", "BtnSolmetor2", "BtnSolberen", "BtnQatarRadio", "BtnQuranradio", "BtnQuranRadio2", "BtnSyvotorRadio", "BtnOryxRadio", "BtnUrduRadio", "BtnSoutAlKhaleej", "Btn88FmSoutAlKhaleej", "BtnTvNews", "BtnPrayerTime", "BtnWeather" })
                    Assert.Contains("ImageButton " + button + " ", list);
                Assert.Contains("url=http://www.newschannel.example/latestnewsvideo/", phone.Do("tap BtnTvNews"));
                Assert.StartsWith("stack: MainPage\n", phone.Do("back"));
            }
        }
    }
}
