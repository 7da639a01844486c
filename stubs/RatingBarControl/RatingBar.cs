// Stand-in for RatingBarControl (not served by any registry here): a row of five star images; tapping star N fills stars 1..N, sets SelectedStarValue and runs SelectedStarCommand with N.
using System.Windows.Input;
using Xamarin.Forms;

namespace RatingBarControl
{
    public class RatingBar : ContentView
    {
        const int StarCount = 5;

        public static readonly BindableProperty FillStarImageProperty =
            BindableProperty.Create(nameof(FillStarImage), typeof(string), typeof(RatingBar),
                propertyChanged: (bar, o, n) => ((RatingBar)bar).ShowStars());

        public static readonly BindableProperty EmptyStarImageProperty =
            BindableProperty.Create(nameof(EmptyStarImage), typeof(string), typeof(RatingBar),
                propertyChanged: (bar, o, n) => ((RatingBar)bar).ShowStars());

        public static readonly BindableProperty SelectedStarValueProperty =
            BindableProperty.Create(nameof(SelectedStarValue), typeof(int), typeof(RatingBar), 0,
                propertyChanged: (bar, o, n) => ((RatingBar)bar).ShowStars());

        public static readonly BindableProperty SelectedStarCommandProperty =
            BindableProperty.Create(nameof(SelectedStarCommand), typeof(ICommand), typeof(RatingBar));

        readonly Image[] stars = new Image[StarCount];

        public RatingBar()
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 2 };
            for (int i = 0; i < StarCount; i++)
            {
                int value = i + 1;
                var star = new Image { Aspect = Aspect.AspectFit };
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => SelectStar(value);
                star.GestureRecognizers.Add(tap);
                stars[i] = star;
                row.Children.Add(star);
            }
            Content = row;
        }

        public string FillStarImage
        {
            get => (string)GetValue(FillStarImageProperty);
            set => SetValue(FillStarImageProperty, value);
        }

        public string EmptyStarImage
        {
            get => (string)GetValue(EmptyStarImageProperty);
            set => SetValue(EmptyStarImageProperty, value);
        }

        public int SelectedStarValue
        {
            get => (int)GetValue(SelectedStarValueProperty);
            set => SetValue(SelectedStarValueProperty, value);
        }

        public ICommand SelectedStarCommand
        {
            get => (ICommand)GetValue(SelectedStarCommandProperty);
            set => SetValue(SelectedStarCommandProperty, value);
        }

        void SelectStar(int value)
        {
            SelectedStarValue = value;
            var command = SelectedStarCommand;
            if (command != null && command.CanExecute(value))
                command.Execute(value);
        }

        void ShowStars()
        {
            for (int i = 0; i < StarCount; i++)
            {
                var file = i < SelectedStarValue ? FillStarImage : EmptyStarImage;
                stars[i].Source = string.IsNullOrEmpty(file) ? null : ImageSource.FromFile(file);
            }
        }
    }
}
