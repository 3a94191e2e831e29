/*
 * Lets the user pick photos from the device, keeps each one's bytes and shows it as a thumbnail in
 * a two-column grid, then uploads the photos one by one to an existing gallery or to a newly
 * created one. On each appearance the page asks NetworkCom for the customer's galleries and fills
 * the picker and GalleryIds in matching order. Uploading is a chain of callbacks: an optional
 * gallery creation, then one UploadPhoto call per image. Each completion starts the next upload,
 * tracked by _ImageUploadIndex, until the list is done or a call fails.
 */
using System;
using System.Collections.Generic;
using Plugin.Media;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalleryImportPage : ContentPage
    {
        /// <summary>
        /// Position in ImageByteList of the photo being uploaded. It is reset to 0 on every upload
        /// press and advanced only after a successful upload.
        /// </summary>
        int _ImageUploadIndex = 0;
        int _customerId;
        int _selectedGalleryId = 0;
        /// <summary>
        /// Holds each picked photo's bytes in pick order. Entries are never removed, so every
        /// upload sends all photos picked while the page is alive.
        /// </summary>
        List<byte[]> ImageByteList = new List<byte[]>();
        List<int> GalleryIds = new List<int>();

        /// <summary>
        /// Grid cursor for the next thumbnail: left is the column and top is the row, wrapping
        /// after maxCols columns.
        /// </summary>
        int left = 0;
        int top = 0;
        int maxCols = 2;

        public GalleryImportPage(int customerId)
        {
            InitializeComponent();
            LoadingIndicator.IsRunning = true;
            _customerId = customerId;
            SetUiState(GalleryImportState.SelectImages);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SetUiState(GalleryImportState.Activity, "Getting Gallery Information");
            // The reply arrives in OnGetAvailableGalleriesComplete, which switches the page back
            // out of the activity view.
            NetworkCom.GetAvilableGalleries(OnGetAvailableGalleriesComplete, _customerId);
        }

        void OnGetAvailableGalleriesComplete(GalleryInfoCollection gic)
        { 
            // Each gallery's name and id are appended together so they stay aligned by position;
            // both are emptied first, since this runs on every appearance.
            GalleryPicker.Items.Clear();
            GalleryIds.Clear();
            foreach(GalleryInfo gi in gic.items)
            {
                GalleryPicker.Items.Add(gi.name);
                GalleryIds.Add(gi.id);
            }
            GalleryPicker.SelectedIndex = 0;
            SetUiState(GalleryImportState.SelectImages);
        }

        enum GalleryImportState
        {
            SelectImages,
            SelectGallery,
            Activity
        }

        async void OnImportPhoto(System.Object sender, System.EventArgs e)
        {

            var file = await CrossMedia.Current.PickPhotoAsync();
            if (file == null)
                return;

            // The bytes are copied here for uploading, while the thumbnail's source below opens a
            // fresh stream from the file each time it loads.
            byte[] msArr = UsefulFunctions.StreamToByteAr(file.GetStream());
            ImageByteList.Add(msArr);

            Image img = new Image();
            img.Source = ImageSource.FromStream(() => { return file.GetStream(); });

            ImageStack.Children.Add(img, left, top);

            // With maxCols at 2, thumbnails land at column/row (0,0), (1,0), (0,1), (1,1), and so
            // on.
            left++;
            if (left == maxCols)
            {
                left = 0;
                top++;
            }
        }




        void SetUiState(GalleryImportState state, string activityLabel = "")
        {
            // Only Activity is handled differently here; SelectImages and SelectGallery both show
            // the photo layout.
            PhotoSelectLayout.IsVisible = (state != GalleryImportState.Activity);
            ActivityIndicatorLayout.IsVisible = (state == GalleryImportState.Activity);
            ActivityLabel.Text = activityLabel;
        }


        void OnGallerySelect(System.Object sender, System.EventArgs e)
        {
            GalleryTextEntry.IsVisible = (GalleryPicker.SelectedIndex == 0);
        }

        void OnNewGallToggle(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // With the switch on, the photos go to an existing gallery chosen in the picker. With
            // it off, a name is typed for a new gallery, matching the branches in OnUploadPressed.
            GalleryPicker.IsVisible = NewGalSwitch.IsToggled;
            GalleryTextEntry.IsVisible = !NewGalSwitch.IsToggled;
        }

        void OnUploadPressed(System.Object sender, System.EventArgs e)
        {
            // Uploading always restarts from the first image, so a press after a failed run sends
            // every image again.
            _ImageUploadIndex = 0;
            if (ImageByteList.Count == 0)
            {
                App.DisplayErrorAlert("No Images", "You need to add an image before uploading.");
                return;
            }
            if (!NewGalSwitch.IsToggled)
            {
                if(String.IsNullOrEmpty(GalleryTextEntry.Text))
                {
                    App.DisplayErrorAlert("Missing Name", "You need to enter a name to create a new gallery.");
                    return;
                }

                SetUiState(GalleryImportState.Activity, "Creating New Gallery");
                // Uploading continues in OnGalleryCreated once the server replies.
                NetworkCom.PutNewGallery(OnGalleryCreated, _customerId, GalleryTextEntry.Text);
            }
            else
            {
                // The picker's entries are added in the same order as GalleryIds, so the selected
                // index also indexes GalleryIds; with no gallery to pick it is -1.
                if (GalleryPicker.SelectedIndex < 0)
                {
                    App.DisplayErrorAlert("No Gallery", "You need to select a gallery to upload to.");
                    return;
                }
                _selectedGalleryId = GalleryIds[GalleryPicker.SelectedIndex];
                StartUploadingPhotos();
            }
        }

        void OnGalleryCreated(GalleryInfo newGal, bool created)
        {
            // A failed creation has already been reported, and there is no gallery to upload to.
            if (!created)
            {
                SetUiState(GalleryImportState.SelectGallery);
                return;
            }
            _selectedGalleryId = newGal.id;
            StartUploadingPhotos();
        }

        void StartUploadingPhotos()
        {

            SetUiState(GalleryImportState.Activity, "Uploading");
            ImageUploadObject uploadObj = new ImageUploadObject();
            uploadObj.free = true;
            uploadObj.image = ImageByteList[_ImageUploadIndex];
            // Sends one photo per call; PhotoUploadComplete starts the next one, so the uploads
            // run strictly in sequence.
            NetworkCom.UploadPhoto(PhotoUploadComplete, uploadObj, _customerId, _selectedGalleryId);

        }


        void PhotoUploadComplete(bool success)
        {
            if(success)
            {
                // For example, with 3 images, successive successes move the index to 1, 2 and then
                // 3. At 3 it equals Count, so the chain ends.
                _ImageUploadIndex += 1;
                if (_ImageUploadIndex < ImageByteList.Count)
                    StartUploadingPhotos();
                else
                {
                    App.DisplayErrorAlert("Image Upload Complete", "You can now view them in the Gallery");
                    Navigation.PopAsync();
                }
            }
            else
            {
                // The index is left at the failed image, but the next press resets it to 0.
                SetUiState(GalleryImportState.SelectGallery);
                App.DisplayErrorAlert("Error Uploading Image", "Please try again later");
            }
        }
    }
}
