// Replacement for the mobile web service that TELMEREL calls through ProxyWebApi (not reachable
// here): every call the app makes, all GET, with the JSON names of the app's DTOs. Its state is
// kept in memory, loaded at start from datos.json beside it.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ServicioMovil
{
    public class Usuario
    {
        public string Nombre { get; set; }
        public string Password { get; set; }
        public Guid Id { get; set; }
        public string Email { get; set; }
        public string Celular { get; set; }
        public string PrimerNombre { get; set; }
        public string ApellidoPaterno { get; set; }
    }

    public class Tarjeta
    {
        public long NumeroTarjeta { get; set; }
        public string Vencimiento { get; set; }
        public string NombreServicio { get; set; }
        public decimal Balance { get; set; }
        public int EstatusId { get; set; }
        public string Usuario { get; set; }
        public string Alias { get; set; }
        public List<JsonObject> Movimientos { get; set; } = new List<JsonObject>();
    }

    public class Datos
    {
        public List<Usuario> Usuarios { get; set; }
        public List<Tarjeta> Tarjetas { get; set; }
    }

    public static class Servicio
    {
        static readonly Dictionary<int, string> Estatus = new() { [7] = "Inactiva", [4] = "Activa", [6] = "Bloqueada", [5] = "Cancelada" };

        public static WebApplication Crear(string[] args)
        {
            var datos = JsonSerializer.Deserialize<Datos>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "datos.json")));
            var builder = WebApplication.CreateBuilder(args);
            if (builder.Configuration["urls"] == null)
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();

            // Some calls are built with a "/" after the base address that ends in "/": "//" counts as "/".
            app.Use((context, next) =>
            {
                context.Request.Path = Regex.Replace(context.Request.Path.Value ?? "", "/{2,}", "/");
                return next(context);
            });
            app.UseRouting();

            object Respuesta(string error) => new { Errores = error == null ? new string[0] : new[] { error }, Estatus = error == null ? 1 : 0, Satisfactorio = error == null };
            Tarjeta TarjetaDe(string numero) => datos.Tarjetas.FirstOrDefault(t => t.NumeroTarjeta.ToString() == numero);
            Tarjeta TarjetaDelUsuario(string numero, string usuario) => datos.Tarjetas.FirstOrDefault(t => t.NumeroTarjeta.ToString() == numero && t.Usuario == usuario);

            object CrearUsuario(string usuario, string email, string celular, string primerNombre, string apellidoPaterno, string password, string tarjeta, string vencimiento, string alias)
            {
                if (datos.Usuarios.Any(u => u.Nombre == usuario))
                    return Respuesta("El usuario " + usuario + " ya existe.");
                var nueva = TarjetaDe(tarjeta);
                if (nueva == null || nueva.Vencimiento != vencimiento)
                    return Respuesta("La tarjeta o su vigencia no son válidas.");
                if (nueva.Usuario != null)
                    return Respuesta("La tarjeta ya está registrada por otro usuario.");
                datos.Usuarios.Add(new Usuario { Nombre = usuario, Password = password, Id = Guid.NewGuid(), Email = email, Celular = celular, PrimerNombre = primerNombre, ApellidoPaterno = apellidoPaterno });
                nueva.Usuario = usuario;
                nueva.Alias = alias;
                return Respuesta(null);
            }

            var api = app.MapGroup("/ServicioMovil/ServicioMovil.svc/api");

            api.MapGet("SignIn/{usuario}/{password}/{app}", (string usuario, string password) =>
            {
                var encontrado = datos.Usuarios.FirstOrDefault(u => u.Nombre == usuario && u.Password == password);
                return encontrado == null
                    ? new { Errores = new[] { "Usuario o contraseña incorrectos." }, Estatus = 0, Valor = (string)null, Satisfactorio = false }
                    : new { Errores = new string[0], Estatus = 1, Valor = encontrado.Id.ToString(), Satisfactorio = true };
            });

            api.MapGet("ObtenerTarjetasBeneficiarioPorId/{usuarioId}", (Guid usuarioId) =>
            {
                var usuario = datos.Usuarios.FirstOrDefault(u => u.Id == usuarioId);
                var lista = datos.Tarjetas.Where(t => usuario != null && t.Usuario == usuario.Nombre).Select(t => new
                {
                    t.NumeroTarjeta, t.EstatusId, NombreEstatus = Estatus[t.EstatusId], t.NombreServicio, t.Balance, t.Alias,
                    NombreTarjetahabiente = usuario.PrimerNombre + " " + usuario.ApellidoPaterno,
                });
                return new
                {
                    EstatusOperacion = usuario == null ? 0 : 1,
                    Errores = usuario == null ? new[] { "El usuario no existe." } : new string[0],
                    Satisfactorio = usuario != null,
                    Lista = lista,
                };
            });

            api.MapGet("ObtenerMovimientosTarjeta/{tarjeta}", (string tarjeta) => TarjetaDe(tarjeta)?.Movimientos ?? new List<JsonObject>());

            api.MapGet("CrearUsuarioTarjetahabiente/{usuario}/{email}/{celular}/{primerNombre}/{apellidoPaterno}/{password}/{tarjeta}/{vencimiento}",
                (string usuario, string email, string celular, string primerNombre, string apellidoPaterno, string password, string tarjeta, string vencimiento) =>
                    CrearUsuario(usuario, email, celular, primerNombre, apellidoPaterno, password, tarjeta, vencimiento, null));

            api.MapGet("CrearUsuarioTarjetahabiente2/{usuario}/{email}/{celular}/{primerNombre}/{apellidoPaterno}/{password}/{tarjeta}/{vencimiento}/{alias}",
                (string usuario, string email, string celular, string primerNombre, string apellidoPaterno, string password, string tarjeta, string vencimiento, string alias) =>
                    CrearUsuario(usuario, email, celular, primerNombre, apellidoPaterno, password, tarjeta, vencimiento, alias));

            api.MapGet("CambiarEstatusTarjeta/{tarjeta}/{estatus}/{usuario}/{app}", (string tarjeta, int estatus, string usuario) =>
            {
                var encontrada = TarjetaDelUsuario(tarjeta, usuario);
                if (encontrada == null)
                    return Respuesta("La tarjeta no pertenece al usuario.");
                if (encontrada.EstatusId == 5)
                    return Respuesta("La tarjeta está cancelada.");
                if (!Estatus.ContainsKey(estatus))
                    return Respuesta("El estatus no es válido.");
                encontrada.EstatusId = estatus;
                return Respuesta(null);
            });

            api.MapGet("CambioNip/{tarjeta}/{nip}/{usuario}", (string tarjeta, string nip, string usuario) =>
            {
                if (TarjetaDelUsuario(tarjeta, usuario) == null)
                    return Respuesta("La tarjeta no pertenece al usuario.");
                return Respuesta(Regex.IsMatch(nip, "^[0-9]{4}$") ? null : "El Nip debe contener 4 dígitos.");
            });

            api.MapGet("AgregarTarjetaUsuario/{tarjeta}/{usuario}/{alias}", (string tarjeta, string usuario, string alias) =>
            {
                var encontrada = TarjetaDe(tarjeta);
                if (encontrada == null)
                    return Respuesta("La tarjeta no existe.");
                if (encontrada.Usuario != null)
                    return Respuesta("La tarjeta ya está registrada por otro usuario.");
                encontrada.Usuario = usuario;
                encontrada.Alias = alias;
                return Respuesta(null);
            });

            api.MapGet("EliminarTarjetaUsuario/{tarjeta}/{usuario}", (string tarjeta, string usuario) =>
            {
                var encontrada = TarjetaDelUsuario(tarjeta, usuario);
                if (encontrada == null)
                    return Respuesta("La tarjeta no pertenece al usuario.");
                encontrada.Usuario = null;
                encontrada.Alias = null;
                return Respuesta(null);
            });

            return app;
        }
    }
}
