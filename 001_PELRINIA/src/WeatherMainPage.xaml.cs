/*
 * Sets up the weather page and tints the status bar and the bar of the shared NavigationPage; that
 * bar keeps the colour for other pages until something changes it.
 */
using Xamarin.Forms;

namespace PELRINIA
{
    public partial class WeatherMainPage : ContentPage
    {
        public WeatherMainPage()
        {
            InitializeComponent();
            // The ?. skips the status bar where no IStatusBar service is registered.
            DependencyService.Get<IStatusBar>()?.SetStatusBarColor(Color.FromHex("#a42252"));
            (Application.Current.MainPage as NavigationPage).BarBackgroundColor = Color.FromHex("#a42252");
            (Application.Current.MainPage as NavigationPage).BarTextColor = Color.White;
            // Arabic for "Weather".
            this.Title = "الطقس";
        }
    }
}
