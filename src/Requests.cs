/*
 * Defines request records for a list view and a detail view, plus RequestUpdate, which carries a
 * status, assignments and an email flag. type and status are held as strings and converted through
 * PPCDataTypes on every property read, so RequestInfo's title and tag colour, and RequestDetails'
 * Status, Type and TitleDisplay, all follow the string's current value. Each Assignment ties a pet
 * id to an assigned id, while AssignmentData lists id and name pairs for one pet.
 */
using System;
using Xamarin.Forms;

namespace ObteMex
{
    public class RequestInfo
    {
        public int id { get; set; }
        public string type { get; set; }
        public string customerName { get; set; }
        public string datesAndTimesDisplay { get; set; }
        public bool hasHighPriorityNote { get; set; }

        public string DetailDisplay { get { return datesAndTimesDisplay; } }
        /// <summary>
        /// Combines the mapped type label with the customer name, giving "&lt;type label&gt; for
        /// &lt;customerName&gt;".
        /// </summary>
        public string TitleDisplay { get { return string.Format("{0} for {1}", PPCDataTypes.TypeDisplayString(PPCDataTypes.OrderTypeFromstring(type)), customerName); } }
        public Color TagColor { get { return ObraToranionColors.GetColor(PPCDataTypes.OrderTypeFromstring(type)); } }
    }

    public class RequestDataCollection
    {
        /// <summary>
        /// total is a non-nullable int, so a value that is not set reads as 0 rather than null.
        /// </summary>
        public int total;
        public RequestInfo[] items;
    }

    public class RequestDetails
    {
        public int id { get; set; }
        public string type { get; set; }
        public string status { get; set; }
        public DateTime? startDate { get; set; }
        public DateTime? endDate { get; set; }
        public string bookingNumber { get; set; }
        public CustomerContactInfo customer { get; set; }
        public PetInfo[] pets { get; set; }
        public string datesAndTimesDisplay { get; set; }
        public RequestSummary purchaseSummary { get; set; }
        public AssignmentData[] requiredAssignments { get; set; }
        public bool hasHighPriorityNote { get; set; }
        public NoteDataObject[] notes { get; set; }

        public PPCDataTypes.OrderStatus Status { get { return PPCDataTypes.OrderStatusTypeFromstring(status); } }
        public PPCDataTypes.OrderType Type { get { return PPCDataTypes.OrderTypeFromstring(type); } }
        public string TitleDisplay { get { return PPCDataTypes.TypeDisplayString(PPCDataTypes.OrderTypeFromstring(type)); } }
    }

    public class RequestSummary
    {
        public SummaryItem[] items { get; set; }
        /// <summary>
        /// subtotal and total are strings, so this class does no arithmetic on them.
        /// </summary>
        public string subtotal { get; set; }
        public string total { get; set; }
        public LabelValueObject[] taxItems { get; set; }
    }

    public class SummaryItem
    {
        public string[] labelArray { get; set; }
        public string lineTotal { get; set; }
    }

    public class RequestUpdate
    {
        public int id { get; set; }
        public string status { get; set; }
        public Assignment[] assignments { get; set; }
        public bool emailCustomer { get; set; }
    }

    public class Assignment
    {
        public int id { get; set; }
        public int petId { get; set; }
        public int assignedId { get; set; }
    }

    public class AssignmentData
    {
        public int id { get; set; }
        public string description { get; set; }
        public int pet_id { get; set; }
        /// <summary>
        /// data holds id and name pairs for this requirement; note that the pet field is named
        /// pet_id here, while Assignment uses petId.
        /// </summary>
        public AssignmentInfo[] data { get; set; }
    }

    public class AssignmentInfo
    {
        public int id { get; set; }
        public string name { get; set; }
    }

}
