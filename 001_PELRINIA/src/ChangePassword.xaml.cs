/*
 * Popup page, built from its XAML, that closes itself when its tap gesture fires by popping the
 * top entry off the Rg.Plugins.Popup navigation stack.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    public partial class ChangePassword : PopupPage
    {
        public ChangePassword()
        {
            InitializeComponent();
        }

        async void TapGestureRecognizer_Tapped_1(System.Object sender, System.EventArgs e)
        {

            // Pops the topmost popup, so this only closes this page while it is on top.
            await Navigation.PopPopupAsync();

        }

        void BtnSubmit_Clicked(System.Object sender, System.EventArgs e)
        {
            
        }
    }
}
