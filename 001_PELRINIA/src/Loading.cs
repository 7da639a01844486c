using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace PELRINIA
{
    /// <summary>
    /// Covers the screen while a slow page is built, with an optional message.
    /// </summary>
    public class Loading : PopupPage
    {
        public Loading() : this(null)
        {
        }

        public Loading(string message)
        {
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new ActivityIndicator { IsRunning = true, Color = Color.White },
                    new Label { Text = message, TextColor = Color.White, IsVisible = message != null }
                }
            };
        }
    }
}
