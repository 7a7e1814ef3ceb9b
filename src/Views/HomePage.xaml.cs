/*
 * Flyout shell shown after sign-in. The menu offers Tarjetas and Salir, and the detail starts as
 * the card list inside a NavigationPage. Tarjetas builds a new detail and closes the flyout. Any
 * other entry replaces the whole MainPage with a new login page.
 */
using System.Collections.Generic;
using TELMEREL.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TELMEREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : FlyoutPage
    {
        public HomePage()
        {
            InitializeComponent();
            ListViewMenu.ItemsSource = new List<HomeMenuItem>
            {
                new HomeMenuItem { Id = MenuItemType.Cards, Title = "Tarjetas" },
                new HomeMenuItem { Id = MenuItemType.Exit, Title = "Salir" }
            };
            Detail = new NavigationPage(new ItemsPage());
        }

        void OnMenuItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as HomeMenuItem;
            if (item == null)
                return;

            if (item.Id == MenuItemType.Cards)
            {
                Detail = new NavigationPage(new ItemsPage());
                IsPresented = false;
            }
            else
            {
                // Back to the start, as App shows it.
                Application.Current.MainPage = new NavigationPage(new LoginPage());
            }

            // Clearing the selection lets a second tap on the same entry fire again. The null
            // selection this raises is dropped by the check at the top.
            ListViewMenu.SelectedItem = null;
        }
    }
}
