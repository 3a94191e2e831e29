/*
 * Uploads a list of image byte arrays one after another, showing progress and closing the modal
 * page when all succeed, when one fails or when the user cancels. OnAppearing starts the first
 * upload, and each completion callback starts the next, so at most one upload from this page runs
 * at a time. The index and list fields are the state shared between these steps.
 */
using System;
using System.Collections.Generic;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageUploadPage : ContentPage
    {
        List<byte[]> _ImageByteList;
        int _ImageUploadIndex;
        int _customerId;
        int _galleryId;

        public ImageUploadPage(List<byte[]> ImageByteList, int customerId, int galleryId)
        {
            InitializeComponent();
            _ImageByteList = ImageByteList;
            _customerId = customerId;
            _galleryId = galleryId;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Resetting here means each time the page appears, uploading restarts from the first
            // image.
            _ImageUploadIndex = 0;

            StartUploadingPhotos();
        }

        void StartUploadingPhotos()
        {
            // Shows a one-based position, for example index 0 of three images reads "1 of 3".
            ProgressLabel.Text = String.Format("{0} of {1}", _ImageUploadIndex + 1, _ImageByteList.Count);
            ImageUploadObject uploadImage = new ImageUploadObject();
            uploadImage.free = true;
            uploadImage.image = _ImageByteList[_ImageUploadIndex];

            NetworkCom.UploadPhoto(PhotoUploadComplete, uploadImage, _customerId, _galleryId);
        }

        void PhotoUploadComplete(bool success)
        {
            // Cancel empties the list and closes the page, so an upload that answers after it
            // changes nothing.
            if (_ImageByteList.Count == 0)
            {
                return;
            }
            if(success)
            {
                _ImageUploadIndex ++;
                // With three images, the third success moves the index to 3, which fails this test
                // and ends the sequence.
                if (_ImageUploadIndex < _ImageByteList.Count)
                {
                    StartUploadingPhotos();
                }else{
                    App.DisplayErrorAlert("Image Upload Complete", "You can now view them in the Gallery");
                    PopPage();
                }
            }else{
                // A failure stops the sequence, so the images after this one are not sent.
                App.DisplayErrorAlert("Error Uploading Image", "Please try again later");
                PopPage();
            }
        }

		void CancelUpload(System.Object sender, System.EventArgs e)
        {
            // With the list emptied, a pending callback returns at once, so no further photo is
            // started and the page is not closed twice.
            _ImageByteList.Clear();
            PopPage();
        }

        // Disable the Android back button
        protected override bool OnBackButtonPressed()
        {
            // Consuming the press leaves only Cancel or the end of the sequence to close the page.
            return true;
        }

        void PopPage()
        {
            // The pop is not awaited, so this method returns before the page has closed.
            App._instance.MainPage.Navigation.PopModalAsync();
        }
    }
}
