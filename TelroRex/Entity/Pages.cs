/*
 * Simple settable pair of a name and a page size, with no validation.
 */
namespace TelroRex.Entity
{
    public class Pages
    {
        public string Name { get; set; }

        public int PageSize { get; set; }
    }
}
