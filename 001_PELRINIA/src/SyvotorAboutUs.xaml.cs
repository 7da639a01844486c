/*
 * Builds a page that shows a remote about-us web page inside its WebView, drawn over a background
 * image.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyvotorAboutUs : ContentPage
    {
        public SyvotorAboutUs()
        {
            InitializeComponent();
            // Transparent so the page's background image shows through behind the web content.
            WvAboutus.BackgroundColor = Color.Transparent;
            WvAboutus.Source = "http://mediaadmin.example/station/aboutus.aspx";
            BackgroundImageSource = "qbstranbg11.jpg";

        }
    }
}
