using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace PELRINIA
{
    /// <summary>
    /// The sign-in popup the pages open when no user is stored. No sign-in service exists, so it
    /// only says so and closes; it never sends "LoggedIn".
    /// </summary>
    public class LoggInPopup : PopupPage
    {
        public LoggInPopup()
        {
            FlowDirection = FlowDirection.RightToLeft;
            var close = new Button { Text = "إغلاق" };
            close.Clicked += BtnClose_Clicked;
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.FromHex("#383838"),
                Padding = new Thickness(20),
                Children =
                {
                    new Label { Text = "تسجيل الدخول غير متاح", TextColor = Color.White },
                    close
                }
            };
        }

        private async void BtnClose_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }
    }
}
