// Launcher: a phone running PELRINIA. Starts it the way Android does (new MainActivity, OnCreate, OnStart) and drives it like a user, one command at a time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using Android.App;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Launcher
{
    /// <summary>
    /// Drives the app the way a user would on a phone with no display. Start builds MainActivity
    /// and runs its lifecycle. Each Do command then runs on the platform's main-thread loop, and
    /// the loop is pumped until the app settles, or for as long as a wait asks. The screen is then
    /// read back through ScreenText, with any trace lines and loop errors gathered since the last
    /// screen added below it. The network switch acts on the whole process, so Dispose turns it
    /// back on.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300);
        static readonly TimeSpan LongQuiet = TimeSpan.FromSeconds(2);
        static readonly TimeSpan Cap = TimeSpan.FromSeconds(15);
        static readonly BindablePropertyKey IsFocusedPropertyKey = (BindablePropertyKey)typeof(VisualElement)
            .GetField("IsFocusedPropertyKey", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        readonly TraceLines traces = new TraceLines();
        PELRINIA.Droid.MainActivity activity;
        Screenless platform;
        VisualElement focused;
        bool quit;

        Phone()
        {
        }

        /// <summary>True once the app has gone: `quit`, or back with nothing to go back to.</summary>
        public bool IsClosed => quit || activity.IsFinishing;

        /// <summary>The phone's network switch: what Connectivity reports, and whether requests get anywhere.</summary>
        static void SwitchNetwork(NetworkAccess access)
        {
            PhoneNetwork.Online = access == NetworkAccess.Internet;
            HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = PhoneNetwork.Instance;
            Connectivity.SetNetworkAccess(access);
        }

        /// <summary>
        /// The way out of the phone: online, the machine's proxy settings; offline, a closed port on
        /// this machine, so requests fail as they do with no network.
        /// </summary>
        sealed class PhoneNetwork : IWebProxy
        {
            public static readonly PhoneNetwork Instance = new PhoneNetwork();
            public static bool Online = true;
            static readonly IWebProxy machine = HttpClient.DefaultProxy;
            static readonly Uri nowhere = new Uri("http://127.0.0.1:9");

            public ICredentials Credentials { get; set; }
            public Uri GetProxy(Uri destination) => Online ? machine.GetProxy(destination) : nowhere;
            public bool IsBypassed(Uri host) => Online && machine.IsBypassed(host);
        }

        /// <summary>Starts the app as Android does, lets it settle and returns the running phone.</summary>
        public static Phone Start(bool offline = false)
        {
            var phone = new Phone();
            Trace.Listeners.Add(phone.traces);
            // A fresh phone: no popups left from an earlier run, and the network as asked.
            PopupNavigation.Instance.PopAllAsync(false);
            SwitchNetwork(offline ? NetworkAccess.None : NetworkAccess.Internet);
            var previous = SynchronizationContext.Current;
            try
            {
                phone.activity = new PELRINIA.Droid.MainActivity();
                var instrumentation = new Instrumentation();
                instrumentation.CallActivityOnCreate(phone.activity, null);
                phone.platform = Screenless.Current;
                // Start calls only OnCreate and OnStart and makes no OnResume call. On Android,
                // OnResume follows OnStart before the user can interact, so code the activity
                // keeps in OnResume does not run in this stub.
                instrumentation.CallActivityOnStart(phone.activity);
                phone.Settle();
            }
            catch
            {
                Trace.Listeners.Remove(phone.traces);
                throw;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            return phone;
        }

        /// <summary>Runs one command (screen, tap, type, pick, back, ok, cancel, an alert button's text, wait, offline, online, quit), lets the app settle and returns the screen.</summary>
        public string Do(string command)
        {
            command = (command ?? "").Trim();
            if (IsClosed)
                return "(the app is closed)";
            string note = null;
            var wait = TimeSpan.Zero;
            platform.Loop.RunNow(() => note = Run(command, out wait));
            if (wait > TimeSpan.Zero)
                Pump(() => platform.Loop.RunFor(wait));
            if (!quit)
                Settle();
            return Screen(note);
        }

        /// <summary>What the phone shows now, with what it did since the last screen.</summary>
        public string Screen() => Screen(null);

        public void Dispose()
        {
            Trace.Listeners.Remove(traces);
            // The switch works on the process's requests: what runs after this phone finds the network on.
            PhoneNetwork.Online = true;
            PopupNavigation.Instance.PopAllAsync(false);
            if (activity != null && !activity.IsFinishing)
                activity.Finish();
        }

        string Screen(string note)
        {
            // Showing the screen runs app code (bindings, rows appearing): it is main-thread work too.
            var text = new System.Text.StringBuilder();
            platform.Loop.RunNow(() => text = new ScreenText(platform, activity).Print(note));
            foreach (var error in platform.Loop.TakeErrors())
                text.AppendLine("[error] " + Describe(error));
            foreach (var line in traces.Take())
                text.AppendLine(line);
            return text.ToString().TrimEnd('\n', '\r');
        }

        static string Describe(Exception error)
        {
            while (error is TargetInvocationException && error.InnerException != null)
                error = error.InnerException;
            var where = error.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            return error.GetType().Name + ": " + error.Message + (where == null ? "" : " (" + where + ")");
        }

        void Settle() => Pump(() => platform.Loop.RunUntilSettled(Quiet, LongQuiet, Cap, () => platform.Alerts.Count > 0));

        void Pump(Action run)
        {
            var previous = SynchronizationContext.Current;
            try
            {
                run();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        string Run(string command, out TimeSpan wait)
        {
            wait = TimeSpan.Zero;
            var space = command.IndexOf(' ');
            var verb = (space < 0 ? command : command.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            var alert = platform.Alerts.LastOrDefault();

            // An alert is in front of everything: its buttons answer, and other taps do not reach the page.
            if (alert != null)
            {
                var button = alert.Buttons.FirstOrDefault(b => string.Equals(b, command, StringComparison.OrdinalIgnoreCase));
                if (button == null && verb == "ok" && rest.Length == 0)
                    button = alert.Buttons.FirstOrDefault(b => b != alert.Cancel) ?? alert.Cancel;
                if (button == null && verb == "cancel" && rest.Length == 0)
                {
                    alert.Dismiss();
                    return null;
                }
                if (button != null)
                {
                    alert.Press(button);
                    return null;
                }
                if (verb == "tap" || verb == "type" || verb == "pick")
                    return "an alert is open: answer it first (" + string.Join(", ", alert.Buttons) + ")";
            }

            switch (verb)
            {
                case "screen":
                    return null;
                case "tap":
                    return Tap(rest);
                case "type":
                    {
                        var gap = rest.IndexOf(' ');
                        return Type(gap < 0 ? rest : rest.Substring(0, gap), gap < 0 ? "" : rest.Substring(gap + 1));
                    }
                case "pick":
                    {
                        var gap = rest.LastIndexOf(' ');
                        if (gap < 0 || !int.TryParse(rest.Substring(gap + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var row))
                            return "usage: pick NAME N";
                        return Pick(rest.Substring(0, gap).Trim(), row);
                    }
                case "back":
                    activity.OnBackPressed();
                    return null;
                case "ok":
                case "cancel":
                    return "no alert is open";
                case "wait":
                    if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || seconds < 0)
                        return "usage: wait SECONDS";
                    wait = TimeSpan.FromSeconds(seconds);
                    return null;
                case "offline":
                    SwitchNetwork(NetworkAccess.None);
                    return null;
                case "online":
                    SwitchNetwork(NetworkAccess.Internet);
                    return null;
                case "quit":
                    quit = true;
                    activity.Finish();
                    return null;
                default:
                    return "unknown command: " + command;
            }
        }

        string Tap(string target)
        {
            var screen = new ScreenText(platform, activity);
            if (screen.Front == null)
                return "nothing is on screen";
            var element = screen.Elements.FirstOrDefault(e => screen.NameOf(e) == target)
                ?? screen.Elements.FirstOrDefault(e => ScreenText.TextOf(e) == target);
            if (element == null)
            {
                // A tab's title selects that tab.
                foreach (var tabs in platform.ShownPages.OfType<MultiPage<Page>>())
                {
                    var tab = tabs.Children.FirstOrDefault(p => p.Title == target);
                    if (tab != null)
                    {
                        tabs.CurrentPage = tab;
                        return null;
                    }
                }
                var item = platform.ShownPages.LastOrDefault()?.ToolbarItems.FirstOrDefault(t => t.Text == target);
                if (item != null)
                {
                    ((IMenuItemController)item).Activate();
                    return null;
                }
                return "nothing on screen is called " + target;
            }
            if (element is VisualElement visual && !visual.IsEnabled)
                return target + " is disabled";
            switch (element)
            {
                case Button button:
                    // A tap here goes straight to SendClicked. On Android, the button's renderer
                    // also sends SendPressed and SendReleased around the click, so Pressed and
                    // Released handlers do not run in this stub.
                    button.SendClicked();
                    return null;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    return null;
            }
            // A tap lands on the nearest view that listens for taps: the view itself or one around it.
            for (var e = element; e != null && !(e is Page); e = e.Parent)
            {
                if (e is View view)
                {
                    var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired <= 1).ToList();
                    if (taps.Count > 0)
                    {
                        if (!view.IsEnabled)
                            return target + " is disabled";
                        foreach (var tap in taps)
                            tap.SendTapped(view);
                        return null;
                    }
                }
            }
            return target + " does not respond to taps";
        }

        string Type(string name, string text)
        {
            var screen = new ScreenText(platform, activity);
            var input = screen.Elements.OfType<InputView>()
                .FirstOrDefault(e => screen.NameOf(e) == name || e.Placeholder == name);
            if (input == null)
                return "no text field called " + name;
            if (!input.IsEnabled || input.IsReadOnly)
                return name + " does not take text";
            // The finger puts the focus in the field first, as Android does, then the keyboard types.
            if (focused != null && focused != input && focused.IsFocused)
                ((IElementController)focused).SetValueFromRenderer(IsFocusedPropertyKey, false);
            focused = input;
            if (!input.IsFocused)
                ((IElementController)input).SetValueFromRenderer(IsFocusedPropertyKey, true);
            // The whole text replaces the field's content in one assignment, so TextChanged fires
            // at most once, with the final value. An Android keyboard instead changes the text one
            // character at a time and adds to what is already there.
            input.Text = text;
            return null;
        }

        string Pick(string name, int row)
        {
            var screen = new ScreenText(platform, activity);
            var list = screen.Elements.FirstOrDefault(e => screen.NameOf(e) == name && (e is ListView || e is CollectionView));
            if (list == null)
                return "no list called " + name;
            if (!((VisualElement)list).IsEnabled)
                return name + " is disabled";
            if (list is ListView listView)
            {
                var rows = ScreenText.Rows(listView);
                if (row < 0 || row >= rows.Count)
                    return name + " has no row " + row;
                var (group, index, cell) = rows[row];
                if (listView.IsGroupingEnabled)
                    listView.NotifyRowTapped(group, index, cell);
                else
                    listView.NotifyRowTapped(index, cell);
                return null;
            }
            var collection = (CollectionView)list;
            var items = collection.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (row < 0 || row >= items.Count)
                return name + " has no row " + row;
            switch (collection.SelectionMode)
            {
                case SelectionMode.Single:
                    collection.SelectedItem = items[row];
                    return null;
                case SelectionMode.Multiple:
                    var selected = collection.SelectedItems.ToList();
                    if (!selected.Remove(items[row]))
                        selected.Add(items[row]);
                    collection.UpdateSelectedItems(selected);
                    return null;
                default:
                    return name + "'s rows cannot be selected";
            }
        }
    }
}
