using Rg.Plugins.Popup.Pages;

namespace PELRINIA
{
    /// <summary>
    /// Popup for choosing the phone number's country, opened from the country code frame of the
    /// sign-up and reset popups; nothing in the app gives it a country list.
    /// </summary>
    public class SelectCountryPopUp : PopupPage
    {
        /// <summary>
        /// Which popup opened it, e.g. "Reset".
        /// </summary>
        public string OpenedFrom { get; }

        public SelectCountryPopUp(string openedFrom)
        {
            OpenedFrom = openedFrom;
        }
    }
}
