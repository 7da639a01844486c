// Stand-in for BottomBar.XamarinForms (not served by any registry here): a TabbedPage whose bar takes the TabColor of the selected tab.
using Xamarin.Forms;

namespace BottomBar.XamarinForms
{
    public class BottomBarPage : TabbedPage
    {
        // The same attached property as BottomBarPageExtensions.TabColor; the XAML uses both names.
        public static readonly BindableProperty TabColorProperty = BottomBarPageExtensions.TabColorProperty;

        public static Color GetTabColor(BindableObject tab) => BottomBarPageExtensions.GetTabColor(tab);

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            ShowTabColor();
        }

        internal void ShowTabColor()
        {
            if (CurrentPage == null)
                return;
            var color = GetTabColor(CurrentPage);
            if (color != Color.Default)
                BarBackgroundColor = color;
        }
    }

    public static class BottomBarPageExtensions
    {
        public static readonly BindableProperty TabColorProperty = BindableProperty.CreateAttached(
            "TabColor", typeof(Color), typeof(BottomBarPageExtensions), Color.Default,
            propertyChanged: (tab, oldValue, newValue) =>
            {
                if (tab is Page page && page.Parent is BottomBarPage bar && bar.CurrentPage == page)
                    bar.ShowTabColor();
            });

        public static Color GetTabColor(BindableObject tab) => (Color)tab.GetValue(TabColorProperty);
    }
}
