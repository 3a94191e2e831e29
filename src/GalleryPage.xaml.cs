using Plugin.Media;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
    /// <summary>
    /// View a customer gallery
    /// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GalleryPage : ContentPage
	{
        /// <summary>
        /// The customer that the galleryis for
        /// </summary>
        int _customerId;
        /// <summary>
        /// The gallery id
        /// </summary>
        int _galleryId;
        /// <summary>
        /// The image info list.
        /// </summary>
        ObservableCollection<ImageInfo> ImageInfoList = new ObservableCollection<ImageInfo>();
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="custmerId"></param>
        public GalleryPage (int custmerId, int galleryId)
		{
			InitializeComponent ();
            _customerId = custmerId;
            _galleryId = galleryId;
            // Binding the collection once lets later Clear and Add calls update the list in place;
            // ItemsSource is never reassigned.
            ImagesLayout.ItemsSource = ImageInfoList;
            ImagesLayout.ItemTapped += OnImageSelect;
            RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.ImportPhoto, ImportPhotoPressed);
        }

        /// <summary>
        /// Handles the OnAppearing event
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clear off the current images
            ImageInfoList.Clear();
            // The list is cleared and the busy indicator shown on every appearance, so returning
            // from the import page reloads the gallery from the server.
            ShowActivity(true, "Getting Gallery Information");
            // Get the gallery
            NetworkCom.GetGallery(OnGalleryLoaded, _customerId, _galleryId);
        }
        /// <summary>
        /// Shows and hides the activity indicator.
        /// </summary>
        /// <param name="show">If set to <c>true</c> show.</param>
        /// <param name="label">Label.</param>
        public void ShowActivity(bool show, string label = "")
        {
            ActivityIndicatorLayout.IsVisible = show;
            LoadingIndicator.IsRunning = show;
            ActivityLabel.Text = label;
            // The indicator and the gallery are never visible together.
            GalleryLayout.IsVisible = !show;
        }

        /// <summary>
        /// Called when the gallery is loaded. Display the gallery
        /// </summary>
        /// <param name="gallery"></param>
        void OnGalleryLoaded(Gallery gallery)
        {
            // An empty gallery shows only the notice and hides the list; any photo shows the list
            // and hides the notice.
            NoPhotosLabel.IsVisible = gallery.images.Length == 0;
            ImagesLayout.IsVisible = gallery.images.Length != 0;
            // Hiding the indicator here also shows GalleryLayout again, since ShowActivity sets
            // its visibility to the opposite of show.
            ShowActivity(false);
            // Add the images found in the gallery
            foreach (ImageInfo ii in gallery.images)
            {
                // The image source is a URL, so just use Image.Source
                ImageInfoList.Add(ii);
            }
        }
        /// <summary>
        /// Handles the Import Photl button
        /// </summary>
        void ImportPhotoPressed()
        {
            // The import page receives the same customer and gallery ids as this page.
            RenmeRenNavController.PushPage(new ImageImportPage(_customerId, _galleryId));
        }
        /// <summary>
        /// Handles when an image is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void OnImageSelect(object sender, ItemTappedEventArgs args)
        {
            // Clearing the selection drops the tap highlight, so tapping the same photo again
            // raises ItemTapped again.
            ImagesLayout.SelectedItem = null;
        }
    }
}
