/*
 * Lets the user pick photos from the device library, storing each photo's bytes in a list and
 * showing a preview in a scrolling stack, then opens a modal upload page with that list and both
 * ids. A flag set before that push makes the page pop itself when it next appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Essentials;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using System.Collections.Generic;
using Plugin.Media;
using Plugin.Media.Abstractions;
namespace ObteMex {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageImportPage : ContentPage {
        private int _customerId;
        private int _galleryId;
        /// <summary>
        /// Set only in OnUploadPressed and never cleared here.
        /// </summary>
        private bool returningFromUpload;
        List<byte[]> ImageByteList = new List<byte[]>();
        public ImageImportPage(int custmerId, int galleryId) {
            InitializeComponent();
            _customerId = custmerId;
            _galleryId = galleryId;
            returningFromUpload = false;
        }
        protected override void OnAppearing() {
            base.OnAppearing();
            // Once the upload page has been pushed, any later appearance removes this page without
            // animation.
            if (returningFromUpload) { 
                Navigation.PopAsync(false);
            }
        }
        private void OnAddImagePressed(object sender, EventArgs e) {
            OnImportPhoto();
        }
        private async void OnImportPhoto() {
            var p = await CrossMedia.Current.PickPhotoAsync();
            if(p != null){
                // The picked file is read twice: once here into bytes for upload, and again lazily
                // by the preview's stream factory.
                byte[] imgBytes = UsefulFunctions.StreamToByteAr(p.GetStream());
                ImageByteList.Add(imgBytes);
                Image img = new Image();
                img.Source = ImageSource.FromStream(() => { return p.GetStream(); });
                ImageStack.Children.Add(img);
                // Scrolling to the stack's height brings the newest preview into view.
                await ImageScrollArea.ScrollToAsync(0,ImageStack.Height,true);
            }
        }
        private void OnUploadPressed(object sender, EventArgs e) {
            if(ImageByteList.Count < 1){
                App.DisplayErrorAlert("Select an image", "You have to select at least 1 image.");
                return;
            }
            returningFromUpload = true;
            // The page receives this same list instance, not a copy.
            Navigation.PushModalAsync(new ImageUploadPage(ImageByteList, _customerId, _galleryId), true);
        }
    }
}
