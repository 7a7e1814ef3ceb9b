/*
 * Card row for the card list; ItemsViewModel fills every field as preformatted text, including
 * balance and status id.
 */
using TELMEREL.DataWS.DTO;

namespace TELMEREL.Models
{
    public class Item
    {
        public string CardNumber { get; set; }
        public string Product { get; set; }
        public string Estatus { get; set; }
        public string Balance { get; set; }
        public string Alias { get; set; }
        public string EstatusId { get; set; }
    }


}
