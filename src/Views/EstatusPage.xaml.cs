/*
 * Shows one card's state as three switches, plus buttons for movements, PIN change and removal,
 * and sends status changes through ProxyWebApi. The constructor stores the card number and
 * starting status, then calls AdminToggle, which sets each switch's checked and enabled state for
 * that status and subscribes the toggle handlers. Activate, Block and Cancel each show a loader
 * popup, call ChangeCardStatus with "4", "6" or "5" and alert the result. On success they call
 * AdminToggle with the new code, and otherwise with the stored _status, so the flipped switch
 * returns to the last known state. Delete removes the card and, on success, replaces the main page
 * with a new HomePage.
 */
using System;
using System.Linq;
using TELMEREL.DataWS;
using TELMEREL.DataWS.DTO;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TELMEREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstatusPage : ContentPage
    {
        /// <summary>
        /// Card number passed to every ProxyWebApi call and to the pages opened from here.
        /// </summary>
        private string _cardNumber;
        /// <summary>
        /// Last status code applied by AdminToggle, and changed only there; the handlers pass it
        /// back in to undo a switch flip after a refusal, an error or a declined confirmation.
        /// </summary>
        private string _status;

        public EstatusPage(string cardNumber, string estatus)
        {
            InitializeComponent();

            labelInfo.Text = "Tarjeta " + cardNumber;

            _cardNumber = cardNumber;
            _status = estatus;

            // Sets the initial switch states and attaches the Toggled handlers, which this code
            // subscribes only inside AdminToggle.
            AdminToggle(estatus);
            
        }

        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // Opens the movements list for this card; the push is not awaited, so the handler
            // returns at once.
            Navigation.PushAsync(new MovementsPage(_cardNumber));
        }
        
        /// <summary>
        /// The new switch value in e is not read, so any Toggled event sent here leads to the same
        /// activation request.
        /// </summary>
        async void Activate(Object sender, ToggledEventArgs e)
        {
            var loadingPage = new CustomLoaderPage();
            await PopupNavigation.Instance.PushAsync(loadingPage);

            try
            {
                var result = ProxyWebApi.ChangeCardStatus(_cardNumber, "4");

                if (result.Satisfactorio)
                {
                    await PopupNavigation.Instance.RemovePageAsync(loadingPage);

                    await DisplayAlert("OK", "Activación realizada correctamente.", "OK");

                    // Stores "4" as _status and locks the activate switch on, leaving Block and
                    // Cancel enabled.
                    AdminToggle("4");
                }
                else
                {
                    await PopupNavigation.Instance.RemovePageAsync(loadingPage);

                    await DisplayAlert("Error", result.Errores[0], "OK");

                    // Restores the switches for the previous status, which also turns back the
                    // switch the user just flipped.
                    AdminToggle(_status);
                    
                }
            }
            catch (Exception)
            {
                // The popup may already be gone if the exception came after a RemovePageAsync
                // call, so it is removed only while still on the popup stack.
                if (PopupNavigation.Instance.PopupStack.Contains(loadingPage))
                    await PopupNavigation.Instance.RemovePageAsync(loadingPage);

                await DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");

                AdminToggle(_status);
            }
            
        }

        /// <summary>
        /// Same flow as Activate with code "6"; on success Block ends on and disabled, Cancel
        /// disabled, and Activate is the only enabled switch.
        /// </summary>
        async void Block(Object sender, ToggledEventArgs e)
        {
            var loadingPage = new CustomLoaderPage();
            await PopupNavigation.Instance.PushAsync(loadingPage);

            try
            {
                var result = ProxyWebApi.ChangeCardStatus(_cardNumber, "6");

                if (result.Satisfactorio)
                {
                    await PopupNavigation.Instance.RemovePageAsync(loadingPage);

                    await DisplayAlert("OK", "Bloqueo realizado correctamente.", "OK");

                    AdminToggle("6");
                }
                else
                {
                    await PopupNavigation.Instance.RemovePageAsync(loadingPage);

                    await DisplayAlert("Error", result.Errores[0], "OK");

                    AdminToggle(_status);
                    
                }
            }
            catch (Exception)
            {
                if (PopupNavigation.Instance.PopupStack.Contains(loadingPage))
                    await PopupNavigation.Instance.RemovePageAsync(loadingPage);

                await DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");

                AdminToggle(_status);
            }
        }

        /// <summary>
        /// Unlike Activate and Block, this asks for confirmation first; the switch has already
        /// flipped by then, so answering No calls AdminToggle(_status) to flip it back.
        /// </summary>
        async void Cancel(Object sender, ToggledEventArgs e)
        {
            var response = await DisplayAlert("Cancelación?", "Esta seguro que desea realizar la cancelación de la tarjeta " + _cardNumber + "?", "Si", "No");

            if (response)
            {
                var loadingPage = new CustomLoaderPage();
                await PopupNavigation.Instance.PushAsync(loadingPage);

                try
                {
                    // On success, code "5" leads AdminToggle to disable all three switches, with
                    // only Cancel left on.
                    var result = ProxyWebApi.ChangeCardStatus(_cardNumber, "5");

                    if (result.Satisfactorio)
                    {
                        await PopupNavigation.Instance.RemovePageAsync(loadingPage);

                        await DisplayAlert("OK", "Cancelación realizada correctamente.", "OK");

                        AdminToggle("5");
                    }
                    else
                    {
                        await PopupNavigation.Instance.RemovePageAsync(loadingPage);

                        await DisplayAlert("Error", result.Errores[0], "OK");

                        AdminToggle(_status);
                    }
                }
                catch (Exception)
                {
                    if (PopupNavigation.Instance.PopupStack.Contains(loadingPage))
                        await PopupNavigation.Instance.RemovePageAsync(loadingPage);

                    await DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");

                    AdminToggle(_status);
                }
            }
            else
            {
                AdminToggle(_status);
            }
        }

        /// <summary>
        /// Confirms, then asks ProxyWebApi to remove the card; no switch state is touched, and a
        /// refusal or error leaves the page as it was.
        /// </summary>
        async void Delete(System.Object sender, System.EventArgs e)
        {
            var response = await DisplayAlert("Eliminación?", "Esta seguro que desea eliminar la tarjeta " + _cardNumber + " de la aplicación?", "Si", "No");

            if (response)
            {
                var loadingPage = new CustomLoaderPage();
                await PopupNavigation.Instance.PushAsync(loadingPage);

                try
                {
                    var result = ProxyWebApi.DeleteCard(_cardNumber);

                    if (result.Satisfactorio)
                    {
                        await PopupNavigation.Instance.RemovePageAsync(loadingPage);

                        await DisplayAlert("OK", "Eliminación realizada correctamente.", "OK");

                        
                        // Replaces the app's main page with a fresh HomePage before popping this
                        // page's navigation stack.
                        Application.Current.MainPage = new HomePage();

                        

                        await Navigation.PopToRootAsync();
                    }
                    else
                    {
                        await PopupNavigation.Instance.RemovePageAsync(loadingPage);

                        await DisplayAlert("Error", result.Errores[0], "OK");

                        
                    }
                }
                catch (Exception)
                {
                    if (PopupNavigation.Instance.PopupStack.Contains(loadingPage))
                        await PopupNavigation.Instance.RemovePageAsync(loadingPage);

                    await DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");
                }
            }
        }

        /// <summary>
        /// Setting IsToggled raises Toggled when the value changes, so the handlers are detached
        /// first; otherwise each change made here would fire Activate, Block or Cancel and send a
        /// new request. Example: status "6" sets Activate off and enabled, Block on and disabled,
        /// and Cancel off and disabled.
        /// </summary>
        void AdminToggle(string status)
        {
            swActivate.Toggled -= Activate;
            swBlock.Toggled -= Block;
            swCancel.Toggled -= Cancel;

            // A code other than "7", "4", "6" or "5" leaves every switch as it was, yet is still
            // stored in _status below.
            if (status == "7")
            {
                swActivate.IsToggled = false;
                swActivate.IsEnabled = true;
                swBlock.IsToggled = false;
                swBlock.IsEnabled = false;
                swCancel.IsToggled = false;
                swCancel.IsEnabled = false;
            }
            else if (status == "4")
            {
                swActivate.IsToggled = true;
                swActivate.IsEnabled = false;
                swBlock.IsToggled = false;
                swBlock.IsEnabled = true;
                swCancel.IsToggled = false;
                swCancel.IsEnabled = true;
            }
            else if (status == "6")
            {
                swActivate.IsToggled = false;
                swActivate.IsEnabled = true;
                swBlock.IsToggled = true;
                swBlock.IsEnabled = false;
                swCancel.IsToggled = false;
                swCancel.IsEnabled = false;
            }
            else if (status == "5")
            {
                swActivate.IsToggled = false;
                swActivate.IsEnabled = false;
                swBlock.IsToggled = false;
                swBlock.IsEnabled = false;
                swCancel.IsToggled = true;
                swCancel.IsEnabled = false;
            }

            // Stored here, so each later restore uses the last status applied, whether it came
            // from the constructor or from a successful change.
            _status = status;

            // Reattached only after all properties are set, so that only a user's flip reaches the
            // handlers.
            swActivate.Toggled += Activate;
            swBlock.Toggled += Block;
            swCancel.Toggled += Cancel;
        }

        private void ChangePin(object sender, EventArgs e)
        {
            // Opens the PIN change page for this card; as with the movements button, the push is
            // not awaited.
            Navigation.PushAsync(new ChangePin(_cardNumber));
        }
    }
}
