/*
 * Loads a card's movements into a Xamarin.Forms page through an ItemDetailViewModel, either built
 * from a card number or passed in ready-made. If the view model's ItemList is empty, a label says
 * the card has no movements. RefreshMovements rebuilds the view model from the stored card number
 * and rebinds it. Any exception while loading shows a connection-error alert.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace TELMEREL.Views
{
    [DesignTimeVisible(false)]
    public partial class MovementsPage : ContentPage
    {
        ViewModels.ItemDetailViewModel viewModel;
        /// <summary>
        /// RefreshMovements needs this to rebuild the view model, and it stays empty if the second
        /// constructor throws.
        /// </summary>
        string _cardNumber = string.Empty;

        public MovementsPage(string cardNumber)
        {
            InitializeComponent();

            try
            {
                _cardNumber = cardNumber;

                viewModel = new ViewModels.ItemDetailViewModel(cardNumber);

                // With an empty list this constructor leaves BindingContext unset, unlike
                // RefreshMovements, which binds in both cases.
                if (viewModel.ItemList.Count == 0)
                {
                    Msg.Text = "La tarjeta " + viewModel._cardNumber + " no posee movimientos.";
                    Msg.IsVisible = true;
                }
                else
                {
                    this.BindingContext = viewModel;
                }
            }
            catch (Exception)
            {
                // DisplayAlert is not awaited, so the constructor returns before the alert is
                // dismissed.
                DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");
            }
        }

        public MovementsPage(ViewModels.ItemDetailViewModel viewModel)
        {
            _cardNumber = string.Empty;

            InitializeComponent();

            try
            {
                _cardNumber = viewModel._cardNumber;

                this.BindingContext = this.viewModel = viewModel;
            }
            catch (Exception)
            {
                DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");
            }
        }

        private void RefreshMovements(object sender, EventArgs e)
        {
            try
            {
                viewModel = new ViewModels.ItemDetailViewModel(_cardNumber);

                if (viewModel.ItemList.Count == 0)
                {
                    Msg.Text = "La tarjeta " + viewModel._cardNumber + " no posee movimientos.";
                    Msg.IsVisible = true;
                    // Binding the empty view model replaces any list bound earlier.
                    this.BindingContext = viewModel;
                }
                else
                {
                    // Hides a message left visible by an earlier empty load.
                    Msg.IsVisible = false;
                    this.BindingContext = viewModel;
                }
            }
            catch (Exception)
            {
                DisplayAlert("Error", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", "OK");
            }
        }
    }
}
