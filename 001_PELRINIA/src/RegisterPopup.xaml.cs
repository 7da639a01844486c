/*
 * Builds a right-to-left registration popup entirely in code, with a scrolling form inside a
 * rounded root and a scale-in/scale-out animation. Two radio buttons switch between a mobile
 * section (country-code frame plus phone entry) and an email entry. Email starts checked, so the
 * mobile section starts hidden. The close image pops this popup, and the country frame pushes
 * SelectCountryPopUp.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using PELRINIA.Models;
using PELRINIA.Renderers;
using FFImageLoading.Svg.Forms;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPopup : PopupPage
    {
        // The views InitializeComponent builds in code; there is no XAML behind this popup.
        Image btnclose;
        StackLayout SignupStack, FrmMobile;
        Frame FrmError, FrmSelectCode, FrmEmail;
        Label LblError, SelectedCountryName, SelectedCountryDialCode, DateTo;
        ImageEntry TxtName, TxtLastName, TxtMobile, TxtEmail, TxtPassword, TxtConfirmPassword;
        FlexLayout FrmLoginwith;
        RadioButton RdbMobile, RdbEmail;
        SvgCachedImage SelectCountryFlag;
        DatePicker TxtDateOfBirth;
        Button BtnSubmit;

        public RegisterPopup()
        {
            InitializeComponent();
        }

        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new SelectCountryPopUp("Register"));
        }

        private void RdbMobile_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Each handler sets both sections from its own button. Both radio buttons share one
            // parent and no group name, so only one is checked at a time and the handlers agree.
            FrmMobile.IsVisible = RdbMobile.IsChecked;
            FrmEmail.IsVisible = !RdbMobile.IsChecked;
        }

        private void RdbEmail_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            FrmEmail.IsVisible = RdbEmail.IsChecked;
            FrmMobile.IsVisible = !RdbEmail.IsChecked;
        }

        /// <summary>
        /// No sign-up endpoint exists in this app, so submitting does nothing (as ChangePassword's).
        /// </summary>
        private void BtnSubmit_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// All views are created before any handler is attached. Setting RdbEmail.IsChecked to true
        /// below raises CheckedChanged, which reads FrmMobile and FrmEmail, so both must already
        /// exist.
        /// </summary>
        private void InitializeComponent()
        {
            var boldFont = (string)Application.Current.Resources["BoldFont"];
            var normalFont = (string)Application.Current.Resources["NormalFont"];
            var darkGray = Color.FromRgb(100, 100, 100);
            var placeholderGray = Color.FromRgb(35, 35, 35);
            var cornerRadius = new CornerRadius(10);

            btnclose = new Image();
            SignupStack = new StackLayout();
            FrmError = new Frame();
            LblError = new Label();
            TxtName = new ImageEntry();
            TxtLastName = new ImageEntry();
            FrmLoginwith = new FlexLayout();
            RdbMobile = new RadioButton();
            RdbEmail = new RadioButton();
            FrmMobile = new StackLayout();
            FrmSelectCode = new Frame();
            SelectCountryFlag = new SvgCachedImage();
            SelectedCountryName = new Label();
            SelectedCountryDialCode = new Label();
            TxtMobile = new ImageEntry();
            FrmEmail = new Frame();
            TxtEmail = new ImageEntry();
            TxtDateOfBirth = new DatePicker();
            DateTo = new Label();
            TxtPassword = new ImageEntry();
            TxtConfirmPassword = new ImageEntry();
            BtnSubmit = new Button();

            FlowDirection = FlowDirection.RightToLeft;
            Animation = new ScaleAnimation
            {
                PositionIn = MoveAnimationOptions.Center,
                PositionOut = MoveAnimationOptions.Center,
                ScaleIn = 1.2,
                ScaleOut = 1.6,
                DurationIn = 200u,
                DurationOut = 300u,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true
            };

            var root = new StackLayout
            {
                HeightRequest = 600d,
                FlowDirection = FlowDirection.RightToLeft,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(10d, 0d, 0d, 0d),
                Padding = new Thickness(0d, 0d, 0d, 40d),
                BackgroundColor = darkGray
            };
            root.SetValue(CornerRadiusEffect.CornerRadiusProperty, cornerRadius);

            btnclose.Source = "plus.png";
            btnclose.Margin = new Thickness(5d);
            btnclose.VerticalOptions = LayoutOptions.Start;
            btnclose.HorizontalOptions = LayoutOptions.Start;
            btnclose.HeightRequest = 30d;
            btnclose.WidthRequest = 30d;
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += TapGestureRecognizer_Tapped_1;
            btnclose.GestureRecognizers.Add(closeTap);
            root.Children.Add(btnclose);

            var scroll = new ScrollView
            {
                BackgroundColor = darkGray,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                IsClippedToBounds = true,
                Margin = new Thickness(0d, 10d),
                WidthRequest = 350d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0d)
            };
            scroll.SetValue(CornerRadiusEffect.CornerRadiusProperty, cornerRadius);

            SignupStack.VerticalOptions = LayoutOptions.Center;
            SignupStack.HorizontalOptions = LayoutOptions.CenterAndExpand;
            SignupStack.Margin = new Thickness(10d);

            var headerImage = new Image
            {
                Source = "registration.png",
                Margin = new Thickness(0d, 10d, 0d, 0d),
                WidthRequest = 52d,
                HeightRequest = 52d,
                Aspect = Aspect.AspectFit,
                Visual = VisualMarker.Material,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            SignupStack.Children.Add(headerImage);

            FrmError.WidthRequest = 300d;
            FrmError.CornerRadius = 10f;
            FrmError.IsVisible = false;
            FrmError.HasShadow = false;
            FrmError.BackgroundColor = Color.Transparent;
            FrmError.HorizontalOptions = LayoutOptions.Fill;
            FrmError.BorderColor = Color.Transparent;
            FrmError.IsClippedToBounds = true;
            FrmError.Margin = new Thickness(0d, 0d, 0d, 5d);
            FrmError.Padding = new Thickness(0d);
            LblError.BackgroundColor = Color.Transparent;
            LblError.Visual = VisualMarker.Default;
            LblError.MaxLines = 5;
            LblError.TextColor = Color.Red;
            LblError.FontFamily = boldFont;
            LblError.FontAttributes = FontAttributes.Bold;
            LblError.FontSize = 21d;
            LblError.Effects.Add(new RemoveBorderEffect());
            FrmError.Content = LblError;
            SignupStack.Children.Add(FrmError);

            var nameFrame = new Frame
            {
                WidthRequest = 300d,
                CornerRadius = 10f,
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                BorderColor = Color.White,
                IsClippedToBounds = true,
                Margin = new Thickness(0d, 0d, 0d, 5d),
                Padding = new Thickness(0d)
            };
            TxtName.HorizontalOptions = LayoutOptions.Center;
            TxtName.VerticalOptions = LayoutOptions.Start;
            TxtName.WidthRequest = 300d;
            TxtName.PlaceholderColor = placeholderGray;
            TxtName.Visual = VisualMarker.Default;
            TxtName.SetValue(CornerRadiusEffect.CornerRadiusProperty, cornerRadius);
            TxtName.BackgroundColor = Color.White;
            TxtName.TextColor = Color.Black;
            TxtName.SetValue(ImageEntry.ImageHeightProperty, 11);
            TxtName.SetValue(ImageEntry.ImageWidthProperty, 12);
            TxtName.SetValue(ImageEntry.ImageProperty, "firstname");
            TxtName.SetValue(ImageEntry.ImageAlignmentProperty, ImageAlignment.Right);
            TxtName.FlowDirection = FlowDirection.RightToLeft;
            TxtName.FontFamily = normalFont;
            TxtName.Placeholder = "الإسم الأول";
            TxtName.FontAttributes = FontAttributes.Bold;
            TxtName.FontSize = 21d;
            TxtName.Effects.Add(new RemoveBorderEffect());
            nameFrame.Content = TxtName;
            SignupStack.Children.Add(nameFrame);

            var lastNameFrame = new Frame
            {
                WidthRequest = 300d,
                CornerRadius = 10f,
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                BorderColor = Color.White,
                IsClippedToBounds = true,
                Margin = new Thickness(0d, 0d, 0d, 5d),
                Padding = new Thickness(0d)
            };
            TxtLastName.HorizontalOptions = LayoutOptions.Center;
            TxtLastName.VerticalOptions = LayoutOptions.Center;
            TxtLastName.WidthRequest = 300d;
            TxtLastName.PlaceholderColor = placeholderGray;
            TxtLastName.Visual = VisualMarker.Default;
            TxtLastName.SetValue(CornerRadiusEffect.CornerRadiusProperty, cornerRadius);
            TxtLastName.BackgroundColor = Color.White;
            TxtLastName.TextColor = Color.Black;
            TxtLastName.SetValue(ImageEntry.ImageHeightProperty, 11);
            TxtLastName.SetValue(ImageEntry.ImageWidthProperty, 12);
            TxtLastName.SetValue(ImageEntry.ImageProperty, "secondname");
            TxtLastName.SetValue(ImageEntry.ImageAlignmentProperty, ImageAlignment.Right);
            TxtLastName.FlowDirection = FlowDirection.RightToLeft;
            TxtLastName.FontFamily = normalFont;
            TxtLastName.Placeholder = "الإسم الأخير";
            TxtLastName.FontAttributes = FontAttributes.Bold;
            TxtLastName.FontSize = 21d;
            TxtLastName.Effects.Add(new RemoveBorderEffect());
            lastNameFrame.Content = TxtLastName;
            SignupStack.Children.Add(lastNameFrame);

            FrmLoginwith.WidthRequest = 300d;
            FrmLoginwith.Margin = new Thickness(0d, 5d);
            FrmLoginwith.AlignContent = FlexAlignContent.SpaceEvenly;
            FrmLoginwith.AlignItems = FlexAlignItems.End;
            FrmLoginwith.JustifyContent = FlexJustify.End;
            FrmLoginwith.FlowDirection = FlowDirection.LeftToRight;
            FrmLoginwith.BackgroundColor = Color.Transparent;
            FrmLoginwith.HorizontalOptions = LayoutOptions.Center;
            FrmLoginwith.SetValue(CornerRadiusEffect.CornerRadiusProperty, cornerRadius);
            FrmLoginwith.IsClippedToBounds = true;
            FrmLoginwith.Padding = new Thickness(0d);

            RdbMobile.Content = "رقم الجوال";
            RdbMobile.Visual = VisualMarker.Material;
            RdbMobile.TextColor = Color.White;
            RdbMobile.VerticalOptions = LayoutOptions.Start;
            RdbMobile.Padding = new Thickness(5d, 0d);
            RdbMobile.SetValue(IconTintColorEffect.TintColorProperty, Color.White);
            RdbMobile.WidthRequest = 150d;
            RdbMobile.FlowDirection = FlowDirection.LeftToRight;
            RdbMobile.HorizontalOptions = LayoutOptions.Center;
            RdbMobile.CheckedChanged += RdbMobile_CheckedChanged;
            RdbMobile.FontFamily = normalFont;
            RdbMobile.BackgroundColor = Color.Transparent;
            RdbMobile.IsChecked = false;
            FrmLoginwith.Children.Add(RdbMobile);

            RdbEmail.Content = "البريد الالكتروني";
            RdbEmail.Visual = VisualMarker.Material;
            RdbEmail.TextColor = Color.White;
            RdbEmail.SetValue(IconTintColorEffect.TintColorProperty, Color.White);
            RdbEmail.Padding = new Thickness(5d, 0d);
            RdbEmail.WidthRequest = 150d;
            RdbEmail.VerticalOptions = LayoutOptions.Start;
            RdbEmail.FlowDirection = FlowDirection.LeftToRight;
            RdbEmail.HorizontalOptions = LayoutOptions.Center;
            RdbEmail.CheckedChanged += RdbEmail_CheckedChanged;
            RdbEmail.FontFamily = normalFont;
            RdbEmail.BackgroundColor = Color.Transparent;
            RdbEmail.IsChecked = true;
            FrmLoginwith.Children.Add(RdbEmail);
            SignupStack.Children.Add(FrmLoginwith);

            FrmMobile.Margin = new Thickness(0d);
            FrmMobile.HorizontalOptions = LayoutOptions.Center;
            FrmMobile.WidthRequest = 300d;
            FrmMobile.IsVisible = false;
            FrmMobile.BackgroundColor = Color.Transparent;
            FrmMobile.IsClippedToBounds = true;

            FrmSelectCode.WidthRequest = 120d;
            FrmSelectCode.CornerRadius = 10f;
            FrmSelectCode.HasShadow = false;
            FrmSelectCode.BackgroundColor = Color.White;
            FrmSelectCode.HorizontalOptions = LayoutOptions.Fill;
            FrmSelectCode.BorderColor = Color.White;
            FrmSelectCode.IsClippedToBounds = true;
            FrmSelectCode.Margin = new Thickness(0d, 5d, 0d, 0d);
            FrmSelectCode.Padding = new Thickness(0d);
            var selectCodeTap = new TapGestureRecognizer();
            selectCodeTap.Tapped += TapGestureRecognizer_Tapped;
            selectCodeTap.NumberOfTapsRequired = 1;
            FrmSelectCode.GestureRecognizers.Add(selectCodeTap);

            var codeGrid = new Grid
            {
                Margin = new Thickness(5d, 5d, 5d, 0d),
                VerticalOptions = LayoutOptions.Start,
                FlowDirection = FlowDirection.RightToLeft,
                Visual = VisualMarker.Material,
                HeightRequest = 42d,
                HorizontalOptions = LayoutOptions.Center
            };
            codeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10d, GridUnitType.Star) });
            codeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(85d, GridUnitType.Star) });
            codeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10d, GridUnitType.Star) });
            codeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(42d) });

            Grid.SetColumn(SelectCountryFlag, 0);
            SelectCountryFlag.Margin = new Thickness(0d, 3d);
            SelectCountryFlag.HeightRequest = 26d;
            SelectCountryFlag.Aspect = Aspect.AspectFit;
            SelectCountryFlag.WidthRequest = 26d;
            SelectCountryFlag.VerticalOptions = LayoutOptions.Start;
            SelectCountryFlag.HorizontalOptions = LayoutOptions.Center;
            codeGrid.Children.Add(SelectCountryFlag);

            Grid.SetColumn(SelectedCountryName, 1);
            SelectedCountryName.HorizontalOptions = LayoutOptions.Start;
            SelectedCountryName.VerticalOptions = LayoutOptions.Center;
            SelectedCountryName.FontSize = 18d;
            SelectedCountryName.TextColor = Color.Black;
            SelectedCountryName.FontFamily = normalFont;
            codeGrid.Children.Add(SelectedCountryName);

            Grid.SetColumn(SelectedCountryDialCode, 2);
            SelectedCountryDialCode.HorizontalOptions = LayoutOptions.Start;
            SelectedCountryDialCode.VerticalOptions = LayoutOptions.Center;
            SelectedCountryDialCode.FontSize = 18d;
            SelectedCountryDialCode.TextColor = Color.Black;
            SelectedCountryDialCode.FontFamily = normalFont;
            codeGrid.Children.Add(SelectedCountryDialCode);

            FrmSelectCode.Content = codeGrid;
            FrmMobile.Children.Add(FrmSelectCode);

            var mobileFrame = new Frame
            {
                WidthRequest = 180d,
                CornerRadius = 10f,
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                BorderColor = Color.White,
                IsClippedToBounds = true,
                Margin = new Thickness(0d, 0d, 0d, 5d),
                Padding = new Thickness(0d)
            };
            TxtMobile.HorizontalOptions = LayoutOptions.Center;
            TxtMobile.VerticalOptions = LayoutOptions.Center;
            TxtMobile.WidthRequest = 300d;
            TxtMobile.Keyboard = Keyboard.Telephone;
            TxtMobile.PlaceholderColor = placeholderGray;
            TxtMobile.Visual = VisualMarker.Default;
            TxtMobile.SetValue(CornerRadiusEffect.CornerRadiusProperty, cornerRadius);
            TxtMobile.BackgroundColor = Color.White;
            TxtMobile.TextColor = Color.Black;
            TxtMobile.SetValue(ImageEntry.ImageHeightProperty, 11);
            TxtMobile.SetValue(ImageEntry.ImageWidthProperty, 12);
            TxtMobile.SetValue(ImageEntry.ImageProperty, "mobile");
            TxtMobile.SetValue(ImageEntry.ImageAlignmentProperty, ImageAlignment.Right);
            TxtMobile.FlowDirection = FlowDirection.RightToLeft;
            TxtMobile.FontFamily = normalFont;
            TxtMobile.Placeholder = "رقم الجوال";
            TxtMobile.FontAttributes = FontAttributes.Bold;
            TxtMobile.FontSize = 21d;
            TxtMobile.Effects.Add(new RemoveBorderEffect());
            mobileFrame.Content = TxtMobile;
            FrmMobile.Children.Add(mobileFrame);
            SignupStack.Children.Add(FrmMobile);

            FrmEmail.WidthRequest = 300d;
            FrmEmail.HasShadow = false;
            FrmEmail.CornerRadius = 10f;
            FrmEmail.BackgroundColor = Color.Transparent;
            FrmEmail.HorizontalOptions = LayoutOptions.Fill;
            FrmEmail.BorderColor = Color.White;
            FrmEmail.IsClippedToBounds = true;
            FrmEmail.Margin = new Thickness(0d, 0d, 0d, 5d);
            FrmEmail.Padding = new Thickness(0d);
            TxtEmail.HorizontalOptions = LayoutOptions.Center;
            TxtEmail.VerticalOptions = LayoutOptions.Center;
            TxtEmail.WidthRequest = 300d;
            TxtEmail.Keyboard = Keyboard.Email;
            TxtEmail.PlaceholderColor = placeholderGray;
            TxtEmail.Visual = VisualMarker.Default;
            TxtEmail.SetValue(CornerRadiusEffect.CornerRadiusProperty, cornerRadius);
            TxtEmail.BackgroundColor = Color.White;
            TxtEmail.TextColor = Color.Black;
            TxtEmail.SetValue(ImageEntry.ImageHeightProperty, 11);
            TxtEmail.SetValue(ImageEntry.ImageWidthProperty, 10);
            TxtEmail.SetValue(ImageEntry.ImageProperty, "email");
            TxtEmail.SetValue(ImageEntry.ImageAlignmentProperty, ImageAlignment.Right);
            TxtEmail.FlowDirection = FlowDirection.RightToLeft;
            TxtEmail.FontFamily = normalFont;
            TxtEmail.Placeholder = "  البريد الإلكتروني";
            TxtEmail.FontAttributes = FontAttributes.Bold;
            TxtEmail.FontSize = 21d;
            TxtEmail.Effects.Add(new RemoveBorderEffect());
            FrmEmail.Content = TxtEmail;
            SignupStack.Children.Add(FrmEmail);

            var birthFrame = new Frame
            {
                WidthRequest = 300d,
                CornerRadius = 10f,
                HasShadow = false,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Fill,
                BorderColor = Color.White,
                IsClippedToBounds = true,
                Margin = new Thickness(0d, 0d, 0d, 5d),
                Padding = new Thickness(0d)
            };
            var birthGrid = new Grid();
            birthGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30d) });
            birthGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35d) });
            birthGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30d) });
            birthGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(300d) });

            TxtDateOfBirth.SetBinding(DatePicker.DateProperty, new Binding("DateTo", BindingMode.TwoWay));
            Grid.SetRow(TxtDateOfBirth, 1);
            Grid.SetColumn(TxtDateOfBirth, 1);
            TxtDateOfBirth.Margin = new Thickness(0d, -6d, 0d, 0d);
            TxtDateOfBirth.FontFamily = normalFont;
            TxtDateOfBirth.VerticalOptions = LayoutOptions.Fill;
            TxtDateOfBirth.HorizontalOptions = LayoutOptions.Fill;
            TxtDateOfBirth.FontSize = 18d;
            TxtDateOfBirth.BackgroundColor = Color.Transparent;
            TxtDateOfBirth.Format = "dd-MMM-yyyy";
            TxtDateOfBirth.TextTransform = TextTransform.Uppercase;
            birthGrid.Children.Add(TxtDateOfBirth);

            DateTo.Text = "   تاريخ الميلاد";
            Grid.SetRow(DateTo, 0);
            Grid.SetColumn(DateTo, 1);
            DateTo.TextColor = Color.Black;
            DateTo.Margin = new Thickness(0d, 3d, 0d, 0d);
            DateTo.FontSize = 21d;
            DateTo.FontFamily = normalFont;
            birthGrid.Children.Add(DateTo);

            var birthIcon = new Image
            {
                Source = "dob.png",
                Margin = new Thickness(5d),
                WidthRequest = 30d,
                HeightRequest = 30d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(birthIcon, 0);
            Grid.SetRow(birthIcon, 0);
            Grid.SetRowSpan(birthIcon, 2);
            birthGrid.Children.Add(birthIcon);

            birthFrame.Content = birthGrid;
            SignupStack.Children.Add(birthFrame);

            var passwordStack = new StackLayout
            {
                Margin = new Thickness(0d),
                WidthRequest = 300d,
                IsClippedToBounds = true
            };
            passwordStack.SetValue(CornerRadiusEffect.CornerRadiusProperty, cornerRadius);

            var passwordFrame = new Frame
            {
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                BorderColor = Color.White,
                CornerRadius = 10f,
                IsClippedToBounds = true,
                Margin = new Thickness(0d),
                Padding = new Thickness(0d)
            };
            TxtPassword.HorizontalOptions = LayoutOptions.Center;
            TxtPassword.VerticalOptions = LayoutOptions.Center;
            TxtPassword.WidthRequest = 300d;
            TxtPassword.IsPassword = true;
            TxtPassword.Keyboard = Keyboard.Email;
            TxtPassword.PlaceholderColor = placeholderGray;
            TxtPassword.Visual = VisualMarker.Default;
            TxtPassword.SetValue(CornerRadiusEffect.CornerRadiusProperty, cornerRadius);
            TxtPassword.BackgroundColor = Color.White;
            TxtPassword.TextColor = Color.Black;
            TxtPassword.SetValue(ImageEntry.ImageHeightProperty, 11);
            TxtPassword.SetValue(ImageEntry.ImageWidthProperty, 12);
            TxtPassword.SetValue(ImageEntry.ImageProperty, "password");
            TxtPassword.SetValue(ImageEntry.ImageAlignmentProperty, ImageAlignment.Right);
            TxtPassword.FlowDirection = FlowDirection.RightToLeft;
            TxtPassword.FontFamily = normalFont;
            TxtPassword.Placeholder = "كلمة مرور";
            TxtPassword.FontAttributes = FontAttributes.Bold;
            TxtPassword.FontSize = 21d;
            passwordFrame.Content = TxtPassword;
            passwordStack.Children.Add(passwordFrame);

            var confirmFrame = new Frame
            {
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                CornerRadius = 10f,
                HorizontalOptions = LayoutOptions.Fill,
                BorderColor = Color.White,
                IsClippedToBounds = true,
                Margin = new Thickness(0d),
                Padding = new Thickness(0d)
            };
            TxtConfirmPassword.HorizontalOptions = LayoutOptions.Center;
            TxtConfirmPassword.VerticalOptions = LayoutOptions.Center;
            TxtConfirmPassword.WidthRequest = 300d;
            TxtConfirmPassword.IsPassword = true;
            TxtConfirmPassword.Keyboard = Keyboard.Email;
            TxtConfirmPassword.PlaceholderColor = placeholderGray;
            TxtConfirmPassword.Visual = VisualMarker.Default;
            TxtConfirmPassword.SetValue(CornerRadiusEffect.CornerRadiusProperty, cornerRadius);
            TxtConfirmPassword.BackgroundColor = Color.White;
            TxtConfirmPassword.TextColor = Color.Black;
            TxtConfirmPassword.SetValue(ImageEntry.ImageHeightProperty, 11);
            TxtConfirmPassword.SetValue(ImageEntry.ImageWidthProperty, 12);
            TxtConfirmPassword.SetValue(ImageEntry.ImageProperty, "confirm");
            TxtConfirmPassword.SetValue(ImageEntry.ImageAlignmentProperty, ImageAlignment.Right);
            TxtConfirmPassword.FlowDirection = FlowDirection.RightToLeft;
            TxtConfirmPassword.FontFamily = normalFont;
            TxtConfirmPassword.Placeholder = "تأكيد كلمة المرور";
            TxtConfirmPassword.FontAttributes = FontAttributes.Bold;
            TxtConfirmPassword.FontSize = 21d;
            TxtConfirmPassword.Effects.Add(new RemoveBorderEffect());
            confirmFrame.Content = TxtConfirmPassword;
            passwordStack.Children.Add(confirmFrame);
            SignupStack.Children.Add(passwordStack);

            BtnSubmit.TextColor = Color.White;
            BtnSubmit.BorderColor = Color.White;
            BtnSubmit.TabIndex = 5;
            BtnSubmit.Margin = new Thickness(0d, 20d, 0d, 2d);
            BtnSubmit.CornerRadius = 10;
            BtnSubmit.FontFamily = boldFont;
            BtnSubmit.BackgroundColor = Color.FromRgb(140, 23, 53);
            BtnSubmit.Visual = VisualMarker.Material;
            BtnSubmit.FontSize = 17d;
            BtnSubmit.Clicked += BtnSubmit_Clicked;
            BtnSubmit.Text = "سجل";
            SignupStack.Children.Add(BtnSubmit);

            scroll.Content = SignupStack;
            root.Children.Add(scroll);
            Content = root;
        }
    }
}
