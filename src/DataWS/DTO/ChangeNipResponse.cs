/*
 * Reply to a NIP change: error messages, a status code and a success flag.
 */
using System.Collections.Generic;

namespace TELMEREL.DataWS.DTO
{
    public class ChangeNipResponse
    {
        public List<string> Errores { get; set; }
        public int Estatus { get; set; }
        public bool Satisfactorio { get; set; }
    }
}
