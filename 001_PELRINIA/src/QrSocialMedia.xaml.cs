/*
 * Shows a social media page: the constructor maps the given network name to an address, loads it
 * into the page's web view and titles the page with that name.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QrSocialMedia : ContentPage
    {
        private string Url = "";

        public QrSocialMedia(string media)
        {
            // Must run first so the web view named in XAML exists before its source is set.
            InitializeComponent();
            // Matching is exact and case-sensitive; any other name, null included, gets the
            // default address.
            switch (media)
            {
                case "Facebook":
                    Url="https://mobile.facebook.com/ExampleRadio/";
                    break;
                case "Twitter":
                    Url="https://twitter.com/exampleradio";
                    break;
                case "Instagram":
                    Url="https://www.instagram.com/exampleradio/";
                    break;
                default:
                    Url="https://www.youtube.com/ExampleTelevision";
                    break;
            }
            Title = media;
            WvSocialMedia.Source=Url;
        }
    }
}
