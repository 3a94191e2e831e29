/*
 * One page of customer contacts, with a total and the previous and next page numbers, each of
 * which may be null.
 */
namespace ObteMex
{
    public class CustomerContactInfoCollection
    {
        public int? total, prevPage, nextPage;
        public CustomerContactInfo[] items;
    }
}
