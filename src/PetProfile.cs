/*
 * Holds a pet's full profile, including owner, extra and emergency contacts, vets, notes and form
 * data. It reduces the profile to the PetInfo summary that bookings carry.
 */
using System.Collections.Generic;

namespace ObteMex
{
    public class PetProfile
    {
        public int id { get; set; }
        public int customerId { get; set; }
        public string customerName { get; set; }
        public CustomerContactInfo customerInfo { get; set; }
        public string name { get; set; }
        public string species { get; set; }
        public string breed { get; set; }
        public string color { get; set; }
        public string sex { get; set; }
        public string birthday { get; set; }
        public string status { get; set; }
        public string imageUrl { get; set; }
        public bool hasHighPriorityNote { get; set; }
        public List<NoteDataObject> notes { get; set; }
        public int[] colorCodes { get; set; }
        public ContactInfo additionalContact { get; set; }
        public ContactInfo[] emergencyContacts { get; set; }
        public ContactInfo[] vets { get; set; }
        public bool NeedUpdate;
        public FormDataCollection[] FormData { get; set; }


        /// <summary>
        /// Copies only id, name, species, imageUrl and the priority flag into the summary.
        /// colorCodes is not copied and stays null in the result.
        /// </summary>
        public PetInfo GetInfo()
        {
            return new PetInfo()
            {
                id = id,
                name = name,
                species = species,
                imageUrl = imageUrl,
                hasHighPriorityNote = hasHighPriorityNote
            };
        }
    }
}
