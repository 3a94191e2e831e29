/*
 * Shows one customer's bookings of a single kind (recent, upcoming or pending), which is chosen
 * when the page is built. Each time the page appears, and on each pull-to-refresh, it hides its
 * content behind the app loading screen and asks the shared CustomerBookingsData to load data for
 * the customer id. The InitLoadComplete callback then rebuilds the bound ObservableCollection from
 * the array that matches the filter. Tapping a row opens request details for pending entries and
 * booking details otherwise.
 */
using System;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace ObteMex
{
	public partial class CustomerBookingsPage : ContentPage
	{
		public enum TypeFilter {recent, upcoming, pending}

		private static CustomerBookingsPage _Instance;

		TypeFilter _typeFilter;
		int _cusId;

        /// <summary>
        /// Static, so every instance of this page shares one data holder and reads from its data
        /// field.
        /// </summary>
        private static CustomerBookingsData LoadedData = new CustomerBookingsData();

		ObservableCollection<CustomerBookingData> DataList = new ObservableCollection<CustomerBookingData>();

		public CustomerBookingsPage (int customerId, TypeFilter filter, string NoDatastring)
		{
			InitializeComponent ();

			_Instance = this;
			NoDataLabel.Text = NoDatastring;

			_typeFilter = filter;
			_cusId = customerId;
			DataDisplayList.ItemsSource = DataList;
			DataDisplayList.IsPullToRefreshEnabled = true;
			DataDisplayList.ItemTapped += OnTapped;
			DataDisplayList.Refreshing += OnRefresh;
        }

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			InitLoad ();
		}

		void ShowLoading(bool loading)
		{
			App.SetLoadingScreen (loading);
			MainContent.IsVisible = !loading;
		}

		#region Server Call methods

		void InitLoad()
		{
            ShowLoading(true);
            LoadedData.InitLoadData(_cusId, InitLoadComplete, true);
		}

        public delegate void CustomerBookingsDataLoadedDelegate();

        void InitLoadComplete()
        {
            ShowLoading(false);
            DataList.Clear();
            // The array chosen for the filter must be non-null here, because foreach dereferences
            // it.
            foreach (BookingData data in GetListData(_typeFilter))
            {
                DataList.Add(new CustomerBookingData(data));
            }

            RefreshDisplay();
        }

        /// <summary>
        /// Maps the filter to the matching array of LoadedData.data; any value outside the three
        /// enum members leaves the result null.
        /// </summary>
        BookingData[] GetListData(TypeFilter filter)
        {
            BookingData[] returnData = null;

            switch (filter)
            {
                case TypeFilter.recent:
                    returnData = LoadedData.data.recent;
                    break;

                case TypeFilter.upcoming:
                    returnData = LoadedData.data.upcoming;
                    break;

                case TypeFilter.pending:
                    returnData = LoadedData.data.pending;
                    break;
            }

            return returnData;
        }

        #endregion

		void RefreshDisplay()
		{
			// With zero items the label is visible; with one or more it is hidden.
			NoDataLabel.IsVisible = DataList.Count < 1;
		}

		public void OnTapped(object sender, ItemTappedEventArgs args)
		{
			DataDisplayList.SelectedItem = null;
			var data = args.Item as CustomerBookingData;

			// Pending entries are opened by orderId through App, and the others are opened by id
			// on a pushed BookingDetails page.
			if (_typeFilter == TypeFilter.pending) {
				App.GetAndViewRequestDetails(data.dataObj.orderId);
			}
			else{
				RenmeRenNavController.PushPage (new BookingDetails (data.dataObj.id));
			}
		}

		public void OnRefresh(object obj, EventArgs args)
		{
			// Stops the pull spinner at once, because the app loading screen covers the page while
			// the data reloads.
			DataDisplayList.IsRefreshing = false;
			DataList.Clear ();
			ShowLoading (true);
            LoadedData.InitLoadData(_cusId, InitLoadComplete, true);
        }
	}
}
