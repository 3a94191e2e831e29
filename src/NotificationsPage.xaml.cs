/*
 * Lists notifications page by page from NetworkCom, 25 per request. The list reloads from the
 * start each time the page appears or is pulled to refresh, and the next page is fetched when the
 * last row held comes into view. Tapping a row marks an unread item as read, locally and on the
 * server, before opening its details. OnDelete removes an item on the server and, on success, from
 * the list.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : ContentPage
    {
        NotificationDataCollection netData;
        ObservableCollection<NofiticationInfo> DataList = new ObservableCollection<NofiticationInfo>();
        int pageNum = 0;
        /// <summary>
        /// Set from the start of a request until its LoadComplete runs. It stops ItemAppear from
        /// requesting another page while one is loading.
        /// </summary>
        bool loadingNotifications;

        public NotificationsPage()
        {
            InitializeComponent();
            Title = "Notifications";

            NotificationsList.ItemsSource = DataList;
            NotificationsList.IsPullToRefreshEnabled = true;
            NotificationsList.ItemTapped += OnTapped;
            NotificationsList.ItemAppearing += ItemAppear;
            NotificationsList.Refreshing += OnRefresh;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloads from page 0 each time, so read marks are current when coming back.
            ResetData();
            // This first load shows the full loading screen and hides MainContent until
            // LoadComplete runs.
            LoadStart(true);
        }

        private void ShowLoading(bool loading)
        {
            App.SetLoadingScreen(loading);
            MainContent.IsVisible = !loading;
        }

        private void ResetData()
        {
            pageNum = 0;
            DataList.Clear();
        }

        private void LoadStart(bool showLoad = true)
        {
            // The loading screen and MainContent are toggled together. LoadComplete always turns
            // both back to the content.
            ShowLoading(showLoad);
            loadingNotifications = true;
            NetworkCom.GetNotifications(LoadComplete, pageNum, 25);
        }

        private void LoadComplete(NotificationDataCollection data)
        {
            ShowLoading(false);
            netData = data;
            loadingNotifications = false;
            NotificationsList.IsRefreshing = false;

            for (int c = 0; c < netData.items.Length; c++)
            {
                DataList.Add(netData.items[c]);
            }

            RefreshDisplay();
        }

        private void RefreshDisplay()
        {
            // The empty-state label shows whenever no rows are held, for example after a refresh
            // returns nothing or the last row is deleted.
            NoNotificationsLabel.IsVisible = DataList.Count < 1;
        }

        public void ItemAppear(object obj, ItemVisibilityEventArgs args)
        {
            // More rows are fetched only when all three hold: the row appearing is the last one
            // held, the server gave a next page, and no load is running.
            if ((args.Item as NofiticationInfo) == DataList[DataList.Count - 1] && netData.nextPage.HasValue && !loadingNotifications)
            {
                pageNum = netData.nextPage.Value;
                LoadStart(false);
            }
        }

        public void OnTapped(object sender, ItemTappedEventArgs args)
        {
            NotificationsList.SelectedItem = null;
            NofiticationInfo info = args.Item as NofiticationInfo;
            // read is numeric, and 1 means read. The local item changes before the server call, so
            // the row counts as read even if the update fails. The server's reply is ignored.
            if (info.read != 1)
            {
                info.read = 1;
                NetworkCom.UpdateNotification((NofiticationInfo data, bool sucess) => { }, info);
            }
            App.ViewNotificationDetails(info.id);
        }

        public void OnRefresh(object obj, EventArgs args)
        {
            ResetData();
            LoadStart(false);
        }

        public void OnDelete(object sender, EventArgs e)
        {
            // The notification arrives as the MenuItem's CommandParameter, so each row's menu item
            // must carry its row's item.
            NofiticationInfo info = ((MenuItem)sender).CommandParameter as NofiticationInfo;

            NetworkCom.DeleteNotification((bool completed) =>
            {
                // Only a completed delete removes the row. On failure the row stays and an alert
                // is shown without being awaited.
                if (completed) DataList.Remove(info);
                else
                {
                    DisplayAlert("Delete Notification Failed", "Couldn't communicate with server. Please try again later.", "OK");
                }
                RefreshDisplay();
            }, info);
        }
    }
}
