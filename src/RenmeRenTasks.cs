/*
 * Models tasks and turns their fields into display strings, colours and visibility flags for a
 * list. Most display properties branch on complete: a finished task shows its completion date and
 * who completed it, while an open task shows its due date and assignee. overDue compares dueDate
 * with the current clock on each read, so the "Past " prefix and the red background can change
 * over time without any field changing. RenmeRenTask adds a JObject plus an id and type for the
 * item it is linked to.
 */
using System;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace ObteMex
{
    public class RenmeRenTask : RenmeRenTaskInfo
    {
        public JObject linkedObject { get; set; }

        public string linkedType { get; set; }

        public int? linkedId { get; set; }
    }

    public class RenmeRenTaskCollection
    {
        public int? total;
        public int? prevPage;
        public int? nextPage;
        public RenmeRenTaskInfo[] items { get; set; }
    }

    public class RenmeRenTaskInfo
    {
        public int id { get; set; }

        public string title { get; set; }

        public string detail { get; set; }

        public string priority { get; set; }

        public DateTime? dueDate { get; set; }

        public DateTime? completedAt { get; set; }

        public bool complete { get; set; }

        public StaffInfo assignedTo { get; set; }

        public StaffInfo completedBy { get; set; }

        public ImageSource image {
            get {
                // The comparison is exact and case-sensitive, so "High" or "HIGH" gives no icon;
                // every value other than "high" yields null.
                if (priority == "high")
                    return ImageSource.FromFile("icon_important.png");
                else
                    return null;
            }
        }

        public string displayText
        {
            get
            {
                return String.Format("{0}\n{1}", title, detail);
            }
        }

        public string dateDisplay
        {
            get
            {
                if (complete)
                    return completedAtDisplay;
                return dueDateDisplay;
            }
        }

        public string dueDateDisplay
        {
            get
            {
                // Argument 1 is placed first in the format string, so an overdue open task reads
                // "Past Due: <date>" and any other task reads "Due: <date>". With no dueDate the
                // result is null, not an empty string.
                if (dueDate != null)
                    return string.Format("{1}Due: {0}", stringDisplay_dueDate, overDue && !complete ? "Past " : "");
                return null;
            }
        }

        public string completedAtDisplay
        {
            get
            {
                // A null completedAt shows "Completed: N/A", and the converter is not called in
                // that case.
                return string.Format("Completed: {0}", completedAt != null ? stringDisplay_completedAt : "N/A");
            }
        }

        string stringDisplay_dueDate
        {
            get
            {
                return UsefulFunctions.DateTimeToStringConvert(dueDate);
            }
        }

        string stringDisplay_completedAt
        {
            get
            {
                return UsefulFunctions.DateTimeToStringConvert(completedAt);
            }
        }

        public bool overDue {
            get
            {
                // A null dueDate is never overdue. Otherwise the task becomes overdue once the
                // local time passes dueDate; for example, a task due at 09:00 and read at 09:01 is
                // overdue.
                return dueDate != null ? DateTime.Now > dueDate : false;
            }
        }

        public Color bgColor {
            get
            {
                return overDue && !complete ? ObraToranionColors.pp_Red : Color.Default;
            }
        }

        public bool listDisplayVisible
        {
            get
            {
                return complete ? completedByVisible : assignedVisible;
            }
        }

        public string listDisplay
        {
            get
            {
                // Branches on complete the same way listDisplayVisible does, so the label shown
                // and its visibility come from the same person field.
                return complete ? completedBydisplay : assignedDisplay;
            }
        }

        public bool assignedVisible { get { return assignedTo != null; } }
        
        public string assignedDisplay
        {
            get
            {
                return string.Format("Assigned To: {0}", assignedVisible ? assignedTo.name : "");
            }
        }

        public bool completedByVisible { get { return completedBy != null; } }
        
        public string completedBydisplay
        {
            get
            {
                return string.Format("Completed By: {0}", completedByVisible ? completedBy.name : "");
            }
        }
    }
}
