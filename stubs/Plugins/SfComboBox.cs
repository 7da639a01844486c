// Stand-in for Syncfusion.XForms.ComboBox (not served by any registry here): a combo box keeping its items, the selected index and whether its list is open.
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    public class SfComboBox : View
    {
        public IEnumerable ItemsSource { get; set; }
        public int SelectedIndex { get; set; } = -1;
        public bool IsOpen { get; set; }
    }
}
