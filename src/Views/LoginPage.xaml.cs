/*
 * Shows a login form that is pre-filled from stored credentials and, on submit, checks the input,
 * calls the web API login and then makes the home page the app's root. Credentials round-trip as
 * JSON strings: the user name in Preferences and the password in SecureStorage. Passwords found
 * under the old Preferences key are moved into SecureStorage the first time the page is built. A
 * loader popup is shown for the whole attempt and is removed on every branch before an alert or a
 * navigation.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using TELMEREL.ViewModels;
using Newtonsoft.Json;
using TELMEREL.DataWS;
using TELMEREL.DataWS.DTO;
using System.Net.Http;

namespace TELMEREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {

        public LoginPage()
        {

            // The view model is filled before it becomes the BindingContext, so the bound fields
            // show saved values. Both values must decode to non-null, so a stored "\"abc\""
            // decodes to abc, while an empty store skips the pre-fill.
            var vm = new LoginViewModel();
            var user = JsonConvert.DeserializeObject(Xamarin.Essentials.Preferences.Get("Usuario", ""));
            var password = JsonConvert.DeserializeObject(GetSavedPassword());
            if (user != null && password != null)
            {
                vm.LoginModel.UserName = user.ToString();
                vm.LoginModel.Password = password.ToString();
            }
            
            BindingContext = vm;
            InitializeComponent();
        }

        /// <summary>
        /// Blocks on the async SecureStorage calls so the constructor can use the result directly.
        /// </summary>
        private static string GetSavedPassword()
        {
            var legacy = Xamarin.Essentials.Preferences.Get("Password", "");
            try
            {
                // A value under the old Preferences key is copied into SecureStorage, deleted from
                // Preferences and returned. Later calls then read SecureStorage.
                if (!string.IsNullOrEmpty(legacy))
                {
                    Xamarin.Essentials.SecureStorage.SetAsync("Password", legacy).GetAwaiter().GetResult();
                    Xamarin.Essentials.Preferences.Remove("Password");
                    return legacy;
                }
                return Xamarin.Essentials.SecureStorage.GetAsync("Password").GetAwaiter().GetResult() ?? "";
            }
            catch (Exception)
            {
                // If SecureStorage throws, the plain Preferences value is returned, which may be
                // empty.
                return legacy;
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            CustomLoaderPage loadingPage = new CustomLoaderPage();
            await PopupNavigation.Instance.PushAsync(loadingPage);
            if (!string.IsNullOrWhiteSpace(User.Text) && !string.IsNullOrWhiteSpace(Password.Text))
            {
                // Input containing '?' is rejected before any server call, with the same message
                // as a failed login.
                if (User.Text.Contains("?") || Password.Text.Contains("?"))
                {
                    await PopupNavigation.Instance.RemovePageAsync(loadingPage);
                    await this.DisplayAlert("Error", "Credenciales incorrectas. Por favor, vuelva a intentarlo.", "OK");
                }
                else
                {
                    // Intento de login
                    try
                    {
                        // This is a synchronous call. Errors it throws are caught below and
                        // reported as a connection error.
                        LoginResponse resultLogin = ProxyWebApi.Login(User.Text, Password.Text);
                        if (resultLogin.Satisfactorio)
                        {
                            await PopupNavigation.Instance.RemovePageAsync(loadingPage);
                            // Values are JSON-serialized so that the constructor's
                            // DeserializeObject reads them back.
                            Xamarin.Essentials.Preferences.Set("Usuario", JsonConvert.SerializeObject(User.Text));
                            await Xamarin.Essentials.SecureStorage.SetAsync("Password", JsonConvert.SerializeObject(Password.Text));
                            Xamarin.Essentials.Preferences.Remove("Password");
                            Xamarin.Essentials.Preferences.Set("UsuarioId", JsonConvert.SerializeObject(resultLogin.Valor));
                            Application.Current.MainPage = new HomePage();
                            await Navigation.PopToRootAsync();
                        }
                        else
                        {
                            await PopupNavigation.Instance.RemovePageAsync(loadingPage);
                            await this.DisplayAlert("Error", "Credenciales incorrectas. Por favor, vuelva a intentarlo.", "OK");
                        }
                    }
                    catch (Exception)
                    {
                        await PopupNavigation.Instance.RemovePageAsync(loadingPage);
                        await this.DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");
                    }
                }
            }
            else
            {
                await PopupNavigation.Instance.RemovePageAsync(loadingPage);
                await this.DisplayAlert("Error", "Por favor indique tanto el usuario como la contraseña.", "OK");
            }
        }

        private async void RegisterUser(object sender, EventArgs e)
        {
            // Replaces the root page with registration instead of pushing it onto the stack.
            Application.Current.MainPage = new RegisterUser();
            await Navigation.PopToRootAsync();
        }
    }
}
