using Xamarin.Forms;

namespace PELRINIA.Renderers
{
    /// <summary>
    /// A Frame whose corners are set one by one (e.g. "5,5,0,0"); its CornerRadius hides Frame's
    /// single float value.
    /// </summary>
    public class CustomFrame : Frame
    {
        public static new readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(CustomFrame), new CornerRadius(0));

        public new CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }
}
