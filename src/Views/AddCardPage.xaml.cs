/*
 * Lets the user add a card. Save checks the number and the alias, shows a popup loader while
 * ProxyWebApi.AddCard runs, then either swaps the main page for HomePage or shows the first error
 * returned. Cancel pops the page from the modal stack, so the page is expected to be shown
 * modally.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TELMEREL.DataWS;
using TELMEREL.DataWS.DTO;
using TELMEREL.Services;


namespace TELMEREL.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddCardPage : ContentPage
	{
		public AddCardPage ()
		{
			InitializeComponent ();
		}

		async void Cancel_Clicked(Object sender, EventArgs e)
		{
			await Navigation.PopModalAsync();
		}

		void Save_Clicked(Object sender, EventArgs e)
		{
            // Checks stop at the first failing field, so only one alert appears; the length test
            // counts characters, so any 16-character text passes.
            if (string.IsNullOrWhiteSpace(txtNumber.Text))
            {
                DisplayAlert("Error", "El Número de Tarjeta es obligatorio.", "OK");
                return;
            }
            else if (txtNumber.Text.Length != 16)
            {
                DisplayAlert("Error", "El Número de Tarjeta debe contener 16 dígitos.", "OK");
                return;
            }
            if (string.IsNullOrWhiteSpace(txtAlias.Text))
            {
                DisplayAlert("Error", "El Alias es obligatorio.", "OK");
                return;
            }

            CustomLoaderPage loader = new CustomLoaderPage();
            PopupNavigation.Instance.PushAsync(loader);

            try
            {
                // AddCard is called without await, so the handler waits here until the result
                // arrives.
                AddCardResponse result = ProxyWebApi.AddCard(txtNumber.Text, txtAlias.Text);
                
                if (result.Satisfactorio)
                {
                    PopupNavigation.Instance.RemovePageAsync(loader);
                    DisplayAlert("Ok", "La tarjeta se ha agregado satisfactoriamente.", "OK");
                    // Assigning MainPage makes HomePage the new root and replaces the login
                    // navigation stack.
                    Application.Current.MainPage = new HomePage();
                    Navigation.PopToRootAsync();
                }
                else
                {
                    PopupNavigation.Instance.RemovePageAsync(loader);
                    // Only the first entry of Errores is shown.
                    DisplayAlert("Error", result.Errores[0], "OK");
                }

            }
            catch (Exception)
            {
                // The loader is removed only if it is still on the popup stack, because the
                // exception may come after it was already removed.
                if (PopupNavigation.Instance.PopupStack.Contains(loader))
                    PopupNavigation.Instance.RemovePageAsync(loader);
                DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");
            }
        }

    }
}
