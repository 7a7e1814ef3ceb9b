/*
 * Base class for the UI tests. The constructor starts the service on a loopback port, clears
 * popups left in the shared PopupNavigation, and starts the app on PhoneHost aimed at that
 * service. Helpers find controls by text or name in a page's logical tree and fire them inside
 * host.Do, so what the app queues on the main thread runs before the helper returns. Dispose shuts
 * down every service a test started.
 */
using FormsHost;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using Rg.Plugins.Popup.Services;
using ServicioMovil;
using TELMEREL.DataWS;
using TELMEREL.Models;
using TELMEREL.Views;
using Xamarin.Forms;
using Xunit;

// Application.Current, the popups and the device's storage are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TELMEREL.Tests
{
    /// <summary>Each test starts a fresh web service on a free loopback port and the app on the stand-in phone.</summary>
    public abstract class AppTest : IDisposable
    {
        /// <summary>
        /// The tests sign in with this user and expect these card numbers in the service's data.
        /// Libre has no owner, so it can be added later.
        /// </summary>
        protected const string Usuario = "jperez", Clave = "Clave123";
        protected const string Activa = "5062340000000012", Bloqueada = "5062340000000020", Inactiva = "5062340000000038", Libre = "5062340000000046";

        readonly WebApplication servicio;
        readonly List<WebApplication> otros = new List<WebApplication>();
        protected readonly PhoneHost host;

        protected AppTest()
        {
            // Port 0 lets the system pick a free port. Passing --urls also keeps Servicio.Crear
            // off its fixed 5080 default.
            servicio = Servicio.Crear(new[] { "--urls", "http://127.0.0.1:0" });
            servicio.Start();
            // Popups left over from an earlier test would stay on the static Instance, so they are
            // removed first. ToList copies the stack because RemovePageAsync changes it.
            foreach (var popup in PopupNavigation.Instance.PopupStack.ToList())
                PopupNavigation.Instance.RemovePageAsync(popup);
            host = PhoneHost.Start(servicio.Urls.First() + "/ServicioMovil/ServicioMovil.svc/api/");
        }

        public void Dispose()
        {
            // Disposes the services that ServiceAnswers started as well as the main one. Wait
            // blocks until each has been disposed.
            foreach (var otro in otros.Append(servicio))
                otro.DisposeAsync().AsTask().Wait();
        }

        /// <summary>Points the app at another service on loopback that gives every call this answer.</summary>
        protected void ServiceAnswers(object answer)
        {
            var otro = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
            // The catch-all route matches any path, so every call the app makes gets the same
            // answer.
            otro.MapGet("{**ruta}", () => answer);
            otro.Start();
            otros.Add(otro);
            ProxyWebApi.urlBase = otro.Urls.First() + "/";
        }

        protected void StopService()
        {
            // With nothing listening, the app's calls fail as they would with no connection.
            foreach (var otro in otros.Append(servicio))
                otro.StopAsync().Wait();
        }

        /// <summary>
        /// The last page in Shown is the innermost one on screen, such as the page on top of a
        /// NavigationPage inside the flyout's detail.
        /// </summary>
        protected Page Top => host.Shown[^1];

        protected string LastAlert => host.Alerts.Count == 0 ? null : host.Alerts[^1].Message;

        /// <summary>
        /// Returns the element first and then its logical descendants, depth first.
        /// </summary>
        protected static IEnumerable<Element> All(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(All));

        /// <summary>A tap, a toggle, a pull or a back on the phone, and all that it starts.</summary>
        protected void Do(Action action) => host.Do(action);

        /// <summary>
        /// Uses the first button anywhere in the page's tree whose text matches, and throws if none
        /// does.
        /// </summary>
        protected void Click(Page page, string text) =>
            Do(((IButtonController)All(page).OfType<Button>().First(b => b.Text == text)).SendClicked);

        protected void Tool(Page page, string text) =>
            Do(((IMenuItemController)page.ToolbarItems.First(t => t.Text == text)).Activate);

        protected void Select(Page page, string list, object item) => Do(() => page.FindByName<ListView>(list).SelectedItem = item);

        protected void Refresh(Page page, string list) => Do(((IListViewController)page.FindByName<ListView>(list)).SendRefreshing);

        /// <summary>
        /// Only sets Text and fires nothing, so it needs no Do.
        /// </summary>
        protected static void Type(Page page, string name, string text) => page.FindByName<Entry>(name).Text = text;

        protected static bool NoPopups => PopupNavigation.Instance.PopupStack.Count == 0;

        protected static List<Item> Items(Page page) =>
            page.FindByName<ListView>("ItemsListView").ItemsSource.Cast<Item>().ToList();

        /// <summary>
        /// Expects the login page on top.
        /// </summary>
        protected void SignIn(string usuario = Usuario, string clave = Clave)
        {
            var login = (LoginPage)Top;
            Type(login, "User", usuario);
            Type(login, "Password", clave);
            Click(login, "Ingresar");
        }
    }
}
