/*
 * Collects a new NIP for one card, checks it against its confirmation, and sends it through
 * ProxyWebApi.ChangeNip while a loader popup covers the page. The card number comes in through the
 * constructor and is kept for the change call. Every outcome (success, reported failure or
 * exception) removes the loader and then shows an alert.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TELMEREL.DataWS;
using TELMEREL.Controls;
using TELMEREL.DataWS.DTO;
using Rg.Plugins.Popup.Services;

namespace TELMEREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePin : ContentPage
    {
        /// <summary>
        /// Set once in the constructor and sent unchanged as the card identifier in the change
        /// request.
        /// </summary>
        private string _cardNumber;

        public ChangePin(string cardNumber)
        {
            this.InitializeComponent();
            this.labelInfo.Text = "Tarjeta " + cardNumber;
            _cardNumber = cardNumber;
        }

        /// <summary>
        /// Checks stop at the first failure, so an empty first field is reported even when the
        /// confirmation differs. The comparison is exact, so "1234 " and "1234" do not match.
        /// </summary>
        private async void ProcessChangePin(object sender, EventArgs e)
        {
            if (String.IsNullOrWhiteSpace(txtNip.Text))
            {
                await DisplayAlert("Error", "Por favor introduzca el nuevo Nip.", "OK");
            }
            else if (String.IsNullOrWhiteSpace(txtRepeatNip.Text))
            {
                await DisplayAlert("Error", "Por favor confirme el nuevo Nip.", "OK");
            }
            else if (txtNip.Text != txtRepeatNip.Text)
            {
                await DisplayAlert("Error", "Los Nips no coinciden.", "OK");
            }
            else
            {
                var loadingPage = new CustomLoaderPage();
                await PopupNavigation.Instance.PushAsync(loadingPage);

                try
                {
                    var result = ProxyWebApi.ChangeNip(_cardNumber, txtNip.Text);

                    if (result.Satisfactorio)
                    {
                        await PopupNavigation.Instance.RemovePageAsync(loadingPage);
                        await DisplayAlert("Ok", "El cambio de Nip se realizó satisfactoriamente.", "OK");
                    }
                    else
                    {
                        await PopupNavigation.Instance.RemovePageAsync(loadingPage);
                        // Only the first message is shown. If Errores is empty, the indexing
                        // throws, and the catch finds the loader already gone and shows the
                        // connection message.
                        await DisplayAlert("Error", result.Errores[0], "OK");
                    }
                }
                catch (Exception)
                {
                    // Every path must remove the loader popup, or it stays over the page; a branch
                    // above may have removed it already.
                    if (PopupNavigation.Instance.PopupStack.Contains(loadingPage))
                        await PopupNavigation.Instance.RemovePageAsync(loadingPage);
                    await DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");
                }
            }            
        }
    }
}
