using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolmetorNotification : ContentPage
    {
        public SolmetorNotification()
        {
            // Must run first; the stackLayout field stays null until this builds the XAML.
            InitializeComponent();
        }
    }
}
