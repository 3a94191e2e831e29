/*
 * Plain data object for one account: its id, name, logo, staff list, and the customer and pet
 * color-code tables.
 */
namespace ObteMex
{
    public class AccountInformation
    {
        public int id { get; set; }
        public string name { get; set; }
        public string logo { get; set; }
        public StaffInfo[] staff { get; set; }
        public ColorCodeData[] customerCodes { get; set; }
        public ColorCodeData[] petCodes { get; set; }
    }
}
