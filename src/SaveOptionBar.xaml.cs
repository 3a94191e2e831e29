/*
 * A content view bar of save, cancel and delete buttons that forwards presses to caller-assigned
 * actions, with visibility properties passed straight through to the buttons. Delete asks for
 * confirmation first and runs its action only on a yes answer.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SaveOptionBar : ContentView
	{
        public Action SaveButtonPressed
        {
            get;
            set;
        }
        public Action CancelButtonPressed
        {
            get;
            set;
        }
        public Action DeleteButtonPressed
        {
            get;
            set;
        }

        /// <summary>
        /// Reads and writes the XAML button directly, so it needs InitializeComponent to have run
        /// in the constructor first.
        /// </summary>
        public bool SaveBtnVisible
        {
            get
            {
                return SaveBtn.IsVisible;
            }
            set
            {
                SaveBtn.IsVisible = value;
            }
        }

        public bool CancelBtnVisible
        {
            get
            {
                return CancelBtn.IsVisible;
            }
            set
            {
                CancelBtn.IsVisible = value;
            }
        }

        public bool DeleteBtnVisible
        {
            get
            {
                return DeleteBtn.IsVisible;
            }
            set
            {
                DeleteBtn.IsVisible = value;
            }
        }

        public SaveOptionBar ()
		{
			InitializeComponent ();
		}


        /// <summary>
        /// The null-conditional call makes a press with no assigned action do nothing.
        /// </summary>
        private void SaveBtn_Pressed(object sender, EventArgs e)
        {
            SaveButtonPressed?.Invoke();
        }

        private void CancelBtn_Pressed(object sender, EventArgs e)
        {
            CancelButtonPressed?.Invoke();
        }

        private void DeleteBtn_Pressed(object sender, EventArgs e)
        {
            // With no delete action assigned, no prompt appears at all.
            if (DeleteButtonPressed != null)
            {
                App.DisplayQuestionPrompt("Confirm Delete", "Are you sure you want to delete this?", DeleteResponse);
            }
        }

        /// <summary>
        /// The prompt's callback checks the action again, so clearing it while the prompt is open
        /// skips the call.
        /// </summary>
        private void DeleteResponse(bool response)
        {
            if (response == true)
            {
                DeleteButtonPressed?.Invoke();
            }
        }
    }
}
