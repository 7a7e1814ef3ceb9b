/*
 * Checks sign-in from the login page. A good sign-in makes HomePage the main page, saves the user
 * and id as JSON strings in preferences and saves the password in secure storage. Each refused
 * attempt leaves the login page on top and raises one alert.
 */
using Newtonsoft.Json;
using TELMEREL.Views;
using Xamarin.Essentials;
using Xunit;

namespace TELMEREL.Tests
{
    public class SignInTests : AppTest
    {
        [Fact]
        public void SignInSavesTheUserAndShowsHome()
        {
            SignIn();

            Assert.IsType<HomePage>(host.App.MainPage);
            Assert.Equal(Usuario, JsonConvert.DeserializeObject<string>(Preferences.Get("Usuario", "")));
            Assert.Equal("3f2b8c1e-7d4a-4e0b-9a61-5c8e2d7f1a90", JsonConvert.DeserializeObject<string>(Preferences.Get("UsuarioId", "")));
            Assert.Equal(Clave, JsonConvert.DeserializeObject<string>(SecureStorage.GetAsync("Password").Result));
            Assert.Empty(host.Alerts);
            Assert.True(NoPopups);
        }

        [Fact]
        public void SignInRefusalsGiveTheirAlerts()
        {
            // A whitespace password counts as missing.
            SignIn(Usuario, " ");
            Assert.Equal("Por favor indique tanto el usuario como la contraseña.", LastAlert);
            SignIn(Usuario, "otra");
            Assert.Equal("Credenciales incorrectas. Por favor, vuelva a intentarlo.", LastAlert);

            StopService();
            SignIn(Usuario, "Clave?123");
            // Refused before the service, which would have given a connection error.
            Assert.Equal("Credenciales incorrectas. Por favor, vuelva a intentarlo.", LastAlert);
            SignIn();
            Assert.Equal("Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", LastAlert);

            // Each of the four attempts adds exactly one alert.
            Assert.Equal(4, host.Alerts.Count);
            Assert.IsType<LoginPage>(Top);
            Assert.True(NoPopups);
        }
    }
}
