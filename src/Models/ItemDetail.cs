/*
 * One movement row for display; ItemDetailViewModel fills every field as preformatted text.
 */
namespace TELMEREL.Models
{
    public class ItemDetail
    {
        public string Commerce { get; set; }
        public string OperationDate { get; set; }
        public string Amount { get; set; }
        public string Description { get; set; }
    }

}
