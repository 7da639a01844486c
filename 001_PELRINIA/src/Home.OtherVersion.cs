/*
 * Builds the home page's layout in code: a right-to-left scrolling stack with a banner carousel
 * under a translucent top menu, a continue-watching row, a category list and a hidden
 * no-connection label. The constructor resets shared GlobalClass state, builds the controls, then
 * checks connectivity. Navigation replaces the application's MainPage with a new NavigationPage
 * instead of pushing onto a stack.
 */
using PELRINIA.Models;
using PELRINIA.Resources.Element;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {
        private ScrollView Scroller;
        private StackLayout StkContent;
        private ActivityIndicator SliderIndicator;
        private CarouselView HomeSliders;
        private IndicatorView BannerIndicator;
        private FlexLayout TopMenu;
        private TapGestureRecognizer ViewNow;
        private Button BtnSeries;
        private Image ImgLogo;
        private StackLayout ContinueWtchingStack;
        private CollectionView CWCollection;
        private CollectionView listCategories;
        private Label LblConnection;

        public Home()
        {

            // This must run before CheckInternet, which uses LblConnection and HomeSliders; both
            // are null until they are built here.
            InitializeComponent();

            GlobalClass.MoreView = false;
            GlobalClass.SeriesList =null;

            CheckInternet();
        }

        private void OnContinueClicked(object sender, ItemTappedEventArgs e)
        {
            WtchListViewModel item = e.Item as WtchListViewModel;
            // Taps on items at 98 percent or more are ignored, so 97 resumes playback and 98 does
            // nothing.
            if (item.Percent >= 98)
            {
                return;
            }
            LiveFuturAPI.PlayChromeCast = item.ContainId;
            child.IsVisible = false;
            vodPage.Save_Resume(item.Percent);

            GlobalClass.PlayingLink = item.ContainId;
            var newPage = new VodPage();
            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(newPage);
        }

        private async void BtnSeries_Clicked(object sender, EventArgs e)
        {
                Output.TimerGlobal.Stop();
                var newPage = new SeriesPage();
                Application.Current.MainPage = new NavigationPage(newPage);
        }

        private void BtnLive_Clicked(object sender, EventArgs e)
        {
            Output.TimerGlobal.Stop();
            GlobalClass.liveSelectedItem = null;
            GlobalClass.Genre_id = "0";
            var newPage = new Live("live");
            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(newPage);

        }

        /// <summary>
        /// Check Internet Connectivity
        /// </summary>
        public void CheckInternet()
        {
            try
            {
                var current = Xamarin.Essentials.Connectivity.NetworkAccess;

                if (current == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    // Connection to internet is available
                    LblConnection.IsVisible = false;
                }
                else
                {
                    photo.Source = null;
                  LblConnection.IsVisible = true;
                    HomeSliders.IsVisible = false;
                }


            }
            catch (Exception ex)
            {
                // Connectivity errors are shown as an alert and are not rethrown out of the
                // constructor.
                App.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");


            }
        }

        /// <summary>
        /// The value is read from the application resources each time it is used, and a missing key
        /// makes the lookup throw.
        /// </summary>
        private static string BoldFont => (string)Application.Current.Resources["BoldFont"];

        private void InitializeComponent()
        {
            var accentColor = new Color(0.5490196347236633, 0.09019608050584793, 0.2078431397676468, 1d);

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, false);
            Visual = VisualMarker.Material;
            FlowDirection = FlowDirection.RightToLeft;
            BackgroundColor = Color.Black;
            NavigationPage.SetHasNavigationBar(this, false);
            Background = new SolidColorBrush(Color.Black);

            Scroller = new ScrollView
            {
                FlowDirection = FlowDirection.RightToLeft,
                BackgroundColor = Color.Black,
                Margin = new Thickness(0, 0, 0, 0),
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };

            var rootStack = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };

            StkContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };

            var sliderGrid = new Grid { FlowDirection = FlowDirection.RightToLeft };
            sliderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            SliderIndicator = new ActivityIndicator
            {
                Color = Color.White,
                Scale = 0.3,
                IsVisible = true,
                IsRunning = true,
                Visual = VisualMarker.Material
            };
            sliderGrid.Children.Add(SliderIndicator);

            BannerIndicator = new IndicatorView
            {
                IsVisible = true,
                MaximumVisible = 20,
                IndicatorsShape = IndicatorShape.Circle,
                IndicatorSize = 7d,
                IndicatorColor = new Color(1d, 1d, 1d, 1d),
                SelectedIndicatorColor = accentColor,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0, 5),
                Scale = new OnIdiom<double> { Phone = 1d, Tablet = 2d }
            };

            HomeSliders = new CarouselView
            {
                BackgroundColor = Color.Transparent,
                IndicatorView = BannerIndicator,
                Margin = new Thickness(0, 0, 0, 0),
                IsScrollAnimated = false,
                IsSwipeEnabled = true,
                ItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepScrollOffset,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Loop = false,
                FlowDirection = FlowDirection.RightToLeft,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.Start,
                Visual = VisualMarker.Default,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal) { ItemSpacing = 0d },
                ItemTemplate = new DataTemplate(LoadSliderItem),
                HeightRequest = new OnIdiom<double> { Phone = 620d, Tablet = 900d }
            };
            sliderGrid.Children.Add(HomeSliders);
            sliderGrid.Children.Add(BannerIndicator);

            var menuGradient = new LinearGradientBrush { EndPoint = new Point(0, 1) };
            menuGradient.GradientStops.Add(new GradientStop
            {
                Color = new Color(0.11764705926179886, 0.11764705926179886, 0.11764705926179886, 1d),
                Offset = 0.5f
            });
            menuGradient.GradientStops.Add(new GradientStop
            {
                Color = new Color(0.11764705926179886, 0.11764705926179886, 0.11764705926179886, 0d),
                Offset = 1f
            });

            var menuScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HeightRequest = 125d,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Background = menuGradient
            };
            Grid.SetRow(menuScroll, 0);
            Grid.SetColumn(menuScroll, 0);

            TopMenu = new FlexLayout
            {
                Direction = FlexDirection.Row,
                AlignItems = FlexAlignItems.Stretch,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(5),
                FlowDirection = FlowDirection.RightToLeft,
                BackgroundColor = Color.Transparent,
                HeightRequest = 100d,
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                JustifyContent = new OnIdiom<FlexJustify> { Phone = FlexJustify.SpaceEvenly, Tablet = FlexJustify.End },
                AlignContent = new OnIdiom<FlexAlignContent> { Phone = FlexAlignContent.SpaceEvenly, Tablet = FlexAlignContent.End }
            };

            var liveFrame = new Frame
            {
                IsClippedToBounds = true,
                Padding = new Thickness(10, 1, 10, 1),
                BackgroundColor = accentColor,
                Visual = VisualMarker.Material,
                BorderColor = Color.White,
                CornerRadius = 10f,
                WidthRequest = 110d,
                Margin = new Thickness(0, 5, 0, 0),
                HeightRequest = new OnIdiom<double> { Phone = 40d, Tablet = 60d }
            };
            liveFrame.SetValue(Xamarin.CommunityToolkit.Effects.CornerRadiusEffect.CornerRadiusProperty, new CornerRadius(10));

            var liveGrid = new Grid { FlowDirection = FlowDirection.RightToLeft };
            liveGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });
            liveGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });

            ViewNow = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            ViewNow.Tapped += BtnLive_Clicked;
            liveGrid.GestureRecognizers.Add(ViewNow);

            var liveLabel = new Label
            {
                Text = "مباشر",
                TextColor = Color.White,
                FontFamily = BoldFont,
                Margin = new Thickness(0, 5, 0, 10),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.End,
                FlowDirection = FlowDirection.RightToLeft,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                FontSize = new OnIdiom<double> { Phone = 19d, Tablet = 26d }
            };
            Grid.SetRow(liveLabel, 0);
            Grid.SetColumn(liveLabel, 1);
            liveGrid.Children.Add(liveLabel);

            var liveIcon = new Image
            {
                Source = "liveicon.png",
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 26d,
                VerticalOptions = LayoutOptions.Center,
                FlowDirection = FlowDirection.RightToLeft,
                Margin = new Thickness(0, 3, 0, 4),
                Aspect = Aspect.AspectFill
            };
            Grid.SetRow(liveIcon, 0);
            Grid.SetColumn(liveIcon, 0);
            liveGrid.Children.Add(liveIcon);

            liveFrame.Content = liveGrid;
            TopMenu.Children.Add(liveFrame);

            BtnSeries = new Button
            {
                Text = "المسلسلات والبرامج",
                Visual = VisualMarker.Material,
                TextColor = Color.White,
                Margin = new Thickness(5, 5, 5, 0),
                CornerRadius = 10,
                BorderWidth = 2d,
                Padding = new Thickness(5, -3, 5, 0),
                BorderColor = Color.Silver,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontFamily = BoldFont,
                FontSize = new OnIdiom<double> { Phone = 19d, Tablet = 26d },
                HeightRequest = new OnIdiom<double> { Phone = 40d, Tablet = 60d }
            };
            BtnSeries.SetValue(Xamarin.CommunityToolkit.Effects.CornerRadiusEffect.CornerRadiusProperty, new CornerRadius(10));
            BtnSeries.Clicked += BtnSeries_Clicked;
            TopMenu.Children.Add(BtnSeries);

            ImgLogo = new Image
            {
                Source = "tabeelogo.png",
                Aspect = Aspect.AspectFit,
                WidthRequest = 60d,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 7, 10, 0)
            };
            TopMenu.Children.Add(ImgLogo);

            menuScroll.Content = TopMenu;
            sliderGrid.Children.Add(menuScroll);
            StkContent.Children.Add(sliderGrid);

            ContinueWtchingStack = new StackLayout
            {
                Padding = new Thickness(10, 0, 0, 0),
                HeightRequest = 210d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0, 0, 0, 0)
            };

            ContinueWtchingStack.Children.Add(new Label
            {
                FontFamily = BoldFont,
                Text = "متابعة المشاهدة",
                Padding = new Thickness(5, 0),
                Margin = new Thickness(0, 5, 0, 0),
                FontSize = 20d,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Start
            });

            CWCollection = new CollectionView
            {
                VerticalOptions = LayoutOptions.Start,
                Visual = VisualMarker.Material,
                SelectionMode = SelectionMode.None,
                HeightRequest = 190d,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal) { ItemSpacing = 0d },
                ItemTemplate = new DataTemplate(LoadContinueWatchingItem)
            };
            ContinueWtchingStack.Children.Add(CWCollection);
            StkContent.Children.Add(ContinueWtchingStack);

            var categoriesStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0, 0, 0, 0)
            };

            listCategories = new CollectionView
            {
                SelectionMode = SelectionMode.None,
                FlowDirection = FlowDirection.RightToLeft,
                VerticalOptions = LayoutOptions.Fill,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Visual = VisualMarker.Material,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 0d },
                ItemTemplate = new DataTemplate(LoadCategoryItem)
            };
            categoriesStack.Children.Add(listCategories);
            StkContent.Children.Add(categoriesStack);

            rootStack.Children.Add(StkContent);

            var connectionStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            LblConnection = new Label
            {
                Text = "الرجاء التأكد من الانترنت لديك..",
                IsVisible = false,
                Margin = new Thickness(0, 250, 0, 0),
                TextColor = Color.White,
                FontSize = 30d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontFamily = BoldFont
            };
            connectionStack.Children.Add(LblConnection);
            rootStack.Children.Add(connectionStack);

            Scroller.Content = rootStack;
            Content = Scroller;
        }
    }
}
