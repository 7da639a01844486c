using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QiblaDirectionMainPage : ContentPage
    {
        /// <summary>
        /// Colors the status bar and navigation bar with one shared hex color and makes the bar
        /// text white.
        /// </summary>
        public QiblaDirectionMainPage()
        {
            InitializeComponent();

            // Get returns null when no platform IStatusBar is registered, so the status bar is
            // skipped; the following casts need MainPage to be a NavigationPage.
            var statusBar = DependencyService.Get<IStatusBar>();
            statusBar?.SetStatusBarColor(Color.FromHex("#a42252"));
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#a42252");
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
        }

    }
}
