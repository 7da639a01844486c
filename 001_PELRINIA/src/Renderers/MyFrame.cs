/*
 * A Xamarin.Forms Frame subclass that adds only a plain, non-bindable IsFocus flag.
 */
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PELRINIA.Renderers
{
    class MyFrame : Xamarin.Forms.Frame
    {
        public bool IsFocus { get; set; }
    }
}
