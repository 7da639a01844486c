/*
 * Shows a web profile page chosen by the constructor's string, which also becomes the page title.
 */
using Xamarin.Forms;

namespace PELRINIA
{	
	public partial class SyvotorSocialMedia : ContentPage
	{	
		string Url = "";
	
		public SyvotorSocialMedia (string media)
		{
			InitializeComponent ();
            // Matching is exact and case-sensitive; any other value, null included, falls to the
            // default and loads the same address as "Instagram".
            switch (media)
            {
                case "Facebook":
                    Url = "https://www.facebook.com/examplestation/";
                    break;
                case "Twitter":
                    Url = "https://twitter.com/examplestation";
                    break;
                case "Instagram":
                    Url = "https://www.instagram.com/examplestation/";
                    break;
                default:
                    Url = "https://www.instagram.com/examplestation/";
                    break;
            }

            // The raw argument is shown even when the default address was chosen.
            Title = media;
            WvSocialMedia.Source = Url;
        }
	}
}
