/*
 * Shows a check-in dashboard of bookings that are not yet checked in, plus ghost bookings, with a
 * text filter and taps that open detail pages. On appearing, LoadStart asks
 * DashboardDataController.RequestData for data, while pull-to-refresh and the post-ghost-tap
 * refresh use LoadData. Both hand the id lists to LoadComplete, which rebuilds NetData and
 * NetGhostData. FilterList then turns those lists into views, and RefreshDisplay sets visibility
 * from what was rendered. The static canOpenCheckinPage flag is shared by every instance and gates
 * the tap handlers between refreshes.
 */
using Xamarin.Forms;
using System.Collections.Generic;
using static ObteMex.BookingData;
using ObteMex.Views;
using ObteMex.models.dashboard;

namespace ObteMex
{
    public partial class CheckInPage : ContentPage
    {
        /// <summary>
        /// Set true only in RefreshDisplay and false by the view-tap handlers, so a second tap is
        /// ignored until the data has been displayed again.
        /// </summary>
        public static bool canOpenCheckinPage;
        /// <summary>
        /// Set by a ghost tap, so that returning to the page runs fullRefresh. fullRefresh clears
        /// it.
        /// </summary>
        bool refreshOnAppear = false;
        static CheckInPage _Instance;
        BookingTypes _typeFilter;
        #region DisplayCountProperties
        private int displayingCount
        {
            get { return DataDisplayStack.Children.Count; }
        }
        #endregion

        /// <summary>
        /// Holds the unfiltered source for arrivals and ghost entries, so a filter change rebuilds
        /// the views without reloading data.
        /// </summary>
        private List<CheckinDashBoardData> NetData = new List<CheckinDashBoardData>();
        private List<CheckinDashBoardGhostData> NetGhostData = new List<CheckinDashBoardGhostData>();

        string FilterParam = "";

        #region private_funcs
        public CheckInPage(BookingTypes typeFilter, string NoDatastring)
        {
            InitializeComponent();
            _Instance = this;
            NoDataLabel.Text = NoDatastring;
            _typeFilter = typeFilter;
            refreshView.Refreshing += OnRefresh;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // When refreshOnAppear is set, both LoadStart and fullRefresh run. Each one calls back
            // LoadComplete, which clears the lists first, so the second result replaces the first
            // instead of adding to it.
            LoadStart(true);
            if (refreshOnAppear)
            {
                fullRefresh();
            }
        }

        void ShowLoading(bool loading)
        {
            App.SetLoadingScreen(loading);
            MainContent.IsVisible = !loading;
        }

        void LoadStart(bool showLoad = true)
        {
            // Only clears the search bar text. FilterParam itself changes only through
            // OnTextChanged.
            ResetFilter();
            ShowLoading(showLoad);
            DashboardDataController._Instance.RequestData(_typeFilter, LoadComplete);
        }

        public void LoadComplete(List<int> idList, List<string> ghostIdList)
        {
            ShowLoading(false);

            // Cleared so that repeated callbacks never leave duplicate entries.
            NetData.Clear();
            NetGhostData.Clear();

            foreach (int data in idList)
            {
                BookingData bookingData = DashboardDataController._Instance.GetBooking(data);
                // Bookings that already have a checkedInTime are dropped. Ghost bookings below are
                // added with no such check.
                if (!bookingData.checkedInTime.HasValue)
                {
                    NetData.Add(new CheckinDashBoardData(bookingData));
                }
            }

            foreach (string data in ghostIdList)
            {
                GhostBookingData ghostData = DashboardDataController._Instance.GetGhostBooking(data);
                NetGhostData.Add(new CheckinDashBoardGhostData(ghostData));


            }

            // RefreshDisplay reads the children counts of the stacks, so it must run after
            // FilterList has rebuilt them.
            FilterList();
            RefreshDisplay();
        }

        private void RefreshDisplay()
        {

            // Counts only the arrivals rendered after filtering, not expected entries. The search
            // bar is hidden while no arrivals show, unless a search hides them.
            NoDataLabel.IsVisible = (displayingCount < 1);
            FilterSearchBar.IsVisible = !NoDataLabel.IsVisible || !string.IsNullOrEmpty(FilterParam);


            #region CHeckIN
            canOpenCheckinPage = true;

            arrivalsHeader.InitCollapseControls(DataDisplayStack);
            expectedHeader.InitCollapseControls(GhostDataDisplayStack);

            // The two section headers appear only when at least one ghost entry survives the
            // filter. Otherwise the arrivals show without any header.
            bool hasGhost = GhostDataDisplayStack.Children.Count > 0;

            arrivalsHeader.IsVisible = hasGhost;
            expectedHeader.IsVisible = hasGhost;

            GhostDataDisplayStack.IsVisible = hasGhost;
            #endregion
        }

        public async void CheckinInfoViewTapped(CheckinInfoView ciView)
        {
            if (!canOpenCheckinPage)
            {
                return;
            }
            // Cleared before the await, so taps made during the animation are already rejected.
            canOpenCheckinPage = false;
            await ciView.TappAnimation();
            RenmeRenNavController.PushPage(new BookingDetails(ciView.checkInData.dataObj.id));
        }

        public async void CheckinGhostInfoViewTapped(CheckinInfoView ciView)
        {
            if (!canOpenCheckinPage)
            {
                return;
            }
            // Set so that returning from the ghost details page reloads the dashboard.
            refreshOnAppear = true;
            canOpenCheckinPage = false;
            await ciView.TappAnimation();
            canOpenCheckinPage = false;
            RenmeRenNavController.PushPage(new GhostBookingDetails(ciView.checkInGhostData.dataObj));



        }

        public void OnTapped(object sender, ItemTappedEventArgs args)
        {
            // Handles list item taps and, unlike the view-tap handlers, doesn't consult
            // canOpenCheckinPage.
            RenmeRenNavController.PushPage(new BookingDetails((args.Item as CheckinDashBoardData).dataObj.id));
        }

        public void OnRefresh(object obj, System.EventArgs args)
        {
            fullRefresh();
        }

        private void fullRefresh()
        {
            // The pull-to-refresh spinner is dismissed at once because the app-wide loading screen
            // takes over until LoadComplete. The search is cleared, as for any other reload.
            refreshView.IsRefreshing = false;
            refreshOnAppear = false;
            ResetFilter();

            ShowLoading(true);
            DashboardDataController._Instance.LoadData(_typeFilter, LoadComplete);
        }
        #endregion
        //filter

        public void OnTextChanged(object sender, TextChangedEventArgs args)
        {
            // Stores the new text first, because FilterList reads FilterParam.
            FilterParam = args.NewTextValue;
            FilterList();
            RefreshDisplay();
        }

        public void ResetFilter()
        {
            FilterSearchBar.Text = "";
        }

        public void FilterList()
        {
            DataDisplayStack.Children.Clear();
            GhostDataDisplayStack.Children.Clear();

            for (int i = 0; i < NetData.Count; i++)
            {
                CheckinDashBoardData cData = NetData[i];

                // Matches when either the customer text or the booking date display contains the
                // filter, ignoring case. For example, "smi" matches "Smith". An empty filter keeps
                // every entry.
                if (string.IsNullOrEmpty(FilterParam) || cData.CustomerText.ToLower().Contains(FilterParam.ToLower())
                    || cData.bookingDateDisplay.ToLower().Contains(FilterParam.ToLower())
                )
                {
                    DataDisplayStack.Children.Add(new CheckinInfoView(cData, CheckinInfoViewTapped));
                }
            }


            #region GhostData
            for (int i = 0; i < NetGhostData.Count; i++)
            {
                CheckinDashBoardGhostData cData = NetGhostData[i];

                if (string.IsNullOrEmpty(FilterParam) || cData.CustomerText.ToLower().Contains(FilterParam.ToLower())
                    || cData.bookingDateDisplay.ToLower().Contains(FilterParam.ToLower())
                )
                {

                    // Ghost views get the ghost tap handler, which also arranges a reload when the
                    // page appears again.
                    GhostDataDisplayStack.Children.Add(new CheckinInfoView(cData, CheckinGhostInfoViewTapped));
                }
            }

            #endregion
        }

    }
}
