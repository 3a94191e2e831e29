/*
 * A staff member's id and display name.
 */
namespace ObteMex
{
    public class StaffInfo
    {
        public int id { get; set; }
        public string name { get; set; }
    }
}
