/*
 * Shows a photo in ImageSlot, either taken with the camera or picked from the device gallery
 * through the Media plugin; each async void handler leaves the current image untouched when no
 * file comes back.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoCapturePage : ContentPage
    {
        public PhotoCapturePage()
        {
            InitializeComponent();
        }

        public async void OnTakePhoto(object sender, EventArgs evta)
        {
            MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions{});
            // A null result, such as after the user cancels, leaves the previous image source in
            // place.
            if (file == null)
                return;
            // The lambda defers GetStream until the image source asks for data, rather than
            // opening the stream here.
            ImageSlot.Source = ImageSource.FromStream(() => { return file.GetStream(); });
        }

        public async void OnPickPhoto(object sender, EventArgs evta)
        {
            MediaFile file = await CrossMedia.Current.PickPhotoAsync();
            if (file == null)
                return;
            ImageSlot.Source = ImageSource.FromStream(() => { return file.GetStream(); });
        }

    }
}
