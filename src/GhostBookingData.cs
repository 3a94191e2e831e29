/*
 * Describes an expected entry, held as expectedItems next to real bookings, with its own formatted
 * start and end strings.
 */
using System;

namespace ObteMex
{
    public class GhostBookingData
    {
        public string indexKey
        {
            get
            {
                // Joins the ghost type, id and pet id. Type "X", id 7 and pet id 3 give "X_7_3".
                // pet must be set.
                return $"{ghostBookingType}_{id}_{pet.id}";
            }
        }
        public int id { get; set; }
        public string ghostBookingType { get; set; }
        public int orderId { get; set; }
        public string type { get; set; }
        public string service { get; set; }
        public CustomerContactInfo customer { get; set; }
        public PetInfo pet { get; set; }
        public PetInfo[] pets { get; set; }
        public DateTime? start { get; set; }
        public DateTime? end { get; set; }

        public string displayString_start { get { return UsefulFunctions.DateTimeToStringConvert(start); } }
        public string displayString_end { get { return UsefulFunctions.DateTimeToStringConvert(end); } }
    }
}
