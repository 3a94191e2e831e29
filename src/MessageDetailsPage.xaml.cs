/*
 * Shows one fetched message. LoadData shows the loading screen and starts a network fetch; the
 * callback either fills the page or pops it on failure, then hides the loading screen. The body is
 * rendered as HTML in a web view, and later navigations inside it are cancelled. Reply prefills a
 * message to the sender, and Delete sets a flag on MessagesPage before returning.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using static ObteMex.MessagesPage;
using static ObteMex.NetworkCom;
using Xamarin.Essentials;

namespace ObteMex {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageDetailsPage : ContentPage {
        /// <summary>
        /// Set by DisplayData; OnReply takes the sender, subject and id from it.
        /// </summary>
        private MessageData _netData;

        public MessageDetailsPage()
        {
            InitializeComponent();
            Title = "Message";

            ShowLoading(true);
            RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.Reply, OnReply);
            RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.Delete, OnDelete);
        }
        private void ShowLoading(bool loading) {
            App.SetLoadingScreen(loading);
            MainContent.IsVisible = !loading;
        }

        public void LoadData(int messageId) {
            ShowLoading(true);

            NetworkCom.GetMessage(DataLoaded, messageId);
        }
        /// <summary>
        /// The loading screen is hidden on both paths, so a failed fetch does not leave it up after
        /// the page is popped.
        /// </summary>
        private void DataLoaded(MessageData data, bool success) {
            if(success) {
                DisplayData(data);
            } else {
                RenmeRenNavController.PopPage();
            }
            ShowLoading(false);
        }
        private void DisplayData(MessageData data) {
            _netData = data;

            FromLabel.Text = $"From: {_netData.fromName}";
            SubjectLabel.Text = $"Subject: {_netData.subject}";

            // On iOS the cancel handler is attached only after the first navigation completes, so
            // the initial HTML load is not cancelled.
            if(Device.RuntimePlatform == Device.iOS) {
                MessageBody.Navigated += WebViewFirstNavComplete;
            } else {
                MessageBody.Navigating += WebViewNavAway;
            }
            MessageBody.Source = new HtmlWebViewSource {Html = _netData.body };
            ShowLoading(false);
        }

        public void OnReply() {
            NewMessageData replyTo = new NewMessageData() {
                toId = _netData.fromId,
                subject = _netData.subject,
                replyTo = _netData.id
            };

            App.SendNewMessage(replyTo, _netData.fromName);
        }
        public void OnDelete() {
            MessagesPage.NeedDeleteMessage = true;
            Navigation.PopAsync();
        }

        private void WebViewFirstNavComplete(object sender, WebNavigatedEventArgs e) {
            // Unsubscribing makes this run once, so the cancel handler is not added again on later
            // navigations.
            MessageBody.Navigated -= WebViewFirstNavComplete;
            MessageBody.Navigating += WebViewNavAway;
        }
        private void WebViewNavAway(object sender, WebNavigatingEventArgs e) {
            e.Cancel = true;
        }
    }
}
