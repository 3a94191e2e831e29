/*
 * Carries a customer's contact summary. From it come a display name, a contact text gated by
 * permission, and a profile image.
 */
using System;
using Xamarin.Forms;

namespace ObteMex
{
    public class CustomerContactInfo
    {
        public int id { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string phone { get; set; }
        public PhoneNumberObject[] phoneNumberArray { get; set; }
        public string email { get; set; }
        public string imageUrl { get; set; }
        public bool hasHighPriorityNote { get; set; }
        public string Name
        {
            get
            {
                return $"{firstName} {lastName}";
            }
        }

        public int[] colorCodes { get; set; }
        public string DetailDisplay
        {
            get
            {
                // Without the canViewCustomerContactInformation permission the text is empty,
                // whatever contact data is held.
                if (!PermissionsController.hasPermission(PermissionsController.permission.canViewCustomerContactInformation))
                {
                    return "";
                }
                // Only null counts as missing here. With phone "555" and a null email the result
                // is "555\n", whose second line is empty. Both null gives the fallback text.
                return $"{(phone == null && email == null ? "no contact info avilable" : $"{phone}\n{email}")}";
            }
        }

        public ImageSource profileImage
        {
            get
            {
                // imageUrl must hold an absolute URI, because the Uri constructor throws on null
                // or relative text.
                return ImageSource.FromUri(new Uri(imageUrl));
            }
        }
    }
}
