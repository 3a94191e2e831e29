/*
 * Collects a gallery name for one customer and asks the server to create it. While the request
 * runs, the form is swapped for a loading indicator. OnGalleryCreated, passed as the request's
 * callback, closes the page on success or brings the form back on failure.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewGalleryPage : ContentPage
	{
        int _customerId;

		public NewGalleryPage (int customerid)
		{
			InitializeComponent ();
            _customerId = customerid;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ShowActivity(false);
        }

        public void ShowActivity(bool show, string label = "")
        {
            ActivityIndicatorLayout.IsVisible = show;
            LoadingIndicator.IsRunning = show;
            ActivityLabel.Text = label;

            // The settings form is always the inverse of the indicator, so the two never show
            // together.
            GallerySettingsLayout.IsVisible = !show;
        }

        void OnCreateGalleryPressed(System.Object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(GalleryTextEntry.Text)) {
                App.DisplayErrorAlert("Missing Name", "You need to enter a name to create a new gallery.");
                return;
            }

            ShowActivity(true, "Creating New Gallery");

            // The button handler returns here, and OnGalleryCreated finishes the flow.
            NetworkCom.PutNewGallery(this.OnGalleryCreated, _customerId, GalleryTextEntry.Text);
        }

        void OnGalleryCreated(GalleryInfo newGal, bool created)
        {
            if (created == true) {

                Navigation.PopAsync();

            } else {
                // The entered name stays in the box, so the user can retry.
                ShowActivity(false);
            }
        }
    }
}
