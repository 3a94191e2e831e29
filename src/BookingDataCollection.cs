/*
 * Holds the bookings together with the expected entries, which are GhostBookingData.
 */
namespace ObteMex
{
	public class BookingDataCollection
	{
		public BookingData[] items { get; set; }
		public GhostBookingData[] expectedItems { get; set; }
	}
}
