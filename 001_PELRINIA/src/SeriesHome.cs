using Xamarin.Forms;

namespace PELRINIA
{
    /// <summary>
    /// The series page Home's series button opens modally; like its sibling MoviesHome it is an
    /// empty dark page.
    /// </summary>
    public class SeriesHome : ContentPage
    {
        public SeriesHome()
        {
            BackgroundColor = Color.FromHex("#383838");
            FlowDirection = FlowDirection.RightToLeft;
            Content = new StackLayout { Margin = new Thickness(0, 40, 0, 0), Children = { new Grid() } };
        }
    }
}
