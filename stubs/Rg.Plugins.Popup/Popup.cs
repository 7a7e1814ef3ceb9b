// Replacement for the Rg.Plugins.Popup plug-in (not served here): a popup page and the list of
// popups on screen, with the members that TELMEREL calls. A phone would draw the popups over the
// app; here they are only kept in PopupStack.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> popupStack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => popupStack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            popupStack.Add(page);
            return Task.CompletedTask;
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!popupStack.Remove(page))
                throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
            return Task.CompletedTask;
        }
    }
}
