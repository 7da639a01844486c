// Stand-in for Rg.Plugins.Popup's PopupPage: a ContentPage shown above the current page through PopupNavigation.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        // Kept as set in XAML or code; without a screen there is nothing to animate.
        public ScaleAnimation Animation { get; set; }

        // Asked when the dimmed background around the popup is tapped; true lets the popup close.
        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }
    }
}
