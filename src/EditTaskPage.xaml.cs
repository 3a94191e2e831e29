using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditTaskPage : ContentPage
    {
        public delegate void EditCompleteDelegate(RenmeRenTask data);

        public static EditCompleteDelegate EditComplete;

        private RenmeRenTask _data;

        private bool _NewTask = true;

        private IList<string> assignmentList
        {
            get
            {
                return AssignPicker.Items;
            }
        }

        private bool _Loading;

#if __IOS__
        private Foundation.NSObject showKeyboardNotificationObject, hideKeyboardNotificationObject;
#endif

        private bool dueDateChange;

        public EditTaskPage(RenmeRenTask data, bool newTask = true)
        {
            InitializeComponent();

            Title = newTask ? "New Task" : "Edit Task";

            ShowLoading(false);

            _NewTask = newTask;

            _data = data;

            SaveBar.DeleteBtnVisible = false;

            SaveBar.SaveButtonPressed = OnSave;

            SaveBar.CancelButtonPressed = OnCancel;

            TaskLabel.Text = newTask ? "New Task" : "Edit Task";

            TitleEdit.Text = _data.title;
            DetailEditor.Text = _data.detail;
            ImportatntSwitch.IsToggled = _data.priority == "high";

            assignmentList.Add("unassigned");

            foreach (StaffInfo info in AppDataAndSettings.StaffList)
            {
                assignmentList.Add(info.name);
            }

            if (_data.assignedTo != null)
            {
                // IndexOf returns -1 when the assigned name is not in the list, leaving the picker
                // with no selection.
                AssignPicker.SelectedIndex = assignmentList.IndexOf(_data.assignedTo.name);
            }
            else
            {
                AssignPicker.SelectedIndex = 0;
            }

            if (_data.dueDate != null)
            {
                setDueDatePickers(true);
                DueDateSwitch.IsToggled = true;
                DueDatePicker.Date = _data.dueDate.Value.Date;

                DueTimePicker.Time = _data.dueDate.Value.TimeOfDay;
            }
            else
            {
                setDueDatePickers(false);
            }

            // Subscribed only after the initial state is applied, so setting IsToggled above does
            // not mark the due date as changed.
            DueDateSwitch.Toggled += OnDuedateSwitch;
        }

        private void ShowLoading(bool loading)
        {
            _Loading = loading;
            App.SetLoadingScreen(loading);
            MainContent.IsVisible = !loading;
        }

        protected override bool OnBackButtonPressed()
        {
            OnCancel();
            return true;
        }

        public void OnCancel()
        {
            // A new task always prompts, even if nothing was typed. The due-date comparison only
            // runs when the switch was never flipped (dueDateChange is false), so with the switch
            // on from the start _data.dueDate was set in the constructor and .Value is present.
            if (_NewTask || (_data.priority != (ImportatntSwitch.IsToggled ? "high" : "normal") || TitleEdit.Text != _data.title || DetailEditor.Text != _data.detail ||
                dueDateChange || (DueDateSwitch.IsToggled && DateTime.Compare(_data.dueDate.Value, SelectedDateTime()) != 0) ||
                AssignmentChanged))
            {
                App.DisplayQuestionPrompt("Unsaved Changes", "Unsaved changes will be lost, are you sure you want to cancel?", (response) =>
                {
                    if (response)
                    {
                        PopAsync();
                    }
                });
                return;
            }

            PopAsync();
        }

        private bool AssignmentChanged
        {
            get
            {
                if (_data.assignedTo != null)
                {
                    // Picker index 0 is "unassigned", so index n maps to StaffList[n - 1]; e.g.
                    // SelectedIndex 3 is StaffList[2]. This relies on the picker items being built
                    // in StaffList order after the one extra entry. An assignee missing from the
                    // staff list leaves the picker at -1, which is no change.
                    if (AssignPicker.SelectedIndex == 0 || (AssignPicker.SelectedIndex > 0 && _data.assignedTo.id != AppDataAndSettings.StaffList[AssignPicker.SelectedIndex - 1].id))
                    {
                        return true;
                    }
                }
                else
                {
                    return AssignPicker.SelectedIndex != 0;
                }

                return false;
            }
        }

        public void PopAsync()
        {
            // Leaving without saving drops the caller's callback, so a later save does not call it.
            EditComplete = null;
            // The page hides the navigation bar for itself; it is turned back on before popping.
            NavigationPage.SetHasNavigationBar(this, true);
            Navigation.PopAsync();
        }

        public void OnSave()
        {
            // Ignores repeat taps while a save is in flight.
            if (_Loading)
            {
                return;
            }

            // A title made only of whitespace counts as blank.
            if (String.IsNullOrEmpty(TitleEdit.Text) || String.IsNullOrEmpty(UsefulFunctions.RemoveWhiteSpace(TitleEdit.Text)))
            {
                App.DisplayErrorAlert("Blank Title", "The Task must have a title.");
                return;
            }

            if (String.IsNullOrEmpty(DetailEditor.Text) || String.IsNullOrEmpty(UsefulFunctions.RemoveWhiteSpace(DetailEditor.Text)))
            {
                App.DisplayErrorAlert("Blank Details", "You have to put some details.");
                return;
            }

            ShowLoading(true);

            // _data is changed before the network call, so a failed save leaves the edited values
            // in the caller's object.
            _data.title = TitleEdit.Text;
            _data.detail = DetailEditor.Text;
            _data.priority = ImportatntSwitch.IsToggled ? "high" : "normal";

            // With no selection (an assignee missing from the staff list) the task keeps its assignee.
            if (AssignPicker.SelectedIndex >= 0)
            {
                _data.assignedTo = AssignPicker.SelectedIndex == 0 ? null : AppDataAndSettings.StaffList[AssignPicker.SelectedIndex - 1];
            }

            if (DueDateSwitch.IsToggled)
            {
                _data.dueDate = SelectedDateTime();
            }
            else
            {
                _data.dueDate = null;
            }

            //save

            if (_NewTask)
            {
                NetworkCom.NewTaskData(SaveComplete, _data);
            }
            else
            {
                NetworkCom.UpdateTaskData(SaveComplete, _data);
            }
            return;
        }

        private DateTime SelectedDateTime()
        {
            // Seconds are dropped, so a stored due date with seconds compares as different in
            // OnCancel.
            return new DateTime(DueDatePicker.Date.Year, DueDatePicker.Date.Month, DueDatePicker.Date.Day, DueTimePicker.Time.Hours,
                DueTimePicker.Time.Minutes, 0);
        }

        public void SaveComplete(RenmeRenTask data, bool sucess)
        {
            if (sucess)
            {
                // When a completion handler is set, it is responsible for leaving the page; the
                // page only pops itself when none is set.
                if (EditComplete != null)
                {
                    EditComplete(_data);
                }
                else
                {
                    Navigation.PopAsync();
                }
            }

            // Runs on failure too, so the user can edit and retry.
            ShowLoading(false);
        }

        public void OnDuedateSwitch(System.Object sender, ToggledEventArgs args)
        {
            // Any toggle counts as a change, even toggling back to the original state.
            dueDateChange = true;
            setDueDatePickers(DueDateSwitch.IsToggled);
        }

        private void setDueDatePickers(bool enabled)
        {
            // On iOS the pickers are hidden while off; elsewhere they stay visible but disabled.
            if (Device.RuntimePlatform == Device.iOS)
            {
                DueDateStack.IsVisible = enabled;
            }
            else
            {
                DueDatePicker.IsEnabled = enabled;
                DueTimePicker.IsEnabled = enabled;
            }
        }
    }
}
