/*
 * Wraps a booking for the guest list and exposes its kennel as the location text.
 */
namespace ObteMex
{
    public class GuestDashboardData : DashboardData
    {
        public GuestDashboardData(BookingData data) : base(data)
        {
            
        }

        public string LocationText
        {
            get
            {
                return dataObj.kennel;
            }
        }
    }
}
