/*
 * Holds one booking with its customer, pet, times and notes. From those times it derives the
 * display strings and the check-in and check-out state that the dashboard wrappers read. Every
 * derived value is worked out on each read from the nullable times, so setting start, end or a
 * check time changes the results at once.
 */
using System;
using Xamarin.Forms;


namespace ObteMex
{
    public class BookingData
    {
        public enum BookingTypes { boarding, grooming, training, addons }
        public int id { get; set; }
        public int orderId { get; set; }
        public string type { get; set; }
        public CustomerContactInfo customer { get; set; }
        public PetInfo pet { get; set; }
        public string kennel { get; set; }
        public string service { get; set; }
        public bool hasHighPriorityNote { get; set; }
        public AssignmentInfo assignedUser { get; set; }
        public DateTime? start { get; set; }
        public DateTime? end { get; set; }
        public DateTime? checkedInTime { get; set; }
        public DateTime? checkedOutTime { get; set; }
        public LabelValueObject[] extraDisplayData { get; set; }
        public NoteDataObject[] petNotes { get; set; }
        public NoteDataObject[] bookingNotes { get; set; }
        public NoteDataObject[] customerNotes { get; set; }
        public FormDataCollection[] FormData { get; set; }

        /// <summary>
        /// Each display string passes its nullable time, null included, to
        /// UsefulFunctions.DateTimeToStringConvert.
        /// </summary>
        public string displayString_start { get { return UsefulFunctions.DateTimeToStringConvert(start); } }
        public string displayString_end { get { return UsefulFunctions.DateTimeToStringConvert(end); } }
        public string displayString_checkedIn { get { return UsefulFunctions.DateTimeToStringConvert(checkedInTime); } }
        public string displayString_checkedOut { get { return UsefulFunctions.DateTimeToStringConvert(checkedOutTime); } }

        /// <summary>
        /// Check-in is needed whenever no check-in time is set. Check-out is needed only after
        /// check-in and before a check-out time exists.
        /// </summary>
        public bool NeedsCheckin { get { return !checkedInTime.HasValue; } }
        public bool NeedsCheckout { get { return checkedInTime.HasValue && !checkedOutTime.HasValue; } }
        /// <summary>
        /// A null start or end compares false against DateTime.Now, so a booking missing that time
        /// is never late.
        /// </summary>
        public bool LateCheckin { get { return !checkedInTime.HasValue && DateTime.Now > start; } }
        public bool LateCheckout { get { return !checkedOutTime.HasValue && DateTime.Now > end; } }

    }
}
