/*
 * A Xamarin.Forms page whose content comes from its XAML markup.
 */
using Xamarin.Forms;
namespace PELRINIA
{
    public partial class PlayerView : ContentPage
    {
        public PlayerView()
        {
            // Loads the XAML-declared elements; they don't exist until this runs.
            InitializeComponent();
        }
    }
}
