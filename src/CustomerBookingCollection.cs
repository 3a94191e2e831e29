/*
 * A customer's bookings, split into recent, upcoming and pending arrays.
 */
namespace ObteMex
{
	public class CustomerBookingCollection
	{
		public BookingData[] recent { get; set; }
		public BookingData[] upcoming { get; set; }
		public BookingData[] pending { get; set; }
    }
}
