/*
 * Reply to sign-in; Valor carries a string alongside the usual errors, status code and success
 * flag.
 */
using System.Collections.Generic;

namespace TELMEREL.DataWS.DTO
{
    public class LoginResponse
    {
        public List<string> Errores { get; set; }
        public int Estatus { get; set; }
        public string Valor { get; set; }
        public bool Satisfactorio { get; set; }

    }
}
