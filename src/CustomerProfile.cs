/*
 * Holds a customer's full profile and formats its address, phone and email for display. It also
 * reduces the profile to the CustomerContactInfo summary that bookings carry.
 */
using System.Collections.Generic;

namespace ObteMex
{
    public class CustomerProfile
    {
        public int id { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string phone { get; set; }
        public PhoneNumberObject[] phoneNumberArray { get; set; }
        public string email { get; set; }
        public string address { get; set; }
        public string city { get; set; }
        public string postalCode { get; set; }
        public string province { get; set; }
        public string country { get; set; }
        public string status { get; set; }
        public List<PetInfo> Pets { get; set; }
        public string imageUrl { get; set; }
        public bool hasHighPriorityNote { get; set; }
        public List<NoteDataObject> notes { get; set; }
        public int[] colorCodes { get; set; }
        public bool NeedUpdate;
        public FormDataCollection[] FormData { get; set; }
        public string Name
        {
            get
            {
                return $"{firstName} {lastName}";
            }
        }

        public string Address
        {
            get
            {
                
                // Each comma part depends on the part before it. The postal code appears only when
                // city is non-empty, and the province only when the postal code is non-empty. For
                // "1 Main", "Town", "A1", "ON", "CA" the result is "1 Main\nTown, A1, ON\nCA".
                // With an empty city it becomes "1 Main\n, ON\nCA".
                return $"{address}\n{city}{(string.IsNullOrEmpty(city) ? "" : $", {postalCode}")}{(string.IsNullOrEmpty(postalCode) ? "" : $", {province}")}\n{country}";
            }
        }

        public string SingleLineAddress
        {
            get
            {
                // The parts are joined by single spaces with no checks, so empty or null parts
                // leave extra spaces.
                return $"{address} {city} {postalCode} {province} {country}"; 
            }
        }

        public bool CanSearchAddress
        {
            get
            {
                // Only the street field is tested, so a city or country alone does not allow a
                // search.
                return !string.IsNullOrEmpty(address);
            }
        }

        public string Phone
        {
            get
            {
                // Null and empty both fall back to "Not available". Email follows the same rule.
                if (!string.IsNullOrEmpty(phone))
                {
                    return phone;
                }
                return "Not available";
            }
        }

        public string Email
        {
            get
            {
                if (!string.IsNullOrEmpty(email))
                {
                    return email;
                }

                return "Not available";

            }
        }

        /// <summary>
        /// Copies the summary fields from this profile. colorCodes is not copied and stays null in
        /// the result. phoneNumberArray is the same array instance, not a copy.
        /// </summary>
        public CustomerContactInfo GetInfo()
        {
            return new CustomerContactInfo()
            {
                id = id,
                firstName = firstName,
                lastName = lastName,
                phone = phone,
                phoneNumberArray = phoneNumberArray,
                email = email,
                imageUrl = imageUrl,
                hasHighPriorityNote = hasHighPriorityNote
            };
        }
    }
}
