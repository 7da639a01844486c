/*
 * Builds the page from its XAML, then gives the status bar and navigation bar one shared hex
 * color, makes the bar text white and sets an Arabic title.
 */
using System.Drawing;
using Xamarin.Forms;

namespace PELRINIA
{
    public partial class VideoNewMainPage : ContentPage
    {
        public VideoNewMainPage()
        {
            InitializeComponent();
            IStatusBar statusBar = DependencyService.Get<IStatusBar>();
            // The null-conditional call skips the status bar color when DependencyService finds no
            // IStatusBar implementation on the running platform.
            statusBar?.SetStatusBarColor(Xamarin.Forms.Color.FromHex("#a42252"));
            (Application.Current.MainPage as NavigationPage).BarBackgroundColor = Xamarin.Forms.Color.FromHex("#a42252");
            (Application.Current.MainPage as NavigationPage).BarTextColor = Xamarin.Forms.Color.White;
            this.Title = "نشرة الأخبار";
        }
    }
}
