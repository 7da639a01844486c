/*
 * Extends the Xamarin.Forms date picker with two plain string properties, Placeholder and Image,
 * and a static bindable property registered under the name Placeholder.
 */
using Xamarin.Forms;

namespace PELRINIA.Renderers
{
   public class DatePickerCtrl : DatePicker
    {
        public string Placeholder { get; set; }
        public string Image { get; set; }
        public static readonly BindableProperty EnterTextProperty =
BindableProperty.Create("Placeholder", typeof(string), typeof(DatePickerCtrl), null, BindingMode.OneWay);
    }
   
}
