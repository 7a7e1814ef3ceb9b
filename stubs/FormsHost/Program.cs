// The start of TELMEREL on the stand-in phone platform: what a phone's launcher does with
// Forms.Init and LoadApplication(new App()). The app's web service is taken from the setting
// SERVICIO_MOVIL_URL, by default the loopback address of stubs/ServicioMovil.
using FormsHost;

PhoneHost.Start(Environment.GetEnvironmentVariable("SERVICIO_MOVIL_URL")
    ?? "http://127.0.0.1:5080/ServicioMovil/ServicioMovil.svc/api/");
