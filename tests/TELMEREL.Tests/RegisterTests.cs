/*
 * Drives the registration form through the shared AppTest helpers: it opens the register page from
 * the login page, fills the entries in order, presses Registrar, then checks the alert and the
 * page on top. One test registers two users and signs each in to check the saved card and alias.
 * The other test walks through each refusal: blank fields, mismatched passwords, an existing user,
 * a card held by another user and a stopped service.
 */
using TELMEREL.Models;
using TELMEREL.Views;
using Xamarin.Forms;
using Xunit;

namespace TELMEREL.Tests
{
    public class RegisterTests : AppTest
    {
        // The form's entries in order: user, email, first name, last name, password, its
        // confirmation, card, expiry, cell phone, alias.
        RegisterUser Open()
        {
            // Each test starts with the login page on top; Open fails unless pressing the button
            // leaves a RegisterUser on top.
            Click(Top, "Registrar Usuario");
            return Assert.IsType<RegisterUser>(Top);
        }

        static void Fill(RegisterUser page, params string[] values)
        {
            // Entries are taken in page order, and any entry past the given values is cleared, so
            // a short array leaves the trailing fields empty.
            var entries = All(page).OfType<Entry>().ToList();
            for (var i = 0; i < entries.Count; i++)
                entries[i].Text = i < values.Length ? values[i] : "";
        }

        static string[] Form(string usuario, string tarjeta, string vencimiento, string alias) =>
            new[] { usuario, usuario + "@correo.mx", "Ana", "López", "Clave9", "Clave9", tarjeta, vencimiento, "5598765432", alias };

        [Fact]
        public void RegisteredUsersSignInWithTheirCard()
        {
            var page = Open();
            Fill(page, Form("alopez", Libre, "0827", "Mía"));
            Click(page, "Registrar");
            Assert.Equal("El usuario se ha registrado satisfactoriamente.", LastAlert);
            Assert.IsType<LoginPage>(Top);

            page = Open();
            // A whitespace alias is accepted and comes back as a null alias at sign-in.
            Fill(page, Form("mruiz", "5062340000000053", "1227", " "));
            Click(page, "Registrar");
            Assert.Equal("El usuario se ha registrado satisfactoriamente.", LastAlert);
            Assert.True(NoPopups);

            // A fresh login page is put on top so each sign-in starts from the same state.
            host.App.MainPage = new NavigationPage(new LoginPage());
            SignIn("alopez", "Clave9");
            var card = Assert.Single(Items(Top));
            Assert.Equal((Libre, "Mía"), (card.CardNumber, card.Alias));
            host.App.MainPage = new NavigationPage(new LoginPage());
            SignIn("mruiz", "Clave9");
            card = Assert.Single(Items(Top));
            Assert.Equal(("5062340000000053", null), (card.CardNumber, card.Alias));
        }

        [Fact]
        public void RegisterRefusalsGiveTheirAlerts()
        {
            var page = Open();
            var form = Form("alopez", Libre, "0827", "");
            var messages = new[] { "El usuario es obligatorio.", "El email es obligatorio.", "El primer nombre es obligatorio.",
                "El apellido es obligatorio.", "La contraseña es obligatoria.", "Favor de confirmar la contraseña.",
                "La tarjeta es obligatoria.", "La fecha de expiración es obligatoria en formato Mes/Año.", "El telefono es obligatorio." };
            // Blanks one field at a time with a space, so whitespace counts as missing; the alias
            // is not tested because an empty alias passes.
            for (var blank = 0; blank < messages.Length; blank++)
            {
                Fill(page, form.Select((value, i) => i == blank ? " " : value).ToArray());
                Click(page, "Registrar");
                Assert.Equal(messages[blank], LastAlert);
            }
            // Index 5 is the confirmation, so only the mismatch is wrong here.
            Fill(page, form.Select((value, i) => i == 5 ? "Otra9" : value).ToArray());
            Click(page, "Registrar");
            Assert.Equal("Las contraseñas no coinciden.", LastAlert);

            Fill(page, Form(Usuario, Libre, "0827", ""));
            Click(page, "Registrar");
            Assert.Equal("El usuario " + Usuario + " ya existe.", LastAlert);
            Fill(page, Form("alopez", Activa, "0927", "Mía"));
            Click(page, "Registrar");
            Assert.Equal("La tarjeta ya está registrada por otro usuario.", LastAlert);
            // With the service stopped, the valid form gets the connection alert and the page
            // stays open.
            StopService();
            Fill(page, form);
            Click(page, "Registrar");
            Assert.Equal("Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", LastAlert);
            Assert.Same(page, Top);
            Assert.True(NoPopups);

            Click(page, "Cancelar");
            Assert.IsType<LoginPage>(Top);
        }
    }
}
