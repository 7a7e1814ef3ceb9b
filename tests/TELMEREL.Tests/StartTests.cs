/*
 * Checks that the app starts on a login page inside a NavigationPage, and that a new LoginPage
 * fills its entries from the JSON-serialized user in preferences and password in secure storage.
 */
using Newtonsoft.Json;
using TELMEREL.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace TELMEREL.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void StartShowsLoginFilledWithTheLastSignIn()
        {
            Assert.IsType<NavigationPage>(host.App.MainPage);
            Assert.IsType<LoginPage>(Top);

            Preferences.Set("Usuario", JsonConvert.SerializeObject("ana"));
            SecureStorage.SetAsync("Password", JsonConvert.SerializeObject("secreta")).Wait();
            var login = new LoginPage();
            Assert.Equal("ana", login.FindByName<Entry>("User").Text);
            Assert.Equal("secreta", login.FindByName<Entry>("Password").Text);

            // An older plain preference moves into secure storage.
            Preferences.Set("Password", JsonConvert.SerializeObject("antigua"));
            Assert.Equal("antigua", new LoginPage().FindByName<Entry>("Password").Text);
            // Reading removes the old preference, yet the next page still gets the value, now only
            // from secure storage.
            Assert.Null(Preferences.Get("Password", null));
            Assert.Equal("antigua", new LoginPage().FindByName<Entry>("Password").Text);
        }
    }
}
