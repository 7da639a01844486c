/*
 * Shows one social-media profile in a web view: the constructor maps a media name to a fixed
 * profile address, titles the page with that name and loads the address into WvSocialMedia.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolberenSocialMedia : ContentPage
    {
        string Url = "";
        public SolberenSocialMedia(string media)
        {
            // This must run before WvSocialMedia is touched, because the XAML-created control does
            // not exist until then.
            InitializeComponent();
            switch (media)
            {
                case "Facebook":
                    Url = "https://www.facebook.com/alkasstv";
                    break;
                case "Twitter":
                    Url = "https://twitter.com/alkasschannel";
                    break;
                case "Instagram":
                    Url = "https://www.instagram.com/alkasssports/";
                    break;
                case "Youtube":
                    Url = "https://www.youtube.com/SolberenSportsTV";
                    break;
                // An unmatched name, including null, gets the Youtube address.
                default:
                    Url = "https://www.youtube.com/SolberenSportsTV";
                    break;
            }
            // The title shows the name as passed, even when the default case picked the address.
            Title = media;
            WvSocialMedia.Source = Url;
        }
    }
}
