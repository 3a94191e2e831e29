/*
 * Caches bookings and expected ("ghost") bookings fetched by NetworkCom.GetDashboardData, keyed by
 * id and by indexKey. For each booking-type filter it keeps the id lists from that filter's last
 * load. RequestData serves the cached lists only when the filter is the one loaded last and
 * ForceLoad is off; otherwise LoadData clears that filter's lists and fetches again. Entries from
 * earlier loads stay in the booking dictionaries, so GetBooking can still find them. Callers share
 * the static _Instance.
 */
using System.Collections.Generic;
namespace ObteMex
{
    public class DashboardDataController
    {
        public static DashboardDataController _Instance = new DashboardDataController();
        /// <summary>
        /// One-shot flag: setting it makes the next RequestData fetch, and RequestData resets it.
        /// </summary>
        public static bool ForceLoad = false;
        /// <summary>
        /// Only the most recently loaded filter counts as cached, so requesting A, then B, then A
        /// fetches A twice.
        /// </summary>
        private BookingData.BookingTypes LoadedDataType;

        private Dictionary<int, BookingData> Bookings = new Dictionary<int, BookingData>();
        private Dictionary<BookingData.BookingTypes, List<int>> IndexedIdList = new Dictionary<BookingData.BookingTypes, List<int>>();

        private Dictionary<string, GhostBookingData> GhostBookings = new Dictionary<string, GhostBookingData>();
        private Dictionary<BookingData.BookingTypes, List<string>> IndexedGhostIdList = new Dictionary<BookingData.BookingTypes, List<string>>();

        public DashboardDataController()
        {
        }


        /// <summary>
        /// Throws KeyNotFoundException for an id never loaded.
        /// </summary>
        public BookingData GetBooking(int id)
        {
            return Bookings[id];
        }
        public GhostBookingData GetGhostBooking(string id)
        {
            return GhostBookings[id];
        }

        /// <summary>
        /// Scans every cached ghost, including those from earlier loads and other filters.
        /// </summary>
        public List<GhostBookingData> GetGhostBookingsWithOrderid(int orderId)
        {
            List<GhostBookingData> res = new List<GhostBookingData>();
            foreach (var ghost in GhostBookings.Values)
            {
                if (ghost.orderId == orderId)
                {
                    res.Add(ghost);
                }
            }
            return res;
        }

        public void UpdateBooking(BookingData bookingData)
        {
            if (Bookings.ContainsKey(bookingData.id))
            {
                Bookings[bookingData.id] = bookingData;
            }
            else
            {
                Bookings.Add(bookingData.id, bookingData);
            }
        }
        public void UpdateGhostBooking(GhostBookingData bookingData)
        {
            if (GhostBookings.ContainsKey(bookingData.indexKey))
            {
                GhostBookings[bookingData.indexKey]= bookingData;
            }
            else
            {
                GhostBookings.Add(bookingData.indexKey, bookingData);
            }
        }

        public delegate void DataLodedDelegate(List<int> idList, List<string> ghostIdList);
        /// <summary>
        /// Fetches when ForceLoad is set, when the filter was never loaded, or when another filter
        /// was loaded last. Otherwise it calls back at once with the cached lists.
        /// </summary>
        public void RequestData(BookingData.BookingTypes filter, DataLodedDelegate onLoaded)
        {
            if (ForceLoad||!IndexedIdList.ContainsKey(filter)||filter!=LoadedDataType)
            {
                ForceLoad = false;
                LoadData(filter, onLoaded);
            }
            else
            {
                onLoaded.Invoke(IndexedIdList[filter],IndexedGhostIdList[filter]);
            }
        }
       
        /// <summary>
        /// The filter's lists are cleared in place before the fetch. A caller still holding them
        /// from an earlier callback sees them empty until the response fills them again.
        /// </summary>
        public void LoadData(BookingData.BookingTypes filter, DataLodedDelegate onLoaded)
        {
            if (!IndexedIdList.ContainsKey(filter))
            {
                IndexedIdList.Add(filter, new List<int>());
            }
            else
            {
                IndexedIdList[filter].Clear();
            }

            if (!IndexedGhostIdList.ContainsKey(filter))
            {
                IndexedGhostIdList.Add(filter, new List<string>());
            }
            else
            {
                IndexedGhostIdList[filter].Clear();
            }


            // Recorded before the response arrives.
            LoadedDataType = filter;

            // The filter's enum name is passed as the request argument. The callback merges each
            // item into the dictionaries and appends its key to this filter's lists.
            NetworkCom.GetDashboardData(data =>
            {
                foreach (var item in data.items)
                {
                    UpdateBooking(item);
                    IndexedIdList[filter].Add(item.id);
                }
                foreach (var ghost in data.expectedItems)
                {
                    UpdateGhostBooking(ghost);
                    IndexedGhostIdList[filter].Add(ghost.indexKey);
                }
               
                // The callback receives the same list instances kept in the indexes, not copies.
                onLoaded.Invoke(IndexedIdList[filter],IndexedGhostIdList[filter]);
            }, filter.ToString());
        }
         

         
    }

  
}
