/*
 * Shows a chosen social media profile inside a web view: the constructor recolours the shared
 * navigation bar, maps the media name to a profile address and loads it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SawitSocialMedia : ContentPage
    {
        string Url = "";
        public SawitSocialMedia(string media)
        {
            InitializeComponent();
           ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#1d5a93");
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            Title = "محطة النموذج";
            switch (media)
            {
                case "Facebook":
                    Url = "https://www.facebook.com/sampleradiofm";
                    break;
                case "Twitter":
                    Url = "https://twitter.com/sampleradiofm";
                    break;
                case "Instagram":
                    Url = "https://www.instagram.com/sampleradiofm/";
                    break;
                // Any other name, including null or a different letter case, loads the YouTube
                // profile.
                default:
                    Url = "https://www.youtube.com/user/sampleradiofm";
                    break;
            }
            Title = media;
            WvSocialMedia.Source = Url;
        }      
    }
}
