/*
 * Builds a page that shows a remote web page over a background image and restyles the app's
 * navigation bar. It casts the main page to NavigationPage, so it throws if the root is another
 * page type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Application = Xamarin.Forms.Application;
namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OryxAboutus : ContentPage
    {
        public OryxAboutus()
        {
            InitializeComponent();
            // Transparent, so the page's background image shows through the web view.
            WvAboutus.BackgroundColor = Color.Transparent;
            // The string converts implicitly to a URL web view source.
            WvAboutus.Source = "http://mediaadmin.example/radio/aboutus.aspx";
            this.BackgroundImageSource = "oryxbg.jpg";

            ((NavigationPage)global::Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#252330");
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            this.Title = "Oryx Radio";
        }
    }
}
