/*
 * Builds the Home page's category list UI in code and resolves its bold font.
 * CreateCategoryTemplate returns a DataTemplate for one category row: a title label and a
 * horizontal CollectionView of posters. CreatePosterView supplies the template for each poster
 * inside that row. A tap on a poster is sent to a command on the listCategories control's binding
 * context. LoadedList holds a static list that any code can read or assign.
 */
using FFImageLoading.Forms;
using PELRINIA.Models;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PELRINIA
{
    public partial class Home : ContentPage
    {
        DataTemplate CreateCategoryTemplate()
        {
            // The lambda runs for every row the template creates, so each category gets its own
            // label and poster list, bound to that row's item.
            return new DataTemplate(() =>
            {
                var row = new StackLayout
                {
                    HeightRequest = 240,
                    FlowDirection = FlowDirection.RightToLeft,
                    Margin = new Thickness(0, 5)
                };

                var title = new Label
                {
                    Padding = new Thickness(5, 0),
                    Margin = new Thickness(0, 5, 0, 0),
                    FontFamily = GetBoldFont(),
                    FontSize = 20,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Start
                };
                title.SetBinding(Label.TextProperty, "title");
                row.Children.Add(title);

                // A horizontal GridItemsLayout with Span 1 lays the posters out as one
                // sideways-scrolling row.
                var posters = new CollectionView
                {
                    StyleId = "Posters",
                    VerticalOptions = LayoutOptions.Start,
                    Visual = VisualMarker.Material,
                    SelectionMode = SelectionMode.None,
                    FlowDirection = FlowDirection.RightToLeft,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                    HorizontalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.Transparent,
                    ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Horizontal)
                    {
                        Span = 1,
                        VerticalItemSpacing = 10
                    },
                    ItemTemplate = new DataTemplate(CreatePosterView)
                };
                posters.SetBinding(ItemsView.ItemsSourceProperty, "posters");
                row.Children.Add(posters);

                return row;
            });
        }

        View CreatePosterView()
        {
            var item = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0, 0, 20, 0)
            };

            var frame = new Frame
            {
                CornerRadius = 10,
                IsClippedToBounds = true,
                BackgroundColor = Color.Transparent,
                HasShadow = false,
                HeightRequest = 220,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };

            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // Inside a poster, BindingContext is the poster item, so the command is taken from
            // listCategories' BindingContext instead.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectCategoryCommand", source: listCategories));
            // The path "." passes the tapped poster item itself as the command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            frame.GestureRecognizers.Add(tap);

            // CachedImage shows image.png until the bound "image" source has loaded.
            var image = new CachedImage
            {
                Margin = new Thickness(0),
                LoadingPlaceholder = "image.png",
                WidthRequest = 134,
                Aspect = Aspect.AspectFit
            };
            image.SetBinding(CachedImage.SourceProperty, "image");
            frame.Content = image;

            item.Children.Add(frame);
            return item;
        }

        string GetBoldFont()
        {
            object font;
            // Page resources are checked before application resources; a value that is not a
            // string becomes null through the as cast.
            if (Resources.TryGetValue("BoldFont", out font))
                return font as string;
            // Application.Current may be null, so it is checked before its resources are read.
            if (Application.Current != null && Application.Current.Resources.TryGetValue("BoldFont", out font))
                return font as string;
            // With no font found, null is returned and the label keeps its default font.
            return null;
        }
    }



    public class LoadedList
    {
        /// <summary>
        /// The static property is shared across the app and stays null until something assigns it.
        /// </summary>
        public static List<ContinueWatchingDTO> cwList { get; set; }
    }
}
