/*
 * Shows a remote web page in a transparent web view over a background image, and recolors the
 * app's navigation bar when the page is built.
 */
using Xamarin.Forms;

namespace PELRINIA
{	
	public partial class QrAboutUs : ContentPage
	{	
		public QrAboutUs ()
		{
            InitializeComponent();

            // Transparent, so the page background image set below shows behind the web view.
            WvAboutus.BackgroundColor = Color.Transparent;
            WvAboutus.Source = "http://station-admin.example/radio/aboutus.aspx";
            BackgroundImageSource = "qtvtranbg.jpg";
            (Application.Current.MainPage as NavigationPage).BarBackgroundColor = Color.FromHex("#8e2645");
            (Application.Current.MainPage as NavigationPage).BarTextColor = Color.White;
            Title = "محطة النموذج ";
        }

	
	}
}
