/*
 * Static methods that call the mobile card service. Each method builds a GET URL on urlBase, sends
 * it with a new HttpClient carrying a fixed Basic authorization header, blocks on .Result, and
 * deserializes the JSON body with Newtonsoft into a DTO. Values from the caller pass through
 * Segment first, so reserved characters stay inside one path segment. Calls made for the signed-in
 * user read it from Preferences under "UsuarioId" or "Usuario", so those keys must be set before
 * those calls run. Failures are logged to the console and rethrown.
 */
using TELMEREL.DataWS.DTO;
using TELMEREL.Models;
using TELMEREL.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Essentials;


namespace TELMEREL.DataWS
{
    public class ProxyWebApi
    {
        /// <summary>
        /// Every URL is built by string concatenation onto this base, which already ends in a
        /// slash.
        /// </summary>
        public static string urlBase = "https://api.example/ServicioMovil/ServicioMovil.svc/api/";

        /// <summary>
        /// Percent-escapes one path segment, e.g. "a/b c" becomes "a%2Fb%20c"; null is treated as
        /// "", giving an empty segment instead of an exception.
        /// </summary>
        private static string Segment(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }

        /// <summary>
        /// Signs in through SignIn/{user}/{password}/3; the trailing 3 is a fixed segment, also
        /// sent by CambiarEstatusTarjeta.
        /// </summary>
        public static LoginResponse Login(string userName, string password)
        {
            try
            {
                // A new client per call, disposed at the end of the block, so the header added
                // below applies to this request only.
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Basic <BASE64_CREDENTIALS>");
                    // .Result blocks the calling thread until the body arrives; a non-success HTTP
                    // status makes GetStringAsync throw, and the error reaches the catch below
                    // wrapped in an AggregateException.
                    var response = httpClient
                        .GetStringAsync(new Uri(urlBase + "SignIn/" + Segment(userName) + "/" + Segment(password) + "/3")).Result;

                    return JsonConvert.DeserializeObject<LoginResponse>(response);

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Rethrows after logging, so callers must handle failures; ItemsViewModel's
                // refresh does so with an alert.
                throw e;
            }
        }

        /// <summary>
        /// Lists the signed-in user's cards. The id comes from Preferences key "UsuarioId"; if the
        /// key is missing or its text is not a GUID, an exception is thrown before any request is
        /// sent.
        /// </summary>
        public static CardsResponse GetUserCards()
        {
            try
            {

                // The stored value is JSON, so a quoted GUID string deserializes to the bare text
                // that ToString returns.
                object usuarioId = JsonConvert.DeserializeObject(Preferences.Get("UsuarioId", ""));

                // new Guid throws FormatException for text that is not a GUID; in the URL the Guid
                // is written in its default hyphenated lowercase form.
                Guid guid = new Guid(usuarioId.ToString());


                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Basic <BASE64_CREDENTIALS>");
                    var response = httpClient
                        .GetStringAsync(new Uri(urlBase + string.Format("ObtenerTarjetasBeneficiarioPorId/{0}", guid))).Result;

                    return JsonConvert.DeserializeObject<CardsResponse>(response);

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw e;
            }
        }

        /// <summary>
        /// Sets a card's status through CambiarEstatusTarjeta/{card}/{status}/{user}/3.
        /// </summary>
        public static ChangeCardStatusResponse ChangeCardStatus(string cardNumber, string estatus)
        {
            try
            {
                // The user value from key "Usuario" goes into the URL through string.Format; a
                // missing key deserializes to null, which string.Format writes as an empty
                // segment. ChangeNip, AddCard and DeleteCard read the user the same way.
                object usuario = JsonConvert.DeserializeObject(Preferences.Get("Usuario", ""));

                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Basic <BASE64_CREDENTIALS>");
                    var response = httpClient
                        .GetStringAsync(new Uri(urlBase + string.Format("CambiarEstatusTarjeta/{0}/{1}/{2}/3", Segment(cardNumber), Segment(estatus), usuario))).Result;

                    return JsonConvert.DeserializeObject<ChangeCardStatusResponse>(response);

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw e;
            }
        }

        /// <summary>
        /// The reply is a bare JSON array, so it is parsed as List&lt;CardMovementsResponse&gt; and
        /// has no Satisfactorio flag.
        /// </summary>
        public static List<CardMovementsResponse> GetMovements(string cardNumber)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Basic <BASE64_CREDENTIALS>");
                    var response = httpClient
                        .GetStringAsync(new Uri(urlBase + "ObtenerMovimientosTarjeta/" + Segment(cardNumber))).Result;

                    return JsonConvert.DeserializeObject<List<CardMovementsResponse>>(response);

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw e;
            }
        }

        /// <summary>
        /// Registers a cardholder through CrearUsuarioTarjetahabiente2. The segments follow the
        /// parameter order of the eight-argument overload, with alias added as the ninth.
        /// </summary>
        public static RegisterUserResponse CreateUser(string usuario, string email, string celular, string primerNombre, string apellidoPaterno, string password, string tarjeta, string vencimiento, string alias)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Basic <BASE64_CREDENTIALS>");
                    var response = httpClient
                        .GetStringAsync(new Uri(urlBase + "/CrearUsuarioTarjetahabiente2/" + Segment(usuario) + "/" + Segment(email) + "/" + Segment(celular) + "/" + Segment(primerNombre) + "/" + Segment(apellidoPaterno) + "/" + Segment(password) + "/" + Segment(tarjeta) + "/" + Segment(vencimiento) + "/" + Segment(alias))).Result;

                    return JsonConvert.DeserializeObject<RegisterUserResponse>(response);

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw e;
            }
        }

        /// <summary>
        /// Registers through CrearUsuarioTarjetahabiente without an alias; segments follow the
        /// parameter order, so swapped arguments change which field the service receives.
        /// </summary>
        public static RegisterUserResponse CreateUser(string usuario, string email, string celular, string primerNombre, string apellidoPaterno, string password, string tarjeta, string vencimiento)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Basic <BASE64_CREDENTIALS>");
                    var response = httpClient
                        .GetStringAsync(new Uri(urlBase + "/CrearUsuarioTarjetahabiente/"+Segment(usuario)+"/"+Segment(email) + "/" + Segment(celular) + "/" + Segment(primerNombre)+"/" + Segment(apellidoPaterno) + "/" + Segment(password) + "/" + Segment(tarjeta) + "/" + Segment(vencimiento))).Result;

                    return JsonConvert.DeserializeObject<RegisterUserResponse>(response);

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw e;
            }
        }

        /// <summary>
        /// Changes a card's NIP through CambioNip/{card}/{nip}/{user}.
        /// </summary>
        public static ChangeNipResponse ChangeNip(string tarjeta, string nip)
        {
            try
            {

                object usuario = JsonConvert.DeserializeObject(Preferences.Get("Usuario", ""));

                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Basic <BASE64_CREDENTIALS>");
                    var response = httpClient
                        .GetStringAsync(new Uri(urlBase + string.Format("CambioNip/{0}/{1}/{2}", Segment(tarjeta), Segment(nip), usuario))).Result;

                    return JsonConvert.DeserializeObject<ChangeNipResponse>(response);

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw e;
            }
        }

        /// <summary>
        /// Links a card to the stored user; the user segment sits between card and alias in
        /// AgregarTarjetaUsuario/{card}/{user}/{alias}.
        /// </summary>
        public static AddCardResponse AddCard(string tarjeta, string alias)
        {
            try
            {

                object usuario = JsonConvert.DeserializeObject(Preferences.Get("Usuario", ""));

                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Basic <BASE64_CREDENTIALS>");
                    var response = httpClient
                        .GetStringAsync(new Uri(urlBase + string.Format("/AgregarTarjetaUsuario/{0}/{1}/{2}", Segment(tarjeta), usuario, Segment(alias)))).Result;

                    return JsonConvert.DeserializeObject<AddCardResponse>(response);

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw e;
            }
        }

        /// <summary>
        /// Unlinks a card from the stored user; the reply has the same shape as adding a card, so
        /// AddCardResponse is reused.
        /// </summary>
        public static AddCardResponse DeleteCard(string tarjeta)
        {
            try
            {

                object usuario = JsonConvert.DeserializeObject(Preferences.Get("Usuario", ""));

                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Basic <BASE64_CREDENTIALS>");
                    var response = httpClient
                        .GetStringAsync(new Uri(urlBase + string.Format("/EliminarTarjetaUsuario/{0}/{1}", Segment(tarjeta), usuario))).Result;

                    return JsonConvert.DeserializeObject<AddCardResponse>(response);

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw e;
            }
        }
    }
}
