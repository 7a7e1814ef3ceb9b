// Replacement for the mobile web service that TELMEREL calls through ProxyWebApi (not reachable
// here), on loopback only: http://127.0.0.1:5080 unless --urls says otherwise.
ServicioMovil.Servicio.Crear(args).Run();
