/*
 * Shows a page built from its compiled XAML and closes it, with animation, by popping it off the
 * modal navigation stack when tapped.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoviesHome : ContentPage
    {


        public MoviesHome()
        {
            InitializeComponent();
        }

        private async void BtnBackButtonGest_Tapped(object sender, EventArgs e)
        {
            // Passing true animates the dismissal.
            await Navigation.PopModalAsync(true);
        }
    }
}
