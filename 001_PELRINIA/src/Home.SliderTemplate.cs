/*
 * Builds in code the view for one slider item: a single Grid whose children all share its one
 * cell, so the bound title image fills it and two bottom-aligned flex layouts are drawn over it in
 * the order added. One layout holds the bound classification text, the other a framed tap button
 * with a play icon and a label. Taps on the button go to root's ViewNow_Tapped handler. Fonts come
 * from FindResource, which prefers root's resources and falls back to the application's.
 */
using Xamarin.Forms;
using FFImageLoading.Forms;

namespace PELRINIA
{
    public partial class Home : ContentPage
    {
        private sealed partial class SliderTemplate
        {
            /// <summary>
            /// Each call creates a fresh tree of controls, so every item gets its own instances,
            /// and the bindings resolve against whatever BindingContext the returned Grid is given.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var titleImage = new CachedImage();
                var classificationLabel = new Label();
                var classificationLayout = new FlexLayout();
                var iconColumn = new ColumnDefinition();
                var textColumn = new ColumnDefinition();
                var viewNowTap = new TapGestureRecognizer();
                var viewNowLabel = new Label();
                var playIcon = new Image();
                var viewNowGrid = new Grid();
                var viewNowFrame = new Frame();
                var viewNowLayout = new FlexLayout();
                var itemGrid = new Grid();

                // No rows or columns are defined on itemGrid or set on its children, so every
                // child lands in row 0, column 0 and they overlap; the image is added first and so
                // lies underneath.
                itemGrid.SetValue(View.MarginProperty, new Thickness(0d));
                itemGrid.SetValue(Layout.PaddingProperty, new Thickness(0d));
                itemGrid.SetValue(VisualElement.BackgroundColorProperty, Color.Transparent);

                // Binding paths are relative to the item's binding context; the source comes from
                // its titleimage property.
                titleImage.SetBinding(CachedImage.SourceProperty, "titleimage");
                titleImage.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
                titleImage.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
                titleImage.SetValue(View.MarginProperty, new Thickness(0d));
                titleImage.SetValue(VisualElement.HeightRequestProperty, 620d);
                titleImage.SetValue(CachedImage.AspectProperty, Aspect.AspectFill);
                titleImage.SetValue(CachedImage.TransformPlaceholdersProperty, (bool?)true);
                // The same file serves as loading and error placeholder, so a failed load looks
                // the same as one still in progress.
                titleImage.SetValue(CachedImage.ErrorPlaceholderProperty, ImageSource.FromFile("image.png"));
                titleImage.SetValue(CachedImage.LoadingPlaceholderProperty, ImageSource.FromFile("image.png"));
                titleImage.SetValue(VisualElement.BackgroundColorProperty, Color.Transparent);
                itemGrid.Children.Add(titleImage);

                classificationLayout.SetValue(FlexLayout.DirectionProperty, FlexDirection.Row);
                classificationLayout.SetValue(FlexLayout.AlignItemsProperty, FlexAlignItems.Center);
                // End on both axes pins this layout to the bottom-right of the item. With a 180
                // height and centred items, the label sits about 90 above the bottom edge, clear
                // of the 80-high button row, which is also bottom-aligned.
                classificationLayout.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
                classificationLayout.SetValue(VisualElement.HeightRequestProperty, 180d);
                classificationLayout.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
                classificationLayout.SetValue(Layout.PaddingProperty, new Thickness(0d));
                classificationLayout.SetValue(FlexLayout.JustifyContentProperty, FlexJustify.Center);

                // A nested path, read from the poster object of the bound item.
                classificationLabel.SetBinding(Label.TextProperty, "poster.classification");
                classificationLabel.SetValue(Label.FontSizeProperty, 18d);
                classificationLabel.SetValue(Label.TextColorProperty, Color.White);
                // The cast throws if the value found under BoldFont is not a string.
                classificationLabel.FontFamily = (string)FindResource("BoldFont");
                classificationLayout.Children.Add(classificationLabel);
                itemGrid.Children.Add(classificationLayout);

                viewNowLayout.SetValue(FlexLayout.DirectionProperty, FlexDirection.Row);
                viewNowLayout.SetValue(FlexLayout.AlignItemsProperty, FlexAlignItems.Center);
                viewNowLayout.SetValue(VisualElement.BackgroundColorProperty, Color.Transparent);
                viewNowLayout.SetValue(VisualElement.HeightRequestProperty, 80d);
                viewNowLayout.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
                viewNowLayout.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
                viewNowLayout.SetValue(Layout.PaddingProperty, new Thickness(0d));
                viewNowLayout.SetValue(FlexLayout.JustifyContentProperty, FlexJustify.Center);

                viewNowFrame.SetValue(Layout.PaddingProperty, new Thickness(0d));
                viewNowFrame.SetValue(View.MarginProperty, new Thickness(10d, 0d, 10d, 10d));
                viewNowFrame.SetValue(Layout.IsClippedToBoundsProperty, true);
                viewNowFrame.SetValue(Frame.CornerRadiusProperty, 10f);
                // An opaque color given as red, green and blue fractions with alpha 1.
                viewNowFrame.SetValue(VisualElement.BackgroundColorProperty, new Color(0.5490196347236633, 0.09019608050584793, 0.13725490868091583, 1d));

                viewNowGrid.SetValue(VisualElement.WidthRequestProperty, 180d);
                viewNowGrid.SetValue(VisualElement.HeightRequestProperty, 40d);
                // RightToLeft makes column 0 the rightmost, so the icon in column 0 appears to the
                // right of the text in column 1.
                viewNowGrid.SetValue(VisualElement.FlowDirectionProperty, FlowDirection.RightToLeft);
                // Star widths split the 180 width in a 25:100 ratio. The icon column gets 180 × 25
                // / 125 = 36 and the text column 144, so the 24-wide icon fits.
                iconColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(25, GridUnitType.Star));
                viewNowGrid.ColumnDefinitions.Add(iconColumn);
                textColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(100, GridUnitType.Star));
                viewNowGrid.ColumnDefinitions.Add(textColumn);

                viewNowTap.SetValue(TapGestureRecognizer.NumberOfTapsRequiredProperty, 1);
                // The recognizer is on the Grid, not the Frame, so only taps inside the 180 by 40
                // grid fire it. Each built item adds its own subscription to root's handler.
                viewNowTap.Tapped += root.ViewNow_Tapped;
                viewNowGrid.GestureRecognizers.Add(viewNowTap);

                viewNowLabel.SetValue(Label.TextProperty, "تابع الأن");
                viewNowLabel.SetValue(Grid.RowProperty, 0);
                viewNowLabel.SetValue(Grid.ColumnProperty, 1);
                viewNowLabel.SetValue(Label.TextColorProperty, Color.White);
                viewNowLabel.FontFamily = (string)FindResource("BoldFont");
                viewNowLabel.SetValue(View.MarginProperty, new Thickness(0d, 5d, 0d, 10d));
                viewNowLabel.SetValue(Label.PaddingProperty, new Thickness(0d));
                viewNowLabel.SetValue(Label.FontSizeProperty, 20d);
                viewNowLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
                viewNowLabel.SetValue(VisualElement.FlowDirectionProperty, FlowDirection.RightToLeft);
                viewNowLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Start);
                viewNowLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Start);
                viewNowGrid.Children.Add(viewNowLabel);

                playIcon.SetValue(Grid.RowProperty, 0);
                playIcon.SetValue(Grid.ColumnProperty, 0);
                playIcon.SetValue(Image.SourceProperty, ImageSource.FromFile("playbutton.png"));
                playIcon.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
                playIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                playIcon.SetValue(VisualElement.FlowDirectionProperty, FlowDirection.RightToLeft);
                playIcon.SetValue(View.MarginProperty, new Thickness(0d, 5d, 0d, 5d));
                playIcon.SetValue(Image.AspectProperty, Aspect.AspectFill);
                playIcon.SetValue(VisualElement.WidthRequestProperty, 24d);
                playIcon.SetValue(VisualElement.HeightRequestProperty, 24d);
                viewNowGrid.Children.Add(playIcon);

                // The Frame clips this content to its rounded corners because IsClippedToBounds is
                // set on it above.
                viewNowFrame.SetValue(ContentView.ContentProperty, viewNowGrid);
                viewNowLayout.Children.Add(viewNowFrame);
                itemGrid.Children.Add(viewNowLayout);
                return itemGrid;
            }

            private object FindResource(string key)
            {
                // Looks in root's own dictionary first, so page-level values override app-wide
                // ones. A null root, null Resources or a missing key falls through to the
                // application dictionary.
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out object value))
                    return value;
                return Application.Current.Resources[key];
            }
        }
    }
}
