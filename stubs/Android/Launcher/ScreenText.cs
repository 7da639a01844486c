// Launcher: the phone's screen as text: the navigation stack, the popup or page in front with its visible views (x:Name and text), open alerts.
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Android.App;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Launcher
{
    /// <summary>
    /// Reads the phone's screen at one moment. The constructor picks the top popup or the front
    /// page, walks its visible logical tree into Elements, and maps the XAML-generated x:Name
    /// fields to the elements they hold, so views can be named. Phone uses Elements and NameOf to
    /// find what a command targets. Print writes the navigation stack, the tabs, the popup, each
    /// described view with its list rows, and the open alerts as lines of text.
    /// </summary>
    sealed class ScreenText
    {
        static readonly ConditionalWeakTable<Cell, object> appearedCells = new ConditionalWeakTable<Cell, object>();
        readonly Screenless platform;
        readonly Activity activity;
        readonly Dictionary<Element, string> names = new Dictionary<Element, string>();

        public ScreenText(Screenless platform, Activity activity)
        {
            this.platform = platform;
            this.activity = activity;
            Front = PopupNavigation.Instance.PopupStack.LastOrDefault() ?? (Element)platform.ShownPages.LastOrDefault();
            Elements = Front == null ? new List<Element>() : Visible(Front).ToList();
            foreach (var element in Elements)
                AddNames(element);
        }

        /// <summary>What the user's finger reaches: the top popup, else the page in front.</summary>
        public Element Front { get; }

        /// <summary>The front's visible elements, in order, itself first.</summary>
        public IReadOnlyList<Element> Elements { get; }

        public string NameOf(Element element) =>
            names.TryGetValue(element, out var name) ? name : element.StyleId;

        public StringBuilder Print(string note)
        {
            var text = new StringBuilder();
            if (note != null)
                text.AppendLine("! " + note);
            if (activity.IsFinishing)
            {
                text.AppendLine("(the app is closed)");
                return text;
            }
            text.AppendLine("stack: " + string.Join(" > ", Stack()));
            foreach (var tabs in platform.ShownPages.OfType<MultiPage<Page>>())
                text.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(p => (p == tabs.CurrentPage ? "*" : "") + TitleOf(p))));
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
                text.AppendLine("popup: " + TitleOf(popup));
            foreach (var element in Elements.Skip(1))
                Describe(element, text);
            foreach (var alert in platform.Alerts)
                text.AppendLine("alert: \"" + alert.Title + "\"" + (alert.Message == null ? "" : " \"" + alert.Message + "\"")
                    + " " + string.Join(" ", alert.Buttons.Select(b => "[" + b + "]")));
            return text;
        }

        IEnumerable<string> Stack()
        {
            var root = platform.Application?.MainPage;
            if (root == null)
                yield break;
            foreach (var page in new[] { root }.Concat(root.Navigation.ModalStack))
            {
                if (page is NavigationPage navigation)
                    foreach (var inner in navigation.Navigation.NavigationStack)
                        yield return TitleOf(inner);
                else
                    yield return TitleOf(page);
            }
        }

        static string TitleOf(Page page) => string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title;

        /// <summary>The element and its visible descendants, depth first; lists' rows are read apart.</summary>
        public static IEnumerable<Element> Visible(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            if (element is ListView || element is ItemsView)
                yield break;
            foreach (var child in element.LogicalChildren.ToList())
                foreach (var descendant in Visible(child))
                    yield return descendant;
        }

        /// <summary>x:Name fields that XAML generated on the element's class.</summary>
        void AddNames(Element owner)
        {
            for (var type = owner.GetType(); type != null && type.Assembly != typeof(Element).Assembly; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    var generated = field.GetCustomAttribute<GeneratedCodeAttribute>();
                    if (generated == null || !generated.Tool.Contains("Xaml") || !typeof(Element).IsAssignableFrom(field.FieldType))
                        continue;
                    if (field.GetValue(owner) is Element named && !names.ContainsKey(named))
                        names[named] = field.Name;
                }
        }

        /// <summary>The text a user reads on the element (and can tap it by).</summary>
        public static string TextOf(Element element)
        {
            switch (element)
            {
                case Label label:
                    return label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                case Button button:
                    return button.Text;
                case InputView input:
                    return input.Text;
                default:
                    return null;
            }
        }

        static string ImageOf(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case FontImageSource font:
                    return font.Glyph;
                case null:
                    return null;
                default:
                    return "(" + source.GetType().Name + ")";
            }
        }

        static string Quote(string text) => text == null ? null : "\"" + text.Replace("\r", "").Replace("\n", "\\n") + "\"";

        static bool HasTaps(Element element) =>
            element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        void Describe(Element element, StringBuilder text)
        {
            var parts = new List<string> { element.GetType().Name };
            var name = NameOf(element);
            if (name != null)
                parts.Add(name);
            var rows = new List<string>();
            var colours = new List<Color>();
            switch (element)
            {
                case Label _:
                case Button _:
                    parts.Add(Quote(TextOf(element) ?? ""));
                    if (element is Button b && ImageOf(b.ImageSource) is string buttonImage)
                        parts.Add("[" + buttonImage + "]");
                    break;
                case ImageButton imageButton:
                    parts.Add("[" + ImageOf(imageButton.Source) + "]");
                    break;
                case Image image:
                    parts.Add("[" + ImageOf(image.Source) + "]");
                    if (image.IsAnimationPlaying)
                        parts.Add("(animating)");
                    break;
                case InputView input:
                    parts.Add(Quote(input.Text ?? ""));
                    if (string.IsNullOrEmpty(input.Text) && !string.IsNullOrEmpty(input.Placeholder))
                        parts.Add("placeholder=" + Quote(input.Placeholder));
                    break;
                case WebView web:
                    parts.Add(web.Source is UrlWebViewSource url ? "url=" + url.Url : web.Source is HtmlWebViewSource ? "(html)" : "(empty)");
                    break;
                case Picker picker:
                    parts.Add(Quote(picker.SelectedItem?.ToString() ?? picker.Title ?? ""));
                    break;
                case DatePicker date:
                    parts.Add(date.Date.ToString(string.IsNullOrEmpty(date.Format) ? "d" : date.Format));
                    break;
                case Switch toggle:
                    parts.Add(toggle.IsToggled ? "on" : "off");
                    break;
                case ActivityIndicator spinner:
                    if (!spinner.IsRunning)
                        return;
                    parts.Add("(running)");
                    break;
                case ListView list:
                    var cells = Rows(list).Select(r => r.Cell).ToList();
                    rows = cells.Select(RowText).ToList();
                    colours = cells.Select(c => (c as ViewCell)?.View?.BackgroundColor ?? Color.Default).ToList();
                    parts.Add("(" + rows.Count + " rows)");
                    break;
                case CollectionView collection:
                    rows = RowTexts(collection);
                    parts.Add("(" + rows.Count + " rows)");
                    break;
                default:
                    // Containers and unnamed views show only when they answer taps.
                    if (name == null && !HasTaps(element))
                        return;
                    if (element is Layout && !HasTaps(element))
                        return;
                    break;
            }
            if (element is VisualElement visual && !visual.IsEnabled)
                parts.Add("(disabled)");
            if (HasTaps(element))
                parts.Add("(tap)");
            text.AppendLine("  " + string.Join(" ", parts));
            for (var i = 0; i < rows.Count; i++)
                text.AppendLine("    " + i + ": " + rows[i]);
            // The rows' own background colours, where the app gives them one.
            if (colours.Any(c => !c.IsDefault))
                text.AppendLine("    colours: " + string.Join(" ", colours.Select(c => c.IsDefault ? "-" : c.ToHex())));
        }

        /// <summary>A ListView's rows as (group, index in group, cell); each row's cell appears, as it would scrolling into view.</summary>
        public static List<(int Group, int Index, Cell Cell)> Rows(ListView list)
        {
            var result = new List<(int, int, Cell)>();
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    for (var i = 0; i < group.Count; i++)
                        result.Add((g, i, group[i]));
                }
            }
            else
            {
                for (var i = 0; i < items.Count; i++)
                    result.Add((0, i, items[i]));
            }
            // Every row's cell gets Appearing the first time its list's rows are read, and
            // appearedCells keeps it to once per cell. A real Android ListView sends Appearing
            // only as a row scrolls into view and Disappearing as it leaves; no Disappearing is
            // sent here.
            foreach (var (_, _, cell) in result)
                if (!appearedCells.TryGetValue(cell, out _))
                {
                    appearedCells.Add(cell, null);
                    cell.SendAppearing();
                }
            return result;
        }

        static string RowText(Cell cell)
        {
            switch (cell)
            {
                case TextCell textCell:
                    return string.Join(" | ", new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t)));
                case ViewCell viewCell:
                    return ViewText(viewCell.View);
                case SwitchCell switchCell:
                    return switchCell.Text + (switchCell.On ? " (on)" : " (off)");
                case EntryCell entryCell:
                    return entryCell.Label + " " + Quote(entryCell.Text ?? "");
                default:
                    return cell?.BindingContext?.ToString() ?? "";
            }
        }

        static string ViewText(View view) =>
            view == null ? "" : string.Join(" | ", Visible(view).Select(TextOf)
                .Concat(Visible(view).OfType<Image>().Select(i => ImageOf(i.Source)).Where(f => f != null).Select(f => "[" + f + "]"))
                .Where(t => !string.IsNullOrEmpty(t)).Select(t => t.Replace("\r", "").Replace("\n", "\\n")));

        static List<string> RowTexts(CollectionView collection)
        {
            var result = new List<string>();
            foreach (var item in collection.ItemsSource ?? new object[0])
            {
                var template = collection.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, collection) : collection.ItemTemplate;
                // Each print builds a fresh view from the template and binds it to the item. The
                // row text therefore comes from new views, not from the ones a real CollectionView
                // creates and recycles while scrolling, and these views get no Appearing.
                if (template?.CreateContent() is View view)
                {
                    view.BindingContext = item;
                    result.Add(ViewText(view));
                }
                else
                {
                    result.Add(item?.ToString() ?? "");
                }
            }
            return result;
        }
    }
}
