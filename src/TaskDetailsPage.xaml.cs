/*
 * Shows one task on a Xamarin.Forms page: it fills labels and one linked-item cell from a
 * RenmeRenTask and adds toolbar actions to complete, reopen, delete or edit the task. The page
 * starts in the loading state, and DisplayData ends it. DisplayData has to run before any toolbar
 * action, because they all read _data. While _Loading is set, the complete, incomplete, delete and
 * edit actions return at once, so a second request can't start while one is running. Network and
 * edit callbacks pop a page on success or show the page again with the new data.
 */
using ObteMex.Views;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskDetailsPage : ContentPage
    {
        RenmeRenTask _data;
        /// <summary>
        /// Holds the value from the last ShowLoading call and guards the toolbar actions.
        /// </summary>
        bool _Loading;

        public TaskDetailsPage()
        {
            InitializeComponent();
            Title = "Task";
            // The content stays hidden until DisplayData is called.
            ShowLoading(true);
        }

        public void DisplayData(RenmeRenTask data, bool addButtons = true)
        {
            ShowLoading(false);

            _data = data;

            TitleLabel.Text = _data.title;
            DetailLabel.Text = _data.detail;
            assignedToLabel.Text = "Assigned To: " + (_data.assignedTo != null ? _data.assignedTo.name : "");
            dueDateLabel.Text = _data.dueDateDisplay;
            completedDateLabel.Text = _data.completedAtDisplay;
            completedByLabel.Text = "Completed By: " + (_data.completedBy != null ? _data.completedBy.name : "");

            // The linked object is untyped, so it is turned into a string and deserialized into
            // the class that linkedType names. A link type that matches no case leaves both link
            // cells as they are.
            if (data.linkedObject != null)
            {

                switch (PPCDataTypes.LinkTypeFromstring(data.linkedType))
                {
                    case PPCDataTypes.LinkTypes.pet:
                        {
                            GotPetProfile(JsonConvert.DeserializeObject<PetInfo>(data.linkedObject.ToString()));
                        }
                        break;
                    case PPCDataTypes.LinkTypes.customer:
                        {
                            GotCustomerProfile(JsonConvert.DeserializeObject<CustomerContactInfo>(data.linkedObject.ToString()));
                        }
                        break;
                    case PPCDataTypes.LinkTypes.booking:
                        {
                            GotBookingData(JsonConvert.DeserializeObject<BookingData>(data.linkedObject.ToString()));
                        }
                        break;
                }

            }
            // EditComplete passes false, so the buttons pushed on the first display are not pushed
            // again.
            if (addButtons)
            {
                if (!data.complete)
                {
                    RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.CompleteTask, OnTaskComplete);
                }
                else
                {
                    RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.InCompleteTask, OnTaskINComplete);
                }

                // Delete and Edit need the canCreateTask permission, and Edit is offered only
                // while the task is incomplete.
                if (PermissionsController.hasPermission(PermissionsController.permission.canCreateTask))
                {
                    RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.Delete, OnDelete);

                    if (!data.complete)
                    {
                        RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.Edit, OnEdit);
                    }

                }
            }

            RemoveInvalidCells();
        }
        void GotPetProfile(PetInfo pp)
        {
            profileLinkViewCell.View = new InfoView_Pet(pp, false);
        }
        void GotCustomerProfile(CustomerContactInfo cp)
        {
            profileLinkViewCell.View = new InfoView_Customer(cp, false);
        }
        void GotBookingData(BookingData data)
        {
            textLinkCell.Text = "Booking id";
            textLinkCell.Detail = data.id.ToString();
            textLinkCell.BindingContext = data;
            // Removing the handler before adding it keeps a repeated call from attaching
            // OnBookingTap twice.
            textLinkCell.Tapped -= OnBookingTap;
            textLinkCell.Tapped += OnBookingTap;
        }
        /// <summary>
        /// Hides rows that have no data; the important banner shows only when priority is exactly
        /// "high". A booking link keeps the text cell, any other link keeps the profile cell, and
        /// no link removes both.
        /// </summary>
        void RemoveInvalidCells()
        {
            assignmentView.IsVisible = _data.assignedTo != null;
            dueDateView.IsVisible = _data.dueDate.HasValue;
            completedByView.IsVisible = _data.completedBy != null;
            completedDateView.IsVisible = _data.complete;
            importantStack.IsVisible = _data.priority == "high";

            if (_data.linkedObject == null)
            {
                taskInformation.Remove(profileLinkViewCell);
                taskInformation.Remove(textLinkCell);
            }
            else if (PPCDataTypes.LinkTypeFromstring(_data.linkedType) == PPCDataTypes.LinkTypes.booking)
            {
                taskInformation.Remove(profileLinkViewCell);
            }
            else
            {
                taskInformation.Remove(textLinkCell);
            }
        }
        /// <summary>
        /// Shows or hides the app-wide loading screen and hides the page content while loading.
        /// </summary>
        private void ShowLoading(bool loading)
        {
            _Loading = loading;
            App.SetLoadingScreen(loading);
            MainContent.IsVisible = !loading;
        }
        #region button delegate Methods

        public void OnTaskComplete()
        {
            ChangeTaskComplete(true);
        }
        public void OnTaskINComplete()
        {
            ChangeTaskComplete(false);
        }
        /// <summary>
        /// Only a "yes" answer to the prompt changes _data and sends the save.
        /// </summary>
        private void ChangeTaskComplete(bool complete)
        {
            if (_Loading)
                return;

            App.DisplayQuestionPrompt("Mark Task " + (complete ? "Complete" : "Incomplete"),
                "Do you want to mark this task as " + (complete ? "Complete" : "Incomplete") + "?",
                (response) => {

                    if (response)
                    {

                        ShowLoading(true);
                        //Save
                        _data.complete = complete;
                        // completedBy is the current user when marking complete, and none when
                        // marking incomplete.
                        _data.completedBy = complete ? AppDataAndSettings.myInfo : null;
                        // SaveComplete gets the outcome when the update finishes.
                        NetworkCom.UpdateTaskData(SaveComplete, _data);
                    }
                });
        }
        /// <summary>
        /// On success the page closes. On failure it stays open, and the only change is that
        /// loading ends.
        /// </summary>
        public void SaveComplete(RenmeRenTask data, bool sucess)
        {
            if (sucess)
            {
                Navigation.PopAsync();
            }
            ShowLoading(false);

        }
        public void OnDelete()
        {
            if (_Loading)
                return;
            ShowLoading(true);
            // The callback gets true when the delete succeeds; the task id goes with the request.
            NetworkCom.DeleteTaskData((completed) =>
            {
                ShowLoading(false);
                if (completed)
                {
                    Navigation.PopAsync();
                }
                else
                {
                    DisplayAlert("Delete Task Failed", "Couldn't communicate with server. Please try again later.", "OK");
                }

            }, _data.id);
        }
        public void OnEdit()
        {
            if (_Loading)
                return;

            // Stores this page's handler in a static slot on EditTaskPage so the saved edit comes
            // back here. EditComplete clears the slot again.
            EditTaskPage.EditComplete = EditComplete;
            App.EditTask(_data);
        }
        public void EditComplete(RenmeRenTask _NewData)
        {
            EditTaskPage.EditComplete = null;
            // Pops the top page, then shows this page again with the edited task.
            Navigation.PopAsync();
            DisplayData(_NewData, false);
        }
        public void OnBookingTap(object sender, EventArgs e)
        {
            // The BindingContext set in GotBookingData carries the booking, so the tap can open it
            // by id.
            RenmeRenNavController.PushPage(new BookingDetails(((sender as TextCell).BindingContext as BookingData).id));
        }
        #endregion
    }
}
