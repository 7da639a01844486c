// Stand-in for Xamarin.Forms.Platform.Android's platform (renderers, dialogs, page lifecycle): what Forms needs to run the app with no screen, and what the launcher reads back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class Screenless
    {
        readonly List<ShownAlert> alerts = new List<ShownAlert>();
        readonly HashSet<Page> hooked = new HashSet<Page>();
        List<Page> shown = new List<Page>();
        bool refreshing;

        Screenless(Activity activity)
        {
            Activity = activity;
            Loop = new AppLoop();
            Loop.AfterEachItem = Refresh;
        }

        /// <summary>The platform made by the last Forms.Init.</summary>
        public static Screenless Current { get; private set; }

        public Activity Activity { get; }

        public AppLoop Loop { get; }

        public Application Application { get; private set; }

        /// <summary>Alerts and action sheets on screen, oldest first; as on Android, the newest one is in front.</summary>
        public IReadOnlyList<ShownAlert> Alerts
        {
            get
            {
                lock (alerts)
                {
                    alerts.RemoveAll(a => a.IsAnswered);
                    return alerts.ToArray();
                }
            }
        }

        /// <summary>The pages on screen, from the root (or top modal page) down to the page in front.</summary>
        public IReadOnlyList<Page> ShownPages => shown;

        internal static Screenless Start(Activity activity)
        {
            var previous = Current;
            if (previous != null)
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(previous, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(previous, Page.ActionSheetSignalName);
            }
            var platform = new Screenless(activity);
            Current = platform;
            SynchronizationContext.SetSynchronizationContext(platform.Loop);
            Device.PlatformServices = new PlatformServices(platform);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            MessagingCenter.Subscribe<Page, AlertArguments>(platform, Page.AlertSignalName, (page, args) => platform.Show(new ShownAlert(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(platform, Page.ActionSheetSignalName, (page, args) => platform.Show(new ShownAlert(args)));
            return platform;
        }

        void Show(ShownAlert alert)
        {
            lock (alerts)
                alerts.Add(alert);
        }

        internal void Load(Application application)
        {
            Application = application;
            Application.SetCurrentApplication(application);
            application.ModalPushed += (s, e) => Refresh();
            application.ModalPopped += (s, e) => Refresh();
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Refresh();
            };
            Refresh();
        }

        /// <summary>
        /// Brings the pages up to date with what is on screen: every page that can be shown is platform-enabled,
        /// pages no longer shown get Disappearing (front first), pages newly shown get Appearing (back first).
        /// </summary>
        internal void Refresh()
        {
            if (refreshing || Application?.MainPage == null)
                return;
            refreshing = true;
            try
            {
                var root = Application.MainPage;
                var modals = root.Navigation.ModalStack;
                var top = modals.Count > 0 ? modals[modals.Count - 1] : root;
                Enable(root);
                foreach (var modal in modals)
                    Enable(modal);

                var now = new List<Page>();
                for (var page = top; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                {
                    now.Add(page);
                    Hook(page);
                }
                var old = shown;
                shown = now;
                for (var i = old.Count - 1; i >= 0; i--)
                    if (!now.Contains(old[i]))
                        old[i].SendDisappearing();
                foreach (var page in now)
                    page.SendAppearing();
            }
            finally
            {
                refreshing = false;
            }
        }

        static void Enable(Page page)
        {
            page.IsPlatformEnabled = true;
            foreach (var child in page.LogicalChildren.OfType<Page>())
                Enable(child);
        }

        void Hook(Page page)
        {
            if (!hooked.Add(page))
                return;
            if (page is NavigationPage navigation)
            {
                navigation.Pushed += (s, e) => Refresh();
                navigation.Popped += (s, e) => Refresh();
                navigation.PoppedToRoot += (s, e) => Refresh();
                // As Android's renderer does: a popped page leaves the stack once the pop has been drawn, on a later
                // turn of the loop, so a push made meanwhile (RemovePage(this) then Navigation.PushAsync) waits for it.
                ((INavigationPageController)navigation).PopRequested += (s, e) =>
                {
                    var drawn = new System.Threading.Tasks.TaskCompletionSource<bool>();
                    Loop.BeginInvoke(() => drawn.SetResult(true));
                    e.Task = drawn.Task;
                };
                navigation.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == NavigationPage.CurrentPageProperty.PropertyName)
                        Refresh();
                };
            }
            else if (page is MultiPage<Page> tabs)
            {
                tabs.CurrentPageChanged += (s, e) => Refresh();
            }
        }
    }

    /// <summary>A DisplayAlert or DisplayActionSheet on screen, waiting for one of its buttons.</summary>
    public sealed class ShownAlert
    {
        readonly AlertArguments alert;
        readonly ActionSheetArguments sheet;

        internal ShownAlert(AlertArguments alert)
        {
            this.alert = alert;
            Title = alert.Title;
            Message = alert.Message;
            Cancel = alert.Cancel;
            Buttons = new[] { alert.Accept, alert.Cancel }.Where(b => b != null).ToArray();
        }

        internal ShownAlert(ActionSheetArguments sheet)
        {
            this.sheet = sheet;
            Title = sheet.Title;
            Cancel = sheet.Cancel;
            Buttons = new[] { sheet.Destruction }.Concat(sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Cancel })
                .Where(b => b != null).ToArray();
        }

        public string Title { get; }
        public string Message { get; }
        public string Cancel { get; }
        public IReadOnlyList<string> Buttons { get; }
        public bool IsAnswered { get; private set; }

        /// <summary>Presses the button with this text; false if the alert has no such button.</summary>
        public bool Press(string button)
        {
            if (IsAnswered || !Buttons.Contains(button))
                return false;
            IsAnswered = true;
            if (alert != null)
                alert.SetResult(button == alert.Accept);
            else
                sheet.SetResult(button);
            return true;
        }

        /// <summary>Android's back key on a dialog: it goes away as if cancelled.</summary>
        public void Dismiss()
        {
            if (IsAnswered)
                return;
            IsAnswered = true;
            if (alert != null)
                alert.SetResult(false);
            else
                sheet.SetResult(Cancel);
        }
    }
}
