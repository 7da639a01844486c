using Xamarin.Forms;

namespace PELRINIA
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            // Pages cast MainPage to NavigationPage; the station list is its root.
            MainPage = new NavigationPage(new MainPage());
        }
    }
}
