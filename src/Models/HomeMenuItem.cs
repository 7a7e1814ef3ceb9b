/*
 * Menu entry pairing a display title with a MenuItemType id.
 */
namespace TELMEREL.Models
{
    public enum MenuItemType
    {
        Cards,
        Exit
    }
    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }

        public string Title { get; set; }
    }
}
