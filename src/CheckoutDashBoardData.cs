/*
 * Wraps a booking for the check-out list. It shows the expected departure until check-out and the
 * recorded departure after it, and turns the row red when departure is past and no check-out is
 * recorded.
 */
using System;
using Xamarin.Forms;

namespace ObteMex
{
    public class CheckoutDashBoardData : DashboardData
    {
        public CheckoutDashBoardData(BookingData data):base(data)
        {
            ShowCheckoutSeperator = false;
        }

        public Color bgColor
        {
            get
            {
                return overDue? ObraToranionColors.pp_LateRed: DefaultColor;
            }
        }

		public string bookingDateDisplay
        {
            get
            {
                // NeedsCheckout is false both after check-out and before check-in. In either case
                // this branch shows the Departed text with the converted checked-out time.
                if (dataObj.NeedsCheckout)
                {
                    return $"Expected Depature\n{dataObj.displayString_end}";
                }
                else
                {
                    return $"Departed\n{dataObj.displayString_checkedOut}";
                }
            }
        }

        public bool ShowCheckoutSeperator { get; set; }

        public bool overDue
        {
            get
            {
                // Once a check-out time exists the booking is never overdue. Before that, it is
                // overdue when now is after end, and a null end gives false.
                return !dataObj.checkedOutTime.HasValue ? DateTime.Now > dataObj.end : false;
            }
        }
    }
}
