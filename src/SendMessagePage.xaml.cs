using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendMessagePage : ContentPage
    {
        NewMessageData _data;

        /// <summary>
        /// iOS keyboard observer handles; nothing in this file registers or removes them.
        /// </summary>
#if __IOS__
        Foundation.NSObject showKeyboardNotificationObject;
        Foundation.NSObject hideKeyboardNotificationObject;
#endif

        public SendMessagePage(NewMessageData data, string customerName)
        {
            InitializeComponent();
            Title = "Send Message";

            ShowLoading(false);

            // The same NewMessageData instance is edited on send and passed to the network call.
            _data = data;
            this.ToLabel.Text = $"To: {customerName}";

            this.SubjectEntry.Text = data.subject;
            this.MessageEditor.Text = data.body;

            // The Send toolbar button is the only path to OnSend in this file.
            RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.Send, OnSend);
        }

        void ShowLoading(bool loading)
        {
            App.SetLoadingScreen(loading);
            MainContent.IsVisible = !loading;
        }

        public void OnSend()
        {
            // Check nessasery data
            if (string.IsNullOrEmpty(MessageEditor.Text) || string.IsNullOrEmpty(SubjectEntry.Text))
            {
                App.DisplayErrorAlert("Invalid Message", "Subject and message cannot be blank.");
                return;
            }

            // Hides the form until SendComplete runs, so the text cannot change mid-send.
            ShowLoading(true);

            _data.body = this.MessageEditor.Text;
            _data.subject = this.SubjectEntry.Text;

            NetworkCom.SendMessage(SendComplete, _data);
        }

        public void SendComplete(MessageData data, bool sucess)
        {
            // On failure the page stays open with the entered text, so the user can retry.
            ShowLoading(false);

            if (sucess)
            {
                Navigation.PopAsync();
            }
        }
    }
}
