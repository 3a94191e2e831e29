/*
 * Shows a pull-to-refresh list of requests for one order status, reloaded each time the page
 * appears or is pulled. LoadStart hides the content behind the app loading overlay and hands
 * LoadComplete to NetworkCom.GetRequestList as its callback. LoadComplete restores the content,
 * refills the bound collection and toggles the empty-state label.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestsPage : ContentPage
    {
        /// <summary>
        /// Bound once as ItemsSource, so each load clears and refills this same instance and the
        /// list follows its change notifications.
        /// </summary>
        ObservableCollection<RequestInfo> DataList = new ObservableCollection<RequestInfo>();

        /// <summary>
        /// Its string form is sent with every list request, so a page instance lists only this one
        /// status.
        /// </summary>
        PPCDataTypes.OrderStatus ActiveStatus;

        RequestDataCollection netData;

        static RequestsPage _Instance;

        public RequestsPage (PPCDataTypes.OrderStatus status, string title, string iconName)
		{
			InitializeComponent ();
            Title = title;
            IconImageSource = iconName;
            _Instance = this;

            ActiveStatus = status;
            // The title is reused in the empty-state text; a title of Open gives "You don't have
            // any Open requests."
            NoRequestsLabel.Text = string.Format("You don't have any {0} requests.", title);

            RequestList.ItemsSource = DataList;
            RequestList.IsPullToRefreshEnabled = true;
            RequestList.ItemTapped += OnTapped;
            RequestList.Refreshing += OnRefresh;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadStart();
        }

        void ShowLoading(bool loading)
        {
            App.SetLoadingScreen(loading);
            MainContent.IsVisible = !loading;
        }

        void LoadStart(bool showLoad = true)
        {
            ShowLoading(showLoad);
            NetworkCom.GetRequestList(LoadComplete, ActiveStatus.ToString());
        }

        public void LoadComplete(RequestDataCollection data)
        {
            ShowLoading(false);
            netData = data;
            RequestList.IsRefreshing = false;
            DataList.Clear();
            for(int c = 0; c < netData.items.Length; c++)
            {
                DataList.Add(netData.items[c]);
            }
            RefreshDisplay();
        }

        public void OnTapped(object sender, ItemTappedEventArgs args)
        {
            // Clears the row highlight that the tap leaves behind.
            RequestList.SelectedItem = null;
            App.GetAndViewRequestDetails((args.Item as RequestInfo).id);
        }

        public void OnRefresh(object obj, EventArgs args)
        {
            // The list's own spinner is turned off at once, so the full-screen loading overlay
            // shows progress until LoadComplete.
            LoadStart(true);
            RequestList.IsRefreshing = false;
        }

        void RefreshDisplay()
        {
            // Shown only when the refilled list has zero items.
            NoRequestsLabel.IsVisible = DataList.Count < 1;
        }
    }
}
