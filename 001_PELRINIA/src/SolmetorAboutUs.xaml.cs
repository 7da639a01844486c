/*
 * Code-behind for a page that shows a remote about page in a web view over a background image and
 * recolours the navigation bar; it assumes the app's main page is a NavigationPage, since the cast
 * would otherwise throw.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolmetorAboutUs : ContentPage
    {
        public SolmetorAboutUs()
        {
            InitializeComponent();
            // A transparent web view lets the page's background image show through.
            WvAboutus.BackgroundColor = Color.Transparent;
            WvAboutus.Source = "http://portal.example/tv/aboutus.aspx";
            this.BackgroundImageSource = "qtvtranbg.jpg";
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#a42252");
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
        }
    }
}
