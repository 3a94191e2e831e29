/*
 * Wraps a booking for a customer's list and adds an expected-arrival text built from the formatted
 * start time.
 */
using Xamarin.Forms;

namespace ObteMex
{
	public class CustomerBookingData : DashboardData
	{
        public CustomerBookingData(BookingData data) : base(data)
        {


        }
        public string bookingDateDisplay
        {
            get
            {
                return $"Expected Arrival\n{dataObj.displayString_start}";
            }
        }
    }
}
