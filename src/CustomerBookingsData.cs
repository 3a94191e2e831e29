/*
 * Holds one customer's bookings and fetches them only when the customer id changes or a refresh is
 * forced; the latest callback runs once data arrives.
 */
namespace ObteMex{
	public class CustomerBookingsData{
		public int id;
		public CustomerBookingCollection data;
		private CustomerBookingsPage.CustomerBookingsDataLoadedDelegate _OnLoadComplete;


		public CustomerBookingsData()
		{
		}
		
		public void InitLoadData(int customerId, CustomerBookingsPage.CustomerBookingsDataLoadedDelegate OnLoadComplete, bool forceRefresh = false){
			_OnLoadComplete = OnLoadComplete;
			if (id != customerId || forceRefresh){
				id = customerId;
				// An answer for a customer that is no longer the current one is dropped.
				NetworkCom.GetCustomerBookings((netData) => { if (id == customerId) DataLoaded(netData); }, id);
			} else {
				// While data is still null, nothing fires here, so the new callback waits for a
				// fetch answer.
				if (data != null){
					OnLoadComplete();
				}
			}
		}
		
		private void DataLoaded(CustomerBookingCollection netData){
			data = netData;
			_OnLoadComplete();
		}
	}
}
