/*
 * Shows the user's messages, loaded 25 at a time from NetworkCom. It fetches the next page when
 * the last loaded row comes into view and starts over on pull-to-refresh. OnAppearing normally
 * reloads from page 0. If the static NeedDeleteMessage flag was set while a message was open, it
 * instead deletes that message, the one OnTapped remembered, on the server and then from the list.
 * The loadingMessages flag keeps a second page load from starting before the first one completes.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagesPage : ContentPage
    {
        /// <summary>
        /// Set by MessageDetailsPage's Delete: the message opened last is deleted when this page
        /// shows again.
        /// </summary>
        public static bool NeedDeleteMessage = false;

        /// <summary>
        /// Holds the last page received; its nextPage tells ItemAppear whether more pages exist. It
        /// is null until the first load completes.
        /// </summary>
        MessageInfoCollection netData;
        ObservableCollection<MessageInfo> DataList = new ObservableCollection<MessageInfo>();
        MessageInfo openedMessage;
        int pageNum = 0;
        bool loadingMessages;

        public MessagesPage()
        {
            InitializeComponent();
            Title = "Messages";

            MessagesList.ItemsSource = DataList;
            MessagesList.IsPullToRefreshEnabled = true;
            MessagesList.ItemTapped += OnTapped;
            MessagesList.ItemAppearing += ItemAppear;
            MessagesList.Refreshing += OnRefresh;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (NeedDeleteMessage && openedMessage != null)
            {
                NeedDeleteMessage = false;
                MessageInfo info = openedMessage;
                // The list is not reloaded on this path. The row is removed only when the server
                // reports the delete as completed, and the empty label is updated either way.
                NetworkCom.DeleteMessage((bool completed) =>
                {
                    if (completed) DataList.Remove(info);
                    RefreshDisplay();
                }, info.id);
            }
            else
            {
                // The flag is cleared even when no message was opened, so it cannot delete
                // anything on a later return.
                NeedDeleteMessage = false;
                ResetData();
                LoadStart(true);
            }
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
            // Later pages and refreshes pass false, so the list stays visible while the new rows
            // arrive.
            ShowLoading(showLoad);
            loadingMessages = true;
            NetworkCom.GetMessages(LoadComplete, pageNum, 25);
        }

        private void LoadComplete(MessageInfoCollection data)
        {
            ShowLoading(false);
            netData = data;
            loadingMessages = false;
            MessagesList.IsRefreshing = false;

            // Rows are appended, so each page lands below the rows already shown. Only ResetData
            // empties the list before a fresh load.
            for (int c = 0; c < netData.items.Length; c++)
            {
                DataList.Add(netData.items[c]);
            }

            RefreshDisplay();
        }

        private void RefreshDisplay()
        {
            NoMessagesLabel.IsVisible = DataList.Count < 1;
        }

        public void ItemAppear(object obj, ItemVisibilityEventArgs args)
        {
            // More rows are loaded only when all three hold: the row appearing is the last one
            // held, the server gave a next page, and no load is in flight.
            if ((args.Item as MessageInfo) == DataList[DataList.Count - 1] && netData.nextPage.HasValue && !loadingMessages)
            {
                pageNum = netData.nextPage.Value;
                LoadStart(false);
            }
        }

        public void OnTapped(object sender, ItemTappedEventArgs args)
        {
            MessagesList.SelectedItem = null;
            openedMessage = args.Item as MessageInfo;
            // The read mark is sent without waiting, and its result is ignored. The local read
            // flag is left unchanged.
            if (!openedMessage.read)
            {
                NetworkCom.ReadMessage((MessageRead data, bool sucess) => { }, new MessageRead { id = openedMessage.id, read = true });
            }
            App.GetAndViewMessageDetails(openedMessage.id);
        }

        public void OnRefresh(object obj, EventArgs args)
        {
            ResetData();
            LoadStart(false);
        }
    }
}
