/*
 * One card movement as the service returns it; ItemDetailViewModel maps Descripción,
 * FechaOperación, Monto and TRANS_TYPE_DESC into display rows.
 */
using System;

namespace TELMEREL.DataWS.DTO
{
    public class CardMovementsResponse
    {
        public DateTime FechaOperación { get; set; }
        public string TRANS_TYPE_DESC { get; set; }
        public string Descripción { get; set; }
        public decimal Monto { get; set; }
        public string CódigoAutorización { get; set; }
        public string MontoEnLetras { get; set; }
    }
}
