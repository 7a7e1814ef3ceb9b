/*
 * Reply to the card-list request: a status code, error messages, a success flag and the user's
 * cards.
 */
using System.Collections.Generic;

namespace TELMEREL.DataWS.DTO
{
    public class CardsResponse
    {
        /// <summary>
        /// Starts both lists empty, so a reply that omits either field leaves an empty list rather
        /// than null.
        /// </summary>
        public CardsResponse()
        {
            Errores = new List<string>();
            Lista = new List<ElementoConsultaTarjeta>();
        }

        public int EstatusOperacion { get; set; }
        public List<string> Errores { get; set; }
        public bool Satisfactorio { get; set; }
        public List<ElementoConsultaTarjeta> Lista { get; set; }

    }
}
