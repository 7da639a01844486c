// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: loads the Forms app onto the screenless platform and handles the back key as Android does.
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Rg.Plugins.Popup.Services;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        Application application;

        protected void LoadApplication(Application application)
        {
            if (!Forms.IsInitialized)
                throw new InvalidOperationException("Call Forms.Init() before LoadApplication.");
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Screenless.Current.Load(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            application?.SendStart();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// The back key: an open dialog is dismissed; else the top popup closes; else the top modal page, then the
        /// navigation, get the key (OnBackButtonPressed first, then a pop); with nothing to go back to the activity closes.
        /// </summary>
        public override void OnBackPressed()
        {
            var platform = Screenless.Current;
            var alert = platform.Alerts.LastOrDefault();
            if (alert != null)
            {
                alert.Dismiss();
                return;
            }
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                PopupNavigation.Instance.PopAsync();
                return;
            }
            var root = application?.MainPage;
            if (root != null)
            {
                var modals = root.Navigation.ModalStack;
                if (modals.Count > 0)
                {
                    if (!modals[modals.Count - 1].SendBackButtonPressed())
                        root.Navigation.PopModalAsync();
                    return;
                }
                if (root.SendBackButtonPressed())
                    return;
            }
            base.OnBackPressed();
        }
    }
}
