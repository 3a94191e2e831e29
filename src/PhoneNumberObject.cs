/*
 * A phone number and its type. It counts as valid when number is non-null and non-empty, even if
 * it holds only spaces.
 */
namespace ObteMex
{
    public class PhoneNumberObject
    {
        public string number { get; set; }
        public string type { get; set; }
        

        public bool isValid
        {
            get { return !string.IsNullOrEmpty(number);}
        }
    }
}
