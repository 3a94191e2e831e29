using Xamarin.Forms;

namespace ObteMex
{
    public partial class EditNotePage : ContentPage
    {
        NoteDataObject _data;
        bool _NewNote = true, _Loading;

#if __IOS__
        Foundation.NSObject showKeyboardNotificationObject;
        Foundation.NSObject hideKeyboardNotificationObject;
#endif

        public EditNotePage(NoteDataObject data, bool newNote = true)
        {
            InitializeComponent();

            Title = newNote ? "New Note" : "Edit Note";

            ShowLoading(false);

            _NewNote = newNote;

            _data = data;

            SaveBar.DeleteBtnVisible = !newNote;

            SaveBar.DeleteButtonPressed = OnDelete;
            SaveBar.SaveButtonPressed = OnSave;
            SaveBar.CancelButtonPressed = OnCancel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Refilled on every appearance from the data object.
            ToLabel.Text = string.Format("Note For: {0}", _data.displayName);
            MessageEditor.Text = _data.text;
            ImportatntSwitch.IsToggled = _data.status == "high";
        }

        private void ShowLoading(bool loading)
        {
            _Loading = loading;

            App.SetLoadingScreen(loading);

            MainContent.IsVisible = !loading;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true stops the default back navigation so unsaved changes go through the
            // same confirmation as Cancel.
            OnCancel();

            return true;
        }

        public void OnCancel()
        {
            // New notes always prompt, even if nothing was typed; an existing note pops without
            // asking only when both the priority switch and the text match the stored values.
            if (!_NewNote && _data.status == (ImportatntSwitch.IsToggled ? "high" : "normal") && MessageEditor.Text == _data.text)
            {
                Navigation.PopAsync();
            }
            else
            {
                App.DisplayQuestionPrompt("Unsaved Changes", "Unsaved changes will be lost, are you sure you want to cancel?", response =>
                {
                    if (response)
                    {
                        Navigation.PopAsync();
                    }
                });
            }
        }

        public void OnSave()
        {
            // Ignores repeat taps while a request is in flight, so a note is not posted or deleted
            // twice.
            if (_Loading)
            {
                return;
            }

            // Whitespace-only text counts as blank, so a note of just spaces or newlines is
            // refused.
            if (string.IsNullOrEmpty(MessageEditor.Text) || string.IsNullOrEmpty(UsefulFunctions.RemoveWhiteSpace(MessageEditor.Text)))
            {
                App.DisplayErrorAlert("Blank Note", "You cannot save a blank note.");
            }
            else
            {
                ShowLoading(true);

                // The passed-in object is written before the server replies, so a failed save
                // still leaves the edited text and status on it.
                _data.text = MessageEditor.Text;
                _data.status = ImportatntSwitch.IsToggled ? "high" : "normal";

                if (_NewNote)
                {
                    NetworkCom.NewNoteData(SaveComplete, _data);
                }
                else
                {
                    NetworkCom.UpdateNoteData(SaveComplete, _data);
                }
            }
        }

        public void SaveComplete(NoteDataObject data, bool sucess)
        {
            if (sucess)
            {
                RenmeRenNotes.ToDo = _NewNote ? RenmeRenNotes.ActionOnAppear.add : RenmeRenNotes.ActionOnAppear.update;
                RenmeRenNotes.NoteSaved(data);

                Navigation.PopAsync();
            }

            // Runs on failure too, so the form reappears and the user can retry; on success the
            // page is already being popped.
            ShowLoading(false);
        }

        public void OnDelete()
        {
            if (_Loading)
            {
                return;
            }

            ShowLoading(true);

            NetworkCom.DeleteNoteData(DeleteComplete, _data);
        }

        public void DeleteComplete(bool sucess)
        {
            if (sucess)
            {
                RenmeRenNotes.NoteDeleted(_data);

                Navigation.PopAsync();
            }

            ShowLoading(false);
        }
    }
}
