/*
 * Reply to the add-card and delete-card calls: errors, status code, success flag.
 */
using System.Collections.Generic;

namespace TELMEREL.DataWS.DTO
{
    public class AddCardResponse
    {
        public List<string> Errores { get; set; }
        public int Estatus { get; set; }
        public bool Satisfactorio { get; set; }
    }
}
