// Stand-in for Syncfusion.SfAutoComplete.XForms (not served by any registry here): a text field (an Entry, its Watermark shown as the placeholder) holding its
// suggestion source and drop-down settings; typing raises ValueChanged. No drop-down list is shown here, so no suggestion is ever selected and SelectionChanged is not raised.
using System;
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.SfAutoComplete.XForms
{
    /// <summary>
    /// The Syncfusion enum also has a Token member, which this stub leaves out, so XAML or code
    /// that sets MultiSelectMode to Token will not build against it.
    /// </summary>
    public enum MultiSelectMode
    {
        None,
        Delimiter,
    }

    public enum OccurrenceMode
    {
        None,
        MultipleOccurrence,
    }

    /// <summary>
    /// Deriving from Entry gives this stub Entry's own Text, TextChanged and Placeholder; the
    /// Syncfusion control is a separate view that does not derive from Entry.
    /// </summary>
    public class SfAutoComplete : Entry
    {
        static BindableProperty Create<T>(string name, T defaultValue = default, BindableProperty.BindingPropertyChangedDelegate changed = null) =>
            BindableProperty.Create(name, typeof(T), typeof(SfAutoComplete), defaultValue, propertyChanged: changed);

        public static readonly BindableProperty AutoCompleteSourceProperty = Create<IEnumerable>(nameof(AutoCompleteSource));
        public static readonly BindableProperty MaximumSuggestionProperty = Create<int>(nameof(MaximumSuggestion));
        public static readonly BindableProperty LoadMoreTextProperty = Create<string>(nameof(LoadMoreText));
        public static readonly BindableProperty MultiSelectModeProperty = Create(nameof(MultiSelectMode), XForms.MultiSelectMode.None);
        public static readonly BindableProperty TextHighlightModeProperty = Create(nameof(TextHighlightMode), OccurrenceMode.None);
        public static readonly BindableProperty HighlightedTextColorProperty = Create(nameof(HighlightedTextColor), Color.Default);
        public static readonly BindableProperty HighlightedTextFontAttributesProperty = Create(nameof(HighlightedTextFontAttributes), FontAttributes.None);
        public static readonly BindableProperty WatermarkProperty = Create<string>(nameof(Watermark),
            changed: (box, o, n) => ((SfAutoComplete)box).Placeholder = (string)n);
        public static readonly BindableProperty WatermarkColorProperty = Create(nameof(WatermarkColor), Color.Default,
            (box, o, n) => ((SfAutoComplete)box).PlaceholderColor = (Color)n);
        public static readonly BindableProperty TextSizeProperty = Create<double>(nameof(TextSize));
        public static readonly BindableProperty ItemPaddingProperty = Create<Thickness>(nameof(ItemPadding));
        public static readonly BindableProperty DropDownItemFontFamilyProperty = Create<string>(nameof(DropDownItemFontFamily));
        public static readonly BindableProperty DropDownItemHeightProperty = Create<double>(nameof(DropDownItemHeight));
        public static readonly BindableProperty DropDownTextSizeProperty = Create<double>(nameof(DropDownTextSize));
        public static readonly BindableProperty DropDownTextColorProperty = Create(nameof(DropDownTextColor), Color.Default);
        public static readonly BindableProperty DropDownBorderColorProperty = Create(nameof(DropDownBorderColor), Color.Default);
        public static readonly BindableProperty DropDownBackgroundColorProperty = Create(nameof(DropDownBackgroundColor), Color.Default);
        public static readonly BindableProperty DropDownCornerRadiusProperty = Create<double>(nameof(DropDownCornerRadius));

        // The handlers in the app take Xamarin.Forms' event argument types (the names resolve there).
        public event EventHandler<Xamarin.Forms.ValueChangedEventArgs> ValueChanged;
#pragma warning disable CS0067 // never raised: no drop-down list, so nothing is ever selected
        public event EventHandler<Xamarin.Forms.SelectionChangedEventArgs> SelectionChanged;
#pragma warning restore CS0067

        /// <summary>
        /// The Syncfusion ValueChanged event uses its own argument type, whose Value holds the
        /// entered text; here a handler receives only the two lengths and has to read Text to get
        /// the text.
        /// </summary>
        public SfAutoComplete()
        {
            // Xamarin.Forms' ValueChangedEventArgs carries numbers: the old and new text lengths are given; the text itself is in Text.
            TextChanged += (s, e) => ValueChanged?.Invoke(this,
                new Xamarin.Forms.ValueChangedEventArgs(e.OldTextValue?.Length ?? 0, e.NewTextValue?.Length ?? 0));
        }

        public IEnumerable AutoCompleteSource { get => (IEnumerable)GetValue(AutoCompleteSourceProperty); set => SetValue(AutoCompleteSourceProperty, value); }
        public int MaximumSuggestion { get => (int)GetValue(MaximumSuggestionProperty); set => SetValue(MaximumSuggestionProperty, value); }
        public string LoadMoreText { get => (string)GetValue(LoadMoreTextProperty); set => SetValue(LoadMoreTextProperty, value); }
        public MultiSelectMode MultiSelectMode { get => (MultiSelectMode)GetValue(MultiSelectModeProperty); set => SetValue(MultiSelectModeProperty, value); }
        public OccurrenceMode TextHighlightMode { get => (OccurrenceMode)GetValue(TextHighlightModeProperty); set => SetValue(TextHighlightModeProperty, value); }
        public Color HighlightedTextColor { get => (Color)GetValue(HighlightedTextColorProperty); set => SetValue(HighlightedTextColorProperty, value); }
        public FontAttributes HighlightedTextFontAttributes { get => (FontAttributes)GetValue(HighlightedTextFontAttributesProperty); set => SetValue(HighlightedTextFontAttributesProperty, value); }
        public string Watermark { get => (string)GetValue(WatermarkProperty); set => SetValue(WatermarkProperty, value); }
        public Color WatermarkColor { get => (Color)GetValue(WatermarkColorProperty); set => SetValue(WatermarkColorProperty, value); }
        public double TextSize { get => (double)GetValue(TextSizeProperty); set => SetValue(TextSizeProperty, value); }
        public Thickness ItemPadding { get => (Thickness)GetValue(ItemPaddingProperty); set => SetValue(ItemPaddingProperty, value); }
        public string DropDownItemFontFamily { get => (string)GetValue(DropDownItemFontFamilyProperty); set => SetValue(DropDownItemFontFamilyProperty, value); }
        public double DropDownItemHeight { get => (double)GetValue(DropDownItemHeightProperty); set => SetValue(DropDownItemHeightProperty, value); }
        public double DropDownTextSize { get => (double)GetValue(DropDownTextSizeProperty); set => SetValue(DropDownTextSizeProperty, value); }
        public Color DropDownTextColor { get => (Color)GetValue(DropDownTextColorProperty); set => SetValue(DropDownTextColorProperty, value); }
        public Color DropDownBorderColor { get => (Color)GetValue(DropDownBorderColorProperty); set => SetValue(DropDownBorderColorProperty, value); }
        public Color DropDownBackgroundColor { get => (Color)GetValue(DropDownBackgroundColorProperty); set => SetValue(DropDownBackgroundColorProperty, value); }
        public double DropDownCornerRadius { get => (double)GetValue(DropDownCornerRadiusProperty); set => SetValue(DropDownCornerRadiusProperty, value); }
    }
}
