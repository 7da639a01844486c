/*
 * Builds a page whose title is the given media name and whose web view opens the address chosen
 * for that name.
 */
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PELRINIA.Models;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolmetorSocialMedia : ContentPage
    {
        /// <summary>
        /// Set only by the constructor's switch and then handed to the web view.
        /// </summary>
        string Url;
        public SolmetorSocialMedia(string media)
        {
            
            InitializeComponent();

            // Matching is exact and case-sensitive, so "facebook", null or any unknown name falls
            // to default and gets the YouTube address.
            switch (media)
            {
                case "Facebook": Url = "https://m.facebook.com/SampleChannel"; break;
                case "Twitter": Url = "https://mobile.twitter.com/SampleChannel"; break;
                case "Instagram": Url = "https://www.instagram.com/SampleChannel/"; break;
                case "Youtube": Url = "https://www.youtube.com/SampleChannel"; break;
                default: Url = "https://www.youtube.com/SampleChannel"; break;
            }
            // The raw argument becomes the title, even when default picked the address.
            Title = media;
            WvSocialMedia.Source = Url;
        }
    }
}
