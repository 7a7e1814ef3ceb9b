/*
 * Handles the registration form for a new cardholder user. The page binds its fields to a single
 * view model and checks that each required field is filled and that both passwords match. It then
 * calls ProxyWebApi.CreateUser while a loader popup covers the screen. On success the user is told
 * and the app's main page is replaced with the login page. On a rejected request or an exception,
 * the loader is removed and an error alert is shown. Cancel leaves the form the same way success
 * does, without sending anything.
 */
using TELMEREL.Controls;
using TELMEREL.DataWS;
using TELMEREL.DataWS.DTO;
using TELMEREL.Models;
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TELMEREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterUser : ContentPage
    {
        /// <summary>
        /// Single view model instance shared by the XAML bindings and the handlers, so the handlers
        /// read whatever the user has typed into the bound fields.
        /// </summary>
        RegiterUserModel vm = new RegiterUserModel();
        public RegisterUser()
        {
            InitializeComponent();
            // Set after InitializeComponent so the bindings declared in XAML resolve against vm.
            this.BindingContext = vm;
        }
        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so only one alert appears;
        /// for example, an empty Email together with an empty Password reports only the email. The
        /// match check comes last, after both password fields are known to be non-blank.
        /// </summary>
        async void RegisterCardholderUser(object sender, System.EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(vm.UserName))
            {
                DisplayAlert("Error", "El usuario es obligatorio.", "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(vm.Email))
            {
                DisplayAlert("Error", "El email es obligatorio.", "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(vm.FirstName))
            {
                DisplayAlert("Error", "El primer nombre es obligatorio.", "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(vm.LastName))
            {
                DisplayAlert("Error", "El apellido es obligatorio.", "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(vm.Password))
            {
                DisplayAlert("Error", "La contraseña es obligatoria.", "OK");
                return;
            }
            if (string.IsNullOrWhiteSpace(vm.RepeatPassword))
            {
                DisplayAlert("Error", "Favor de confirmar la contraseña.", "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(vm.Card))
            {
                DisplayAlert("Error", "La tarjeta es obligatoria.", "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(vm.ExpirationDate))
            {
                DisplayAlert("Error", "La fecha de expiración es obligatoria en formato Mes/Año.", "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(vm.CellPhone))
            {
                DisplayAlert("Error", "El telefono es obligatorio.", "OK");
                return;
            }

            // String inequality here is ordinal, so a difference in letter case or a trailing
            // space counts as a mismatch.
            if (vm.Password != vm.RepeatPassword)
            {
                DisplayAlert("Error", "Las contraseñas no coinciden.", "OK");
                return;
            }

            // The loader is kept in a local so every exit path below removes this same popup
            // instance.
            CustomLoaderPage loader = new CustomLoaderPage();
            PopupNavigation.Instance.PushAsync(loader, true);
            try
            {
                RegisterUserResponse response;
                // Alias is optional: a blank alias selects the overload without it instead of
                // passing the blank value along.
                if (!string.IsNullOrWhiteSpace(vm.Alias))
                {
                    response = ProxyWebApi.CreateUser(vm.UserName,
                                                                                                  vm.Email,
                                                                                                  vm.CellPhone,
                                                                                                  vm.FirstName,
                                                                                                  vm.LastName,
                                                                                                  vm.Password,
                                                                                                  vm.Card,
                                                                                                  vm.ExpirationDate,
                                                                                                  vm.Alias);
                }
                else
                {
                    response = ProxyWebApi.CreateUser(vm.UserName,
                                                                                               vm.Email,
                                                                                               vm.CellPhone,
                                                                                               vm.FirstName,
                                                                                               vm.LastName,
                                                                                               vm.Password,
                                                                                               vm.Card,
                                                                                               vm.ExpirationDate);
                }

                // In both branches the loader is removed before any alert is shown.
                if (response.Satisfactorio)
                {
                    PopupNavigation.Instance.RemovePageAsync(loader);

                    await DisplayAlert("Ok", "El usuario se ha registrado satisfactoriamente.", "OK");
                    // Replacing MainPage makes a new login page the root, leaving this
                    // registration page behind.
                    App.Current.MainPage = new LoginPage();
                    Navigation.PopToRootAsync();
                }
                else
                {
                    PopupNavigation.Instance.RemovePageAsync(loader);
                    // Shows only the first message in the service's Errores list.
                    DisplayAlert("Error", response.Errores[0], "OK");
                }
            }
            catch (Exception)
            {
                // Removal is guarded by a check that the loader is still on the popup stack, since
                // the failure can come from any point in the try block.
                if (PopupNavigation.Instance.PopupStack.Contains(loader))
                    PopupNavigation.Instance.RemovePageAsync(loader);
                DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");
            }
        }
        /// <summary>
        /// Discards the form without calling the service and returns to a new login page, the same
        /// way a successful registration ends.
        /// </summary>
        void Cancel(object sender, System.EventArgs e)
        {
            App.Current.MainPage = new LoginPage();
            Navigation.PopToRootAsync();
        }
    }
}
