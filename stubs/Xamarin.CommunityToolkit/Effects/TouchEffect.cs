// Stand-in for Xamarin.CommunityToolkit's TouchEffect: the long-press command a view asks for (kept on the view; the stand-in screen has no long press).
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Effects
{
    /// <summary>
    /// Unlike the toolkit's TouchEffect, which is a RoutingEffect class with many more touch
    /// properties, this stub is a static holder of three long-press attached properties.
    /// </summary>
    public static class TouchEffect
    {
        public static readonly BindableProperty LongPressCommandProperty =
            BindableProperty.CreateAttached("LongPressCommand", typeof(ICommand), typeof(TouchEffect), null);

        public static readonly BindableProperty LongPressCommandParameterProperty =
            BindableProperty.CreateAttached("LongPressCommandParameter", typeof(object), typeof(TouchEffect), null);

        public static readonly BindableProperty LongPressDurationProperty =
            BindableProperty.CreateAttached("LongPressDuration", typeof(int), typeof(TouchEffect), 500);

        public static ICommand GetLongPressCommand(BindableObject view) => (ICommand)view.GetValue(LongPressCommandProperty);

        public static void SetLongPressCommand(BindableObject view, ICommand value) => view.SetValue(LongPressCommandProperty, value);

        public static object GetLongPressCommandParameter(BindableObject view) => view.GetValue(LongPressCommandParameterProperty);

        public static void SetLongPressCommandParameter(BindableObject view, object value) => view.SetValue(LongPressCommandParameterProperty, value);

        public static int GetLongPressDuration(BindableObject view) => (int)view.GetValue(LongPressDurationProperty);

        public static void SetLongPressDuration(BindableObject view, int value) => view.SetValue(LongPressDurationProperty, value);
    }
}
