/*
 * Shows a social media profile inside a web view: the constructor maps the media name to a profile
 * address, titles the page with that name and loads the address.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OryxSocialMedia : ContentPage
    {
        private string Url = "";

        public OryxSocialMedia(string media)
        {
            InitializeComponent();

            switch (media)
            {
                case "Facebook":
                    Url = "http://www.facebook.com/ExampleStation";
                    break;
                case "Twitter":
                    Url = "https://twitter.com/ExampleStation";
                    break;
                case "Instagram":
                    Url = "https://www.instagram.com/examplestation/";
                    break;
                // Any other name, null included, falls back to the Instagram address.
                default:
                    Url = "https://www.instagram.com/examplestation/";
                    break;
            }

            Title = media;
            // Needs InitializeComponent to have run first, so that WvSocialMedia exists.
            WvSocialMedia.Source = Url;
        }
    }
}
