/*
 * Shows a remote about page in the WvAboutus web view and recolours the shared navigation bar. It
 * reaches that bar by casting Application.Current.MainPage to NavigationPage, so the main page
 * must be one or the constructor throws.
 */
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QurAboutUs : ContentPage
    {
        public QurAboutUs()
        {
            
            InitializeComponent();
            // Transparent lets the page behind show wherever the web content draws nothing.
            WvAboutus.BackgroundColor = Color.Transparent;
            WvAboutus.Source = "http://media-admin.example/qur/aboutus.aspx";
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#b29655");
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            Title = "إذاعة القرآن الكريم";


        }


    }
}
