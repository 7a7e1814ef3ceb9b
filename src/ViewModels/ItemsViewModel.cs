/*
 * Holds the user's cards as Item rows for the card list. The constructor fetches them once, and
 * LoadItemsCommand fetches again, clears the collection and refills it. The IsBusy guard drops a
 * refresh while another is running. Both paths copy cards only from successful replies and format
 * the balance with an MXN prefix and two decimals.
 */
using TELMEREL.DataWS;
using TELMEREL.DataWS.DTO;
using TELMEREL.Models;
using TELMEREL.Views;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace TELMEREL.ViewModels
{
    public class ItemsViewModel : BaseViewModel
    {
        public ObservableCollection<Item> Items { get; set; }
        public Command LoadItemsCommand { get; set; }

        public ItemsViewModel()
        {
            Title = "Tarjetas";
            // Called directly in the constructor, so a failed fetch throws out of it; this path
            // shows no alert, unlike the refresh.
            CardsResponse cards = ProxyWebApi.GetUserCards();

            Items = new ObservableCollection<Item>();
            // On an unsuccessful reply the list stays empty and the Errores messages are not
            // shown.
            if (cards.Satisfactorio)
            {

                foreach (ElementoConsultaTarjeta item in cards.Lista)
                {
                    Items.Add(new Item() { CardNumber = item.NumeroTarjeta.ToString(), Estatus = item.NombreEstatus, Product = item.NombreServicio, Balance = "MXN" + item.Balance.ToString("N2"), EstatusId = item.EstatusId.ToString(), Alias = item.Alias });
                }
            }
        
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
        }

        async Task ExecuteLoadItemsCommand()
        {
            // IsBusy comes from BaseViewModel; a refresh that arrives while one is running returns
            // at once.
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                CardsResponse cards = ProxyWebApi.GetUserCards();
                // Cleared only after the fetch returns, so a failed fetch leaves the previous
                // cards in place.
                Items.Clear();
                if (cards.Satisfactorio)
                {

                    foreach (ElementoConsultaTarjeta item in cards.Lista)
                    {
                        Items.Add(new Item() { CardNumber = item.NumeroTarjeta.ToString(), Estatus = item.NombreEstatus, Product = item.NombreServicio, Balance = "MXN" + item.Balance.ToString("N2"), EstatusId = item.EstatusId.ToString(), Alias = item.Alias });
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from the fetch lands here, including a non-success HTTP status.
                await Application.Current.MainPage.DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");
            }
            finally
            {
                // Reset in finally, so the next refresh is accepted even after an error.
                IsBusy = false;
            }
        }
    }
}
