// Stand-in for Rg.Plugins.Popup's PopupNavigation: keeps the real stack of open popups and tells each page when it is shown or closed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();

        sealed class PopupStackNavigation : IPopupNavigation
        {
            readonly List<PopupPage> stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => stack.AsReadOnly();

            /// <summary>
            /// animate is ignored and nothing is drawn: the page only joins the list and gets
            /// Appearing, whereas Rg.Plugins.Popup renders the popup above the page and animates
            /// it.
            /// </summary>
            public Task PushAsync(PopupPage page, bool animate = true)
            {
                if (page == null)
                    throw new ArgumentNullException(nameof(page));
                if (stack.Contains(page))
                    throw new InvalidOperationException("The page is already in the popup stack.");
                if (page.Parent == null)
                    page.Parent = Application.Current.MainPage;
                page.IsPlatformEnabled = true;
                stack.Add(page);
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                if (stack.Count == 0)
                    throw new InvalidOperationException("No popup is open.");
                Remove(stack[stack.Count - 1]);
                return Task.CompletedTask;
            }

            public Task PopAllAsync(bool animate = true)
            {
                while (stack.Count > 0)
                    Remove(stack[stack.Count - 1]);
                return Task.CompletedTask;
            }

            public Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                if (page == null)
                    throw new ArgumentNullException(nameof(page));
                if (!stack.Contains(page))
                    throw new InvalidOperationException("The page is not in the popup stack.");
                Remove(page);
                return Task.CompletedTask;
            }

            /// <summary>
            /// Disappearing is sent at once, with none of Rg.Plugins.Popup's closing animation.
            /// </summary>
            void Remove(PopupPage page)
            {
                stack.Remove(page);
                page.SendDisappearing();
            }
        }
    }
}
