/*
 * Android activity that boots the Xamarin.Forms app and lets its screens change orientation and
 * fullscreen state. OnCreate first sets the static Current, then initializes each plugin and Forms
 * before LoadApplication builds App. It then keeps the screen on and hides the system bars. Last,
 * it subscribes to MessagingCenter messages from LiveStreamFullScreen, SolmetorFullScreenVideo,
 * LiveFullScreen, LiveStreaming, Home and CustomVideoPlayer, and each handler switches the
 * requested orientation or the window's fullscreen flags. Runtime permission results are passed to
 * Xamarin.Essentials before the base handler sees them.
 */
using Android.App;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using FFImageLoading.Forms.Platform;
using MediaManager;
using Rg.Plugins.Popup;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;



namespace PELRINIA.Droid
{
    /// <summary>
    /// Declaring Locale, Orientation and ScreenSize changes tells Android not to recreate the
    /// activity on them, so the subscriptions made in OnCreate are not rerun when a handler rotates
    /// the screen; the activity starts locked to portrait.
    /// </summary>
    [Activity(Label = "GARVORA تابع", Icon = "@mipmap/icon", RoundIcon = "@mipmap/icon", Theme = "@style/AppTheme", MainLauncher = false, ConfigurationChanges = Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// The running activity, set in OnCreate; only this class can assign it.
        /// </summary>
        public static MainActivity Current { get; private set; }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Each run of OnCreate replaces Current, so it points at the newest instance.
            Current = this;

            // Popup, Essentials, Forms, Material, media manager and image renderer are all
            // initialized before LoadApplication, so App can use them while it is constructed.
            Popup.Init(this);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);

            FormsMaterial.Init(this, savedInstanceState);

            CrossMediaManager.Current.Init(this);

            // The calendar objects are only constructed here, so that their types stay referenced
            // in the build.
            PreventLinkerFromStrippingCommonLocalizationReferences();
            // FFImageLoading's cached image renderer is set up here, with the argument turning on
            // its fast renderers.
            CachedImageRenderer.Init(true);
            new Xamarin.CommunityToolkit.Initializer.XCTInitCaller().CallInit();
            // Runs after every Init call above and before the window and subscription setup below.
            LoadApplication(new App());
#pragma warning disable 0618
            SetTurnScreenOn(true);
       
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);
           // The current flags are read first and new bits are ORed in, so flags already set on
           // the decor view are kept.
           SystemUiFlags uiOptions = (SystemUiFlags)Window.DecorView.SystemUiVisibility;

            uiOptions |= SystemUiFlags.LowProfile;
            uiOptions |= SystemUiFlags.HideNavigation;
            uiOptions |= SystemUiFlags.Fullscreen;
            // With ImmersiveSticky, a swipe shows the hidden bars only for a moment before they
            // hide again.
            uiOptions |= SystemUiFlags.ImmersiveSticky;

            // Xamarin.Android types this property as StatusBarVisibility, hence the cast back from
            // SystemUiFlags.
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
#pragma warning restore 0618
            #region Messaging Center
            // Subscriptions are keyed by sender type and message name, so each sender type below
            // needs its own set of handlers for the same names. Despite its name,
            // "allowLandScapePortrait" locks the screen to landscape, and "preventLandScape" locks
            // it back to portrait.
            MessagingCenter.Subscribe<LiveStreamFullScreen>(this, "allowLandScapePortrait", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Landscape;
               
            });
            MessagingCenter.Subscribe<LiveStreamFullScreen>(this, "preventLandScape", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Portrait;
               
            });
            MessagingCenter.Subscribe<LiveStreamFullScreen>(this, "FullScreen", (sender) =>
            {
                // FullScreen sets Fullscreen and clears ForceNotFullscreen, and NoFullScreen does
                // the reverse, so only one flag of the pair is set at a time.
                Window.AddFlags(WindowManagerFlags.Fullscreen);
                Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);

            });
            MessagingCenter.Subscribe<LiveStreamFullScreen>(this, "NoFullScreen", (sender) =>
            {
                Window.AddFlags(WindowManagerFlags.ForceNotFullscreen);
                Window.ClearFlags(WindowManagerFlags.Fullscreen);
            });
            #endregion

            #region Messaging Center
            // Same four messages and handlers as above, for SolmetorFullScreenVideo senders.
            MessagingCenter.Subscribe<SolmetorFullScreenVideo>(this, "allowLandScapePortrait", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Landscape;
               
            });
            MessagingCenter.Subscribe<SolmetorFullScreenVideo>(this, "preventLandScape", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Portrait;
               
            });
            MessagingCenter.Subscribe<SolmetorFullScreenVideo>(this, "FullScreen", (sender) =>
            {
                Window.AddFlags(WindowManagerFlags.Fullscreen);
                Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);

            });
            MessagingCenter.Subscribe<SolmetorFullScreenVideo>(this, "NoFullScreen", (sender) =>
            {
                Window.AddFlags(WindowManagerFlags.ForceNotFullscreen);
                Window.ClearFlags(WindowManagerFlags.Fullscreen);
            });
            #endregion

            #region Messaging Center
            // Same handlers for LiveFullScreen, with NoFullScreen registered first; the order of
            // registration does not change what each one does.
            MessagingCenter.Subscribe<LiveFullScreen>(this, "NoFullScreen", (sender) =>
            {
                Window.AddFlags(WindowManagerFlags.ForceNotFullscreen);
                Window.ClearFlags(WindowManagerFlags.Fullscreen);
            });
            MessagingCenter.Subscribe<LiveFullScreen>(this, "allowLandScapePortrait", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Landscape;
               
            });
            MessagingCenter.Subscribe<LiveFullScreen>(this, "preventLandScape", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Portrait;
                
            });
            MessagingCenter.Subscribe<LiveFullScreen>(this, "FullScreen", (sender) =>
            {
                Window.AddFlags(WindowManagerFlags.Fullscreen);
                Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);

            });
            #endregion
            #region Messaging Center
            // LiveStreaming subscribes to three messages only, so a NoFullScreen message it sends
            // finds no handler here.
            MessagingCenter.Subscribe<LiveStreaming>(this, "allowLandScapePortrait", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Landscape;
               
            });
            MessagingCenter.Subscribe<LiveStreaming>(this, "preventLandScape", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Portrait;
               
            });
            MessagingCenter.Subscribe<LiveStreaming>(this, "FullScreen", (sender) =>
            {
                Window.AddFlags(WindowManagerFlags.Fullscreen);
                Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);

            });
            #endregion

            #region Messaging Center
            // Same four handlers, for messages sent by Home.
            MessagingCenter.Subscribe<Home>(this, "allowLandScapePortrait", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Landscape;
               
            });
            MessagingCenter.Subscribe<Home>(this, "preventLandScape", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Portrait;
                
            });
            MessagingCenter.Subscribe<Home>(this, "FullScreen", (sender) =>
            {
                Window.AddFlags(WindowManagerFlags.Fullscreen);
                Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);

            });
            MessagingCenter.Subscribe<Home>(this, "NoFullScreen", (sender) =>
            {
                Window.AddFlags(WindowManagerFlags.ForceNotFullscreen);
                Window.ClearFlags(WindowManagerFlags.Fullscreen);
            });


            #endregion

            #region Messaging Center
            // Same four handlers, for messages sent by CustomVideoPlayer.
            MessagingCenter.Subscribe<CustomVideoPlayer>(this, "allowLandScapePortrait", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Landscape;
                
            });
            MessagingCenter.Subscribe<CustomVideoPlayer>(this, "preventLandScape", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Portrait;
                
            });
            MessagingCenter.Subscribe<CustomVideoPlayer>(this, "FullScreen", (sender) =>
            {
                Window.AddFlags(WindowManagerFlags.Fullscreen);
                Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);

            });
            MessagingCenter.Subscribe<CustomVideoPlayer>(this, "NoFullScreen", (sender) =>
            {
                Window.AddFlags(WindowManagerFlags.ForceNotFullscreen);
                Window.ClearFlags(WindowManagerFlags.Fullscreen);
            }); 
            #endregion
        }

       
        
        #region Essentials
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Essentials gets the result first so that its pending permission requests can finish,
            // then the base activity handles it as usual.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        #endregion
        /// <summary>
        /// Each calendar constructor call references that type in code, so the linker keeps it; the
        /// new objects are discarded at once.
        /// </summary>
        void PreventLinkerFromStrippingCommonLocalizationReferences()
        {
            new ChineseLunisolarCalendar();
            new GregorianCalendar();
            new HebrewCalendar();
            new HijriCalendar();
            new JapaneseCalendar();
            new JapaneseLunisolarCalendar();
            new JulianCalendar();
            new KoreanCalendar();
            new KoreanLunisolarCalendar();
            new PersianCalendar();
            new TaiwanCalendar();
            new TaiwanLunisolarCalendar();
            new ThaiBuddhistCalendar();
            new UmAlQuraCalendar();
        }
    }
}
