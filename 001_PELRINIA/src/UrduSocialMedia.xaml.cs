/*
 * Shows a chosen web page inside a web view, picked from the media name passed to the constructor,
 * and titles the page with that name. It also recolours the bar of the app's main page, which must
 * be a NavigationPage or the cast throws.
 */
using System;
using Xamarin.Forms;

namespace PELRINIA
{
    public partial class UrduSocialMedia : ContentPage
    {
        string Url;
        public UrduSocialMedia(String media)
        {
            Url = "";
            InitializeComponent();
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#e8631e");
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;

            // Any other name, null included, falls to default and is retitled "Website".
            switch (media)
            {
                case "Facebook":
                    Url = "https://www.facebook.com/sampleradiopage";

                    break;

                case "Instagram":
              
                    Url = "https://www.instagram.com/sampleradiopage/";

                    break;

                default:
          
                    media = "Website";
                    Url = "http://radio.example/";

                    break;
            }

            this.Title = media;
            WvSocialMedia.Source = Url;
        }
    }
}
