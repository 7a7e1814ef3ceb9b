/*
 * Shows a list of items bound to an ItemsViewModel, rebuilding that view model behind a loading
 * popup in the constructor, every time the page appears and on pull-to-refresh. Selecting an item
 * pushes an EstatusPage built from its card number and status id, and both add handlers open
 * AddCardPage modally. The viewModel field and BindingContext are always assigned together, so
 * they point to the same instance.
 */
using System;
using System.ComponentModel;
using TELMEREL.Views;
using TELMEREL.Models;
using TELMEREL.ViewModels;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;

namespace TELMEREL.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [DesignTimeVisible(false)]
    public partial class ItemsPage : ContentPage
    {
        ItemsViewModel viewModel;

        public ItemsPage()
        {
            InitializeComponent();
            // The loader popup is removed on both the success and exception paths, and any
            // exception during creation shows a connection error alert.
            CustomLoaderPage loader = new CustomLoaderPage();
            PopupNavigation.Instance.PushAsync(loader);
            try
            {
                BindingContext = viewModel = new ItemsViewModel();

                PopupNavigation.Instance.RemovePageAsync(loader);
            } catch (Exception) {
                PopupNavigation.Instance.RemovePageAsync(loader);
                DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");
            }
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as Item;
            // SelectedItem becomes null when the selection is cleared below, which raises this
            // event again; returning here skips navigation for it.
            if (item == null)
                return;

            // Clearing the selection after navigation lets the same item be tapped again later.
            await Navigation.PushAsync(new EstatusPage(item.CardNumber, item.EstatusId));

            // Manually deselect item.
            ItemsListView.SelectedItem = null;
        }

        async void AddItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NavigationPage(new AddCardPage()));
        }

        protected override void OnAppearing()
        {
            CustomLoaderPage loader = new CustomLoaderPage();
            PopupNavigation.Instance.PushAsync(loader);
            base.OnAppearing();
            try
            {
                // Because the constructor also builds one, the view model is created twice when
                // the page first shows.
                BindingContext = viewModel = new ItemsViewModel();
                PopupNavigation.Instance.RemovePageAsync(loader);
            }
            catch (Exception) {
                PopupNavigation.Instance.RemovePageAsync(loader);
                DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");
            }
        }

        private void ItemsListView_Refreshing(object sender, EventArgs e)
        {
            CustomLoaderPage loader = new CustomLoaderPage();
            PopupNavigation.Instance.PushAsync(loader);
            try
            {
                // Refresh replaces the whole view model instead of reloading the existing one.
                BindingContext = viewModel = new ItemsViewModel();
                PopupNavigation.Instance.RemovePageAsync(loader);
            }
            catch (Exception)
            {
                PopupNavigation.Instance.RemovePageAsync(loader);
                DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");
            }
        }

        /// <summary>
        /// Does the same as AddItem_Clicked.
        /// </summary>
        async void AddCard(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NavigationPage(new AddCardPage()));
        }
    }
}
