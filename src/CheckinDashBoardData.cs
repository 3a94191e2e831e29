/*
 * Wraps a booking for the check-in list and marks it overdue once the expected arrival time has
 * passed, tinting its background red.
 */
using System;
using Xamarin.Forms;

namespace ObteMex
{
    public class CheckinDashBoardData : DashboardData
    {
        public CheckinDashBoardData(BookingData data):base(data)
        {
        }

        /// <summary>
        /// This has the same name as the base bgColor, so it hides that property rather than
        /// overriding it. Only code that reads this type sees the red tint.
        /// </summary>
        public Color bgColor
        {
            get
            {
                return overDue ? ObraToranionColors.pp_LateRed : DefaultColor;
            }
        }
        public string bookingDateDisplay
        {
            get
            {
                return $"Expected Arrival\n{dataObj.displayString_start}";
            }
        }

        public bool overDue
        {
            get
            {
                return DateTime.Now > dataObj.start;
            }
        }
    }
}
