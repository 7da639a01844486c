/*
 * Builds the card template for the continue-watching collection and makes the hardware back button
 * do nothing on this page. Each card is a right-to-left stack with two parts. The top part shows
 * the episode image with a play icon and the current time laid over it. The bottom part is an info
 * panel with a progress bar, the poster name and the episode name. Tapping a card sends the bound
 * item to SelectCWCommand, which is found on CWCollection's binding context. Font families are
 * read from the page's resources, or from the application's when the page lacks the key.
 */
using PELRINIA.Models;
using System.Net.Sockets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Effects;
using FFImageLoading;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

using Plugin.DeviceOrientation;

namespace PELRINIA
{
    public partial class Home : ContentPage
    {
        /// <summary>
        /// Returning true marks the press as handled, so the back button never navigates away from
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// The factory runs for each card the collection realizes. All plain bindings inside
        /// resolve against that card's item: episodeImage, CurrentTime, watchedPercentage,
        /// posterName and singleName.
        /// </summary>
        private DataTemplate CreateContinueWatchingTemplate()
        {
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    IsClippedToBounds = true,
                    VerticalOptions = LayoutOptions.Fill,
                    HeightRequest = 190,
                    FlowDirection = FlowDirection.RightToLeft,
                    HorizontalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(0),
                    Margin = new Thickness(5, 0, 5, 5)
                };

                var tapGesture = new TapGestureRecognizer();
                // The item itself is the card's context, so the command binding uses CWCollection
                // as its source and walks to that view's BindingContext to reach SelectCWCommand.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectCWCommand", source: CWCollection));
                // The "." path passes the whole tapped item as the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                tapGesture.NumberOfTapsRequired = 1;
                itemLayout.GestureRecognizers.Add(tapGesture);

                var imageGrid = new Grid
                {
                    IsClippedToBounds = true,
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0)
                };
                // Only the top corners are rounded. The info panel below rounds only its bottom
                // corners, so together they form one card.
                imageGrid.SetValue(CornerRadiusEffect.CornerRadiusProperty, new CornerRadius(5, 5, 0, 0));

                var episodeImage = new CachedImage
                {
                    Margin = new Thickness(0),
                    HeightRequest = 100,
                    LoadingPlaceholder = "cover.png",
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.Transparent
                };
                episodeImage.SetBinding(CachedImage.SourceProperty, new Binding("episodeImage"));
                // AspectFit keeps the whole image visible within the 100-unit height, leaving
                // transparent bars rather than cropping.
                episodeImage.Aspect = Aspect.AspectFit;
                imageGrid.Children.Add(episodeImage);

                // This is added to the same grid cell as the image, so it draws over it. Its End
                // alignment pins the icon and time to the image's bottom end corner.
                var playLayout = new FlexLayout
                {
                    VerticalOptions = LayoutOptions.End,
                    AlignContent = FlexAlignContent.End,
                    Margin = new Thickness(0, 0, 0, 0),
                    AlignItems = FlexAlignItems.End,
                    HorizontalOptions = LayoutOptions.End
                };

                var playIcon = new Image
                {
                    Source = "playbutton.png",
                    Margin = new Thickness(5, 5, 3, 5),
                    WidthRequest = 23,
                    HeightRequest = 23
                };
                playLayout.Children.Add(playIcon);

                var timeLabel = new Label();
                timeLabel.SetBinding(Label.TextProperty, new Binding("CurrentTime"));
                timeLabel.FontAttributes = FontAttributes.Bold;
                timeLabel.Margin = new Thickness(3, 5, 3, 5);
                timeLabel.FontSize = 18;
                timeLabel.TextColor = Color.White;
                timeLabel.FontFamily = GetFontResource("BoldFont");
                playLayout.Children.Add(timeLabel);

                imageGrid.Children.Add(playLayout);
                itemLayout.Children.Add(imageGrid);

                // The -5 top margin pulls the panel up five units, so it overlaps the image's
                // bottom edge and leaves no gap.
                var infoLayout = new StackLayout
                {
                    BackgroundColor = Color.FromRgb(40, 40, 40),
                    Margin = new Thickness(5, -5, 5, 0),
                    FlowDirection = FlowDirection.RightToLeft
                };
                infoLayout.SetValue(CornerRadiusEffect.CornerRadiusProperty, new CornerRadius(0, 0, 10, 10));

                // The slider serves as a read-only progress bar. The range is 0 to 100 and the
                // thumb is transparent. For example, a watchedPercentage of 40 fills 40% of the
                // track. With RightToLeft, the fill starts from the right.
                var progressSlider = new Slider();
                progressSlider.SetBinding(Slider.ValueProperty, new Binding("watchedPercentage"));
                progressSlider.Maximum = 100;
                progressSlider.Minimum = 0;
                progressSlider.FlowDirection = FlowDirection.RightToLeft;
                progressSlider.BackgroundColor = Color.Transparent;
                progressSlider.Margin = new Thickness(0);
                progressSlider.HeightRequest = 5;
                progressSlider.VerticalOptions = LayoutOptions.End;
                progressSlider.HorizontalOptions = LayoutOptions.Fill;
                progressSlider.ThumbColor = Color.Transparent;
                progressSlider.MaximumTrackColor = Color.FromRgb(140, 23, 35);
                // The watched part shows white and the rest shows red.
                progressSlider.MinimumTrackColor = Color.White;
                infoLayout.Children.Add(progressSlider);

                var posterLabel = new Label();
                posterLabel.SetBinding(Label.TextProperty, new Binding("posterName"));
                posterLabel.FontSize = 18;
                posterLabel.Margin = new Thickness(5, 0);
                posterLabel.Padding = new Thickness(0);
                posterLabel.TextColor = Color.White;
                posterLabel.FontFamily = GetFontResource("BoldFont");
                infoLayout.Children.Add(posterLabel);

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, new Binding("singleName"));
                nameLabel.FlowDirection = FlowDirection.RightToLeft;
                nameLabel.FontSize = 18;
                // The negative top margin tucks the episode name up under the poster name.
                // MaxLines caps long names at three lines.
                nameLabel.Margin = new Thickness(5, -7, 5, 5);
                nameLabel.Padding = new Thickness(0);
                nameLabel.MaxLines = 3;
                nameLabel.TextColor = Color.White;
                nameLabel.FontFamily = GetFontResource("NormalFont");
                infoLayout.Children.Add(nameLabel);

                itemLayout.Children.Add(infoLayout);
                return itemLayout;
            });
        }

        /// <summary>
        /// Page-level resources win over application-level ones for the same key. The value is cast
        /// to string. If the key is absent from the page and the app, the application dictionary's
        /// indexer throws instead of returning null.
        /// </summary>
        private string GetFontResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (string)value;
            return (string)Application.Current.Resources[key];
        }
    }
}
