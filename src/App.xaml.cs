/*
 * Sets up the app by registering MockDataStore with the DependencyService and starting on a login
 * page inside a NavigationPage; the lifecycle hooks do nothing.
 */
using TELMEREL.Services;
using TELMEREL.Views;
using Xamarin.Forms;

namespace TELMEREL
{
    public partial class App : Application
    {

        public App()
        {
            InitializeComponent();
            DependencyService.Register<MockDataStore>();
            // The NavigationPage wrapper gives the login page a navigation stack to push further
            // pages onto.
            MainPage = new NavigationPage(new TELMEREL.Views.LoginPage());
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }        
    }
}
