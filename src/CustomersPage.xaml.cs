/*
 * Shows a searchable customer list that loads 25 customers per page and adds the next page as the
 * user scrolls. The constructor binds DataList to the list view, hooks tap and scroll events, and
 * starts the first load. LoadStart sends the request and LoadComplete appends the reply.
 * ItemAppear fetches the next page when the last row comes into view. A search clears the list and
 * starts again from page zero.
 */
using System;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
    public partial class CustomersPage : ContentPage
    {
        /// <summary>
        /// The latest page reply; ItemAppear reads its nextPage and RefreshDisplay reads its total.
        /// </summary>
        private CustomerContactInfoCollection netData;
        /// <summary>
        /// Set while a request is pending, so scrolling does not start a second page load.
        /// </summary>
        private bool loadingCustomers = false;
        private int requestNum = 0;


        public CustomersPage()
        {
            InitializeComponent();

            Title = "Customers";

            CustomerList.ItemsSource = DataList;
            CustomerList.ItemTapped += OnTapped;
            CustomerList.ItemAppearing += ItemAppear;

            LoadStart();
        }

        private void ShowLoading(bool loading)
        {
            App.SetLoadingScreen(loading);
            MainContent.IsVisible = !loading;
        }


        private void LoadStart(bool showLoad = true)
        {
            loadingCustomers = true;

            ShowLoading(showLoad);
            // Pages are requested 25 at a time; LoadComplete runs as the callback, for the latest
            // request only, so a page still loading when a new search starts is dropped.
            int request = ++requestNum;
            NetworkCom.GetCustomerList((data) =>
            {
                if (request == requestNum)
                {
                    LoadComplete(data);
                }
            }, (int)pageNum, searchParam, 25);
        }

        private void LoadComplete(CustomerContactInfoCollection data)
        {
            // Runs on every reply, so a first load with a full-screen spinner and a silent
            // next-page load both end with the content visible.
            ShowLoading(false);
            netData = data;
            loadingCustomers = false;

            for (int c = 0; c < netData.items.Length; c++)
            {
                DataList.Add(netData.items[c]);
            }

            RefreshDisplay();
        }

        public void ItemAppear(object obj, ItemVisibilityEventArgs args)
        {
            // Only the last row triggers a load, and only when the server reported a next page and
            // nothing is pending.
            if ((args.Item as CustomerContactInfo) == DataList[DataList.Count - 1] && netData.nextPage.HasValue && loadingCustomers == false)
            {
                pageNum = netData.nextPage;
                // Passing false keeps the current rows visible while the next page is added below
                // them.
                LoadStart(false);
            }
        }

        public void OnTapped(object sender, ItemTappedEventArgs args)
        {
            CustomerList.SelectedItem = null;
            App.ViewCustomerProfile((args.Item as CustomerContactInfo).id, false);
        }

        private void RefreshDisplay()
        {
            NoCustomersLabel.IsVisible = DataList.Count < 1;

            if (netData != null)
            {
                PageLabel.Text = $"Showing {DataList.Count} of {netData.total}";
            }
        }

        #region Search Data
        private int? pageNum = 0;
        private ObservableCollection<CustomerContactInfo> DataList = new ObservableCollection<CustomerContactInfo>();

        private string searchParam = "";

        public void OnTextChanged(object sender, TextChangedEventArgs args)
        {
            searchParam = args.NewTextValue;

            // Clearing the box reloads the full list at once; other typing only stores the text
            // until search is pressed.
            if (args.NewTextValue.Length == 0 && args.NewTextValue != args.OldTextValue)
            {
                StartSearch();
            }
        }

        public void OnSearchButtonPressed(object sender, EventArgs args)
        {
            StartSearch();
        }

        public void StartSearch()
        {
            // Resetting the page and clearing the rows makes the results replace the old list
            // instead of being appended to it.
            pageNum = 0;
            DataList.Clear();
            LoadStart();
        }
        #endregion
    }
}
