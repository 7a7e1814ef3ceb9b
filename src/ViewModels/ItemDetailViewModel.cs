/*
 * Loads a card's movements as soon as it is constructed, shows a loader popup during the blocking
 * call, and maps each movement into an ItemDetail row.
 */
using System.Collections.Generic;
using TELMEREL.DataWS;
using TELMEREL.DataWS.DTO;
using TELMEREL.Models;
using TELMEREL.Views;
using Rg.Plugins.Popup.Services;

namespace TELMEREL.ViewModels
{
    public class ItemDetailViewModel : BaseViewModel
    {
        public string _cardNumber;
        public List<ItemDetail> ItemList { get; set; }


        public ItemDetailViewModel(string cardNumber)
        {
            Title = cardNumber;
            _cardNumber = cardNumber;

            CustomLoaderPage loaderPage = new CustomLoaderPage();
            PopupNavigation.Instance.PushAsync(loaderPage, true);

            // finally removes the loader whether or not the fetch throws; an exception still
            // leaves the constructor.
            try
            {
                List<CardMovementsResponse> cardMovements = ProxyWebApi.GetMovements(cardNumber);
                // Created only after the fetch returns, so ItemList stays null if GetMovements
                // throws.
                ItemList = new List<ItemDetail>();

                foreach(CardMovementsResponse item in cardMovements){

                    // Amount gets an MXN prefix with no space and two decimals: 1234.5 becomes
                    // "MXN1,234.50" under a culture that groups with commas; OperationDate also
                    // uses the current culture's format.
                    ItemList.Add(new ItemDetail() { Commerce = item.Descripción, OperationDate = item.FechaOperación.ToString(), Amount = "MXN" + item.Monto.ToString("N2"), Description = item.TRANS_TYPE_DESC });

                }
            }
            finally
            {
                PopupNavigation.Instance.RemovePageAsync(loaderPage, true);
            }


        }
    }
}
