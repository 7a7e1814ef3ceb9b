/*
 * A popup page whose content comes from its compiled XAML through InitializeComponent.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace TELMEREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomLoaderPage : PopupPage
    {
        public CustomLoaderPage()
        {
            InitializeComponent();
        }
    }
}
