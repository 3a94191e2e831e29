/*
 * Plain data object holding a contact's name, phone number and email.
 */
namespace ObteMex
{
    public class ContactInfo
    {
        public string name { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
    }
}
