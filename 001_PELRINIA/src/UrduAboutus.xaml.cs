/*
 * Builds a page that loads a remote page into a web view over a background image and recolors the
 * app's shared navigation bar. It also declares a WebView subclass that adds nothing to WebView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    public class TransparentWebView : WebView
    {
        public TransparentWebView()
        { }
    }
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UrduAboutus : ContentPage
    {
        public UrduAboutus()
        {
            InitializeComponent();

            // Making the web view transparent lets the page's background image show behind the
            // loaded content.
            WvAboutus.BackgroundColor = Color.Transparent;
            WvAboutus.Source = "http://admin.example/urdu/aboutus.aspx";            
            
            BackgroundImageSource = "urdubg.png";
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#e8631e");
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            Title = "إذاعة الأورد";
        }
    }
}
