/*
 * Drives the card screens end to end. Each test signs in, then uses taps, toggles and pulls on the
 * flyout menu, card list, add page, status switches, movements, NIP change and delete. It checks
 * which page is on top, the list rows and the exact alert messages in order. ServiceAnswers and
 * StopService swap in a fixed reply or cut the connection for the error paths. host.AcceptAlerts
 * chooses the answer to confirmations.
 */
using TELMEREL.DataWS;
using TELMEREL.Models;
using TELMEREL.Views;
using Xamarin.Forms;
using Xunit;

namespace TELMEREL.Tests
{
    public class CardTests : AppTest
    {
        /// <summary>
        /// Every test begins signed in, with the card list on top.
        /// </summary>
        public CardTests() => SignIn();

        /// <summary>
        /// IsType fails the test unless sign-in left a HomePage as MainPage.
        /// </summary>
        HomePage Home => Assert.IsType<HomePage>(host.App.MainPage);

        NavigationPage Cards => Assert.IsType<NavigationPage>(Home.Detail);

        /// <summary>Back to the card list and a tap on the card.</summary>
        EstatusPage Open(string card)
        {
            // Returns to the list from any depth. Single throws if the card is missing or listed
            // twice.
            Do(() => Cards.PopToRootAsync());
            var list = Assert.IsType<ItemsPage>(Top);
            Select(list, "ItemsListView", Items(list).Single(i => i.CardNumber == card));
            return Assert.IsType<EstatusPage>(Top);
        }

        /// <summary>
        /// Example: "off on-fijo off-fijo" means activate is off and can be changed, block is on
        /// and disabled, and cancel is off and disabled.
        /// </summary>
        static string Switches(EstatusPage page) => string.Join(" ", new[] { "swActivate", "swBlock", "swCancel" }
            .Select(name => page.FindByName<Switch>(name)).Select(s => (s.IsToggled ? "on" : "off") + (s.IsEnabled ? "" : "-fijo")));

        /// <summary>
        /// Switches are only ever turned on here.
        /// </summary>
        void Toggle(EstatusPage page, string name) => Do(() => page.FindByName<Switch>(name).IsToggled = true);

        /// <summary>
        /// Reads the list on top, so the caller must already be back on the card list.
        /// </summary>
        string Status(string card) => Items(Top).Single(i => i.CardNumber == card).Estatus;

        [Fact]
        public void MenuShowsCardsOrGoesBackToLogin()
        {
            // The detail page is kept to show that choosing Tarjetas replaces it.
            var first = Cards;
            var options = Home.FindByName<ListView>("ListViewMenu").ItemsSource.Cast<HomeMenuItem>().ToList();
            Assert.Equal(new[] { (MenuItemType.Cards, "Tarjetas"), (MenuItemType.Exit, "Salir") }, options.Select(o => (o.Id, o.Title)));

            Select(Home, "ListViewMenu", options[0]);
            Assert.NotSame(first, Cards);
            Assert.IsType<ItemsPage>(Cards.CurrentPage);
            Assert.Same(Cards.CurrentPage, Top);

            // Salir brings a new login page with the user name already filled in.
            Select(Home, "ListViewMenu", options[1]);
            Assert.IsType<NavigationPage>(host.App.MainPage);
            Assert.Equal(Usuario, Assert.IsType<LoginPage>(Top).FindByName<Entry>("User").Text);
        }

        [Fact]
        public void ListShowsTheCardsAndReloads()
        {
            var list = Assert.IsType<ItemsPage>(Top);
            Assert.Equal("Tarjetas", list.Title);
            // Rows come in this order with the balance as "MXN" and two decimals. Libre is absent
            // because it has no owner.
            Assert.Equal(new[] { (Activa, "Despensa", "Activa", "MXN250.50"), (Bloqueada, "Combustible", "Bloqueada", "MXN80.00"), (Inactiva, "Despensa", "Inactiva", "MXN0.00") },
                Items(list).Select(i => (i.CardNumber, i.Product, i.Estatus, i.Balance)));

            Toggle(Open(Inactiva), "swActivate");
            Do(() => Cards.PopAsync());
            // After the pop, the list already shows the status that was just set, with no pull to
            // refresh.
            Assert.Equal("Activa", Status(Inactiva));

            // Changes the status on the service directly, not through a page. In the service's
            // status table 6 is Bloqueada, so only a refresh can show it.
            ProxyWebApi.ChangeCardStatus(Inactiva, "6");
            Refresh(list, "ItemsListView");
            Assert.Equal("Bloqueada", Status(Inactiva));
            Assert.DoesNotContain(host.Alerts, a => a.Title == "Error");
            Assert.True(NoPopups);
        }

        [Fact]
        public void AddCardChecksThenAddsIt()
        {
            // Another user takes card ending 0053, so adding it later fails as already registered.
            ProxyWebApi.CreateUser("mruiz", "m@correo.mx", "5511112222", "Mario", "Ruiz", "Clave9", "5062340000000053", "1227");
            Tool(Top, "Agregar");
            var add = Assert.IsType<AddCardPage>(Top);
            var expected = new List<string>();
            void Save(string number, string alias, string message)
            {
                Type(add, "txtNumber", number);
                Type(add, "txtAlias", alias);
                Tool(add, "Guardar");
                expected.Add(message);
            }
            // The first three cases are bad input. The next two are refused by the service. Each
            // one alerts and leaves the add page on top.
            Save(" ", "Mía", "El Número de Tarjeta es obligatorio.");
            Save("506234000000004", "Mía", "El Número de Tarjeta debe contener 16 dígitos.");
            Save(Libre, " ", "El Alias es obligatorio.");
            Save("5062340000009999", "Mía", "La tarjeta no existe.");
            Save("5062340000000053", "Mía", "La tarjeta ya está registrada por otro usuario.");
            Assert.Same(add, Top);

            Tool(add, "Cancelar");
            Assert.IsType<ItemsPage>(Top);

            Tool(Top, "Agregar");
            add = Assert.IsType<AddCardPage>(Top);
            Save(Libre, "Mía", "La tarjeta se ha agregado satisfactoriamente.");
            // Alerts are compared in full and in order, which proves the success message came
            // right after the five errors.
            Assert.Equal(expected, host.Alerts.Select(a => a.Message));
            Assert.Equal("Mía", Items(Top).Single(i => i.CardNumber == Libre).Alias);
            Assert.True(NoPopups);

            Tool(Top, "Agregar");
            add = Assert.IsType<AddCardPage>(Top);
            // With the service down the save alerts the connection error. That message is added to
            // expected, so the next assert checks it is the last alert.
            StopService();
            Save("5062340000000061", "Gas", "Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ");
            Assert.Equal(expected, host.Alerts.Select(a => a.Message));
            Assert.True(NoPopups);
        }

        [Fact]
        public void StatusSwitchesChangeTheCard()
        {
            var page = Open(Inactiva);
            // An inactive card allows only activation. After activating, the activate switch locks
            // on and block and cancel open up. Blocking locks the block switch and leaves only
            // activate free.
            Assert.Equal("off off-fijo off-fijo", Switches(page));
            Toggle(page, "swActivate");
            Assert.Equal("on-fijo off off", Switches(page));
            Toggle(page, "swBlock");
            Assert.Equal("off on-fijo off-fijo", Switches(page));
            Toggle(page, "swActivate");
            Assert.Equal("on-fijo off off", Switches(page));

            // A refused confirmation leaves the switches as they were. The question is still
            // recorded, so it appears twice in the messages below.
            host.AcceptAlerts = false;
            Toggle(page, "swCancel");
            Assert.Equal("on-fijo off off", Switches(page));
            host.AcceptAlerts = true;
            Toggle(page, "swCancel");
            Assert.Equal("off-fijo off-fijo on-fijo", Switches(page));
            Assert.Equal(new[] { "Activación realizada correctamente.", "Bloqueo realizado correctamente.", "Activación realizada correctamente.",
                "Esta seguro que desea realizar la cancelación de la tarjeta " + Inactiva + "?", "Esta seguro que desea realizar la cancelación de la tarjeta " + Inactiva + "?",
                "Cancelación realizada correctamente." }, host.Alerts.Select(a => a.Message));

            Do(() => Cards.PopAsync());
            Assert.Equal("Cancelada", Status(Inactiva));

            // A refusal of the service puts the switches back.
            page = Open(Bloqueada);
            Assert.Equal("off on-fijo off-fijo", Switches(page));
            // The card is detached from the user behind the page's back. The service then refuses
            // the change, and its message is shown while the switches go back to blocked.
            ProxyWebApi.DeleteCard(Bloqueada);
            Toggle(page, "swActivate");
            Assert.Equal("La tarjeta no pertenece al usuario.", LastAlert);
            Assert.Equal("off on-fijo off-fijo", Switches(page));
            Assert.True(NoPopups);
        }

        [Fact]
        public void MovementsListOrSayThereAreNone()
        {
            Click(Open(Activa), "Movimientos");
            var page = Assert.IsType<MovementsPage>(Top);
            List<ItemDetail> Movements() => page.FindByName<ListView>("ItemsListView").ItemsSource.Cast<ItemDetail>().ToList();
            // Movements come newest first. Dates are compared through ToString, so the check holds
            // in whatever culture the tests run.
            Assert.Equal(new[] { ("SUPERMERCADO LA PLAZA", new DateTime(2026, 11, 2, 13, 45, 0).ToString(), "Compra", "MXN349.50"),
                ("DISPERSION MENSUAL", new DateTime(2026, 11, 1, 9, 0, 0).ToString(), "Depósito", "MXN600.00") },
                Movements().Select(m => (m.Commerce, m.OperationDate, m.Description, m.Amount)));
            // A pull to refresh puts a new object in BindingContext and still lists the same two
            // movements.
            var shown = page.BindingContext;
            Refresh(page, "ItemsListView");
            Assert.NotSame(shown, page.BindingContext);
            Assert.Equal(2, Movements().Count);

            Click(Open(Bloqueada), "Movimientos");
            var msg = Assert.IsType<MovementsPage>(Top).FindByName<Label>("Msg");
            Assert.True(msg.IsVisible);
            Assert.Equal("La tarjeta " + Bloqueada + " no posee movimientos.", msg.Text);
            Assert.Empty(host.Alerts);
            Assert.True(NoPopups);

            // The card had none; a later refresh that brings one lists it without the message.
            ServiceAnswers(new[] { new { Descripción = "FARMACIA CENTRO", Monto = 120.0m } });
            Refresh(Top, "ItemsListView");
            Assert.False(msg.IsVisible);
            Assert.Equal("FARMACIA CENTRO", Assert.Single(Top.FindByName<ListView>("ItemsListView").ItemsSource.Cast<ItemDetail>()).Commerce);

            // No connection: the alert, and no loader left over the page.
            Do(() => Cards.PopAsync());
            StopService();
            Click(Top, "Movimientos");
            Assert.Equal("Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", LastAlert);
            Assert.True(NoPopups);
        }

        [Fact]
        public void ChangeNipChecksThenChangesIt()
        {
            Click(Open(Activa), "Cambiar Nip");
            var page = Assert.IsType<ChangePin>(Top);
            // The cases are a blank NIP, an empty repeat, a mismatch, a non-digit NIP, and finally
            // a valid one.
            foreach (var (nip, repeat) in new[] { (" ", "1234"), ("1234", ""), ("1234", "4321"), ("12a4", "12a4"), ("1234", "1234") })
            {
                Type(page, "txtNip", nip);
                Type(page, "txtRepeatNip", repeat);
                Click(page, "Cambiar Nip");
            }
            Assert.Equal(new[] { "Por favor introduzca el nuevo Nip.", "Por favor confirme el nuevo Nip.", "Los Nips no coinciden.",
                "El Nip debe contener 4 dígitos.", "El cambio de Nip se realizó satisfactoriamente." }, host.Alerts.Select(a => a.Message));
            Assert.True(NoPopups);

            // A refusal that names no error is told as a connection error, and the app goes on.
            ServiceAnswers(new { Satisfactorio = false, Errores = new string[0] });
            Click(page, "Cambiar Nip");
            Assert.Equal("Ha ocurrido un error en la conexión. Por favor vuelva a intentarlo. ", LastAlert);
            Assert.True(NoPopups);
        }

        [Fact]
        public void DeleteAsksThenRemovesTheCard()
        {
            var page = Open(Bloqueada);
            // A refused confirmation deletes nothing: the status page stays on top and the list
            // keeps its three cards.
            host.AcceptAlerts = false;
            Click(page, "Eliminar");
            Assert.Same(page, Top);
            Do(() => Cards.PopAsync());
            Assert.Equal(3, Items(Top).Count);

            host.AcceptAlerts = true;
            // Once confirmed, the app returns to the list without the card, keeping the others in
            // order. The confirmation was asked on both attempts.
            Click(Open(Bloqueada), "Eliminar");
            Assert.Equal("Eliminación realizada correctamente.", LastAlert);
            Assert.Equal(new[] { Activa, Inactiva }, Items(Assert.IsType<ItemsPage>(Top)).Select(i => i.CardNumber));
            Assert.Equal(2, host.Alerts.Count(a => a.Title == "Eliminación?"));
            Assert.True(NoPopups);
        }
    }
}
