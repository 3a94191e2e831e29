/*
 * Shows the checked-in bookings still waiting for checkout, narrowed by a search text, and below
 * them the bookings already checked out, with a separator on the first of those. Each appearance
 * calls RequestData and each pull-to-refresh calls LoadData on the shared DashboardDataController,
 * and both pass LoadComplete as the callback. LoadComplete sorts the returned ids into NetData and
 * CheckedOutToday, then fills DataList, the list view's bound source. Typing in the search only
 * reruns FilterList over NetData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CheckOutPage : ContentPage
	{
        /// <summary>
        /// Holds the page built most recently; each constructor call overwrites it.
        /// </summary>
        private static CheckOutPage _Instance;

        private BookingData.BookingTypes _typeFilter;

        /// <summary>
        /// NetData keeps the unfiltered bookings waiting for checkout, and DataList is rebuilt from
        /// it on every filter pass.
        /// </summary>
        private List<CheckoutDashBoardData> NetData = new List<CheckoutDashBoardData>();
        private ObservableCollection<CheckoutDashBoardData> DataList = new ObservableCollection<CheckoutDashBoardData>();
        private List<CheckoutDashBoardData> CheckedOutToday = new List<CheckoutDashBoardData>();

        private string FilterParam = "";

        public CheckOutPage (BookingData.BookingTypes typeFilter, string NoDatastring)
        {
            InitializeComponent ();
            _Instance = this;

            NoDataLabel.Text = NoDatastring;

            _typeFilter = typeFilter;
            DataDisplayList.ItemsSource = DataList;
            DataDisplayList.IsPullToRefreshEnabled = true;

            DataDisplayList.ItemTapped += OnTapped;
            DataDisplayList.Refreshing += OnRefresh;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadStart();
        }

        private void ShowLoading(bool loading)
        {
            App.SetLoadingScreen(loading);
            MainContent.IsVisible = !loading;
        }

        private void LoadStart(bool showLoad = true)
        {
            ResetFilter();

            ShowLoading(showLoad);
            DashboardDataController._Instance.RequestData(_typeFilter, LoadComplete);
        }

        public void LoadComplete(List<int> idList, List<string> ghostIdList)
        {
            ShowLoading(false);

            NetData.Clear();
            CheckedOutToday.Clear();

            // Bookings without a check-in time are skipped. Every other booking goes into one of
            // the two lists or is dropped.
            foreach(int id in idList)
            {
                BookingData booking = DashboardDataController._Instance.GetBooking(id);

                if(booking.checkedInTime != null)
                {
                    // A checked-in booking with no end is kept.
                    if(booking.end?.Date != DateTime.Now.Date)
                    {
                        // A booking that ends on a later day is dropped while its end is still
                        // ahead. One that ended yesterday at 18:00 is kept as overdue, and so is
                        // any booking that ends today.
                        if (DateTime.Now <= booking.end)
                            continue;
                    }

                    if(booking.checkedOutTime == null)
                    {
                        NetData.Add(new CheckoutDashBoardData(booking));
                    }
                    else
                        CheckedOutToday.Add(new CheckoutDashBoardData(booking));
                }
            }

            // FilterList clears DataList first, so the checked-out entries must be appended after
            // it.
            FilterList();

            for(int i = 0; i < CheckedOutToday.Count; i++)
            {
                // Only index 0 gets the flag, so the checked-out group starts with a single
                // separator.
                CheckedOutToday[i].ShowCheckoutSeperator = i == 0;
                DataList.Add(CheckedOutToday[i]);
            }

            RefreshDisplay();
        }

        private void RefreshDisplay()
        {
            // The search bar hides with the empty label, so an empty list shows no search box.
            NoDataLabel.IsVisible = DataList.Count < 1;
            FilterSearchBar.IsVisible = !NoDataLabel.IsVisible;
        }


        public void OnTapped(object sender, ItemTappedEventArgs args)
        {
            // Clearing the selection lets the same row be tapped again.
            DataDisplayList.SelectedItem = null;
            RenmeRenNavController.PushPage(new BookingDetails((args.Item as CheckoutDashBoardData).dataObj.id));
        }

        public void OnRefresh(object obj, EventArgs args)
        {
            // Stops the pull spinner at once; the app loading screen stands in while LoadData
            // runs. The search is cleared, as for any other reload.
            DataDisplayList.IsRefreshing = false;
            ResetFilter();
            DataList.Clear();

            ShowLoading(true);
            DashboardDataController._Instance.LoadData(_typeFilter, LoadComplete);

        }

        public void OnTextChanged(object sender, TextChangedEventArgs args)
        {
            FilterParam = args.NewTextValue;
            FilterList();
        }

        public void ResetFilter()
        {
            FilterSearchBar.Text = "";
        }

        public void FilterList()
        {
            DataList.Clear();


            for(int i = 0; i < NetData.Count; i++)
            {
                CheckoutDashBoardData checkout = NetData[i];

                // The match ignores case and looks at the customer and booking date text, and an
                // empty search keeps every row.
                if(string.IsNullOrEmpty(FilterParam)
                   || checkout.CustomerText.ToLower().Contains(FilterParam.ToLower())
                   || checkout.bookingDateDisplay.ToLower().Contains(FilterParam.ToLower()))
                {
                    DataList.Add(checkout);
                }
            }
        }

    }
}
