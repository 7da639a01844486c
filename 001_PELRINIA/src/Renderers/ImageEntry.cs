/*
 * Adds four bindable properties to Entry: an image, its width, its height and the side it sits on.
 * The class only stores these values and draws nothing itself. Each property wraps its
 * BindableProperty, so XAML, styles and bindings can set it.
 */
using Xamarin.Forms;

namespace PELRINIA.Renderers
{
    /// <summary>
    /// An Entry that names an image (a resource file name) to draw on one side of its text,
    /// at the given size.
    /// </summary>
    public class ImageEntry : Entry
    {
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(string), typeof(ImageEntry), string.Empty);

        /// <summary>
        /// Height and width default to 40 each and accept any int without a check, so zero or
        /// negative values are stored as given.
        /// </summary>
        public static readonly BindableProperty ImageHeightProperty =
            BindableProperty.Create(nameof(ImageHeight), typeof(int), typeof(ImageEntry), 40);

        public static readonly BindableProperty ImageWidthProperty =
            BindableProperty.Create(nameof(ImageWidth), typeof(int), typeof(ImageEntry), 40);

        /// <summary>
        /// With no alignment set, the image side is Left.
        /// </summary>
        public static readonly BindableProperty ImageAlignmentProperty =
            BindableProperty.Create(nameof(ImageAlignment), typeof(ImageAlignment), typeof(ImageEntry), ImageAlignment.Left);

        /// <summary>
        /// The getters cast GetValue back to the declared type; SetValue notifies bindings when a
        /// value changes.
        /// </summary>
        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public int ImageHeight
        {
            get { return (int)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        public int ImageWidth
        {
            get { return (int)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public ImageAlignment ImageAlignment
        {
            get { return (ImageAlignment)GetValue(ImageAlignmentProperty); }
            set { SetValue(ImageAlignmentProperty, value); }
        }
    }
}
