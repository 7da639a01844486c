/*
 * Popup page that asks for a review of one poster, starting its star bar at the rating passed in
 * and closing when tapped.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Rg.Plugins.Popup.Extensions;
using PELRINIA.Models;
using SQLite;
using RatingBarControl;
using Xamarin.Forms;

namespace PELRINIA
{
    public partial class AddReviewPopup : PopupPage
    {
        PostersList SelectedPoster;
        int SelectedRating;
        /// <summary>
        /// Poster must be non-null, because its title is read here to build the label text.
        /// </summary>
        public AddReviewPopup(PostersList Poster , int rating)
        {
            InitializeComponent();
            BindingContext = this;
            this.SelectedPoster = Poster;
            this.SelectedRating = rating;
            ratingBar.SelectedStarValue = rating;
            LblReview.Text = " رأيك حول المسلسل "+ SelectedPoster.title;
           
        }

        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // Closes this popup with animation.
            await Navigation.PopPopupAsync(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Turns the close button 45 degrees over 1200 ms; it is not awaited, so appearing is
            // not delayed.
            btnclose.RotateTo(45, 1200, Easing.SinIn);
        }

    }
   
    
}
