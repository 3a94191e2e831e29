/*
 * Lists one customer's galleries, refetching them each time the page appears, and opens a gallery
 * page on tap or a new-gallery page from the toolbar. GetAlbumInformation clears the bound
 * collection and shows the loading overlay. The network callback then fills the collection, shows
 * the empty label when no items came back, and hides the overlay.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlbumsPage : ContentPage
    {
        int _customerID;
        public AlbumsPage(int customerId)
        {
            InitializeComponent();
            _customerID = customerId;
            // Bound once; later loads change this collection in place, so the list updates without
            // rebinding.
            AlbumViewList.ItemsSource = AlbumViewListSource;
            AlbumViewList.ItemTapped += OnGallerySelect;

            RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.NewAlbum, NewGalleryPressed);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so returning from a pushed page reloads the list.
            GetAlbumInformation();
        }

        ObservableCollection<GalleryInfo> AlbumViewListSource = new ObservableCollection<GalleryInfo>();
        public void ShowActivity(bool show, string label = "")
        {
            ActivityIndicatorLayout.IsVisible = show;
            LoadingIndicator.IsRunning = show;
            ActivityLabel.Text = label;
            // The overlay and the album layout are never visible together.
            AlbumsLayout.IsVisible = !show;
        }
        public void GetAlbumInformation()
        {
            ShowActivity(true, "Getting Gallery Information");
            // The callback only appends, so clearing here keeps a reload from duplicating rows.
            AlbumViewListSource.Clear();
            NetworkCom.GetAvilableGalleries(OnGetAvailableGalleriesComplete, _customerID);
        }

        void OnGetAvailableGalleriesComplete(GalleryInfoCollection gic)
        {
            NoGalsLabel.IsVisible = gic.items.Length == 0;
            foreach (GalleryInfo ga in gic.items)
            {
                AlbumViewListSource.Add(ga);
            }
            ShowActivity(false);
        }

        void OnGallerySelect(object sender, ItemTappedEventArgs args)
        {
            // Clears the highlight so the tapped row does not stay selected.
            AlbumViewList.SelectedItem = null;
            GalleryInfo gi = args.Item as GalleryInfo;
            RenmeRenNavController.PushPage(new GalleryPage(_customerID, gi.id));
        }

        void NewGalleryPressed()
        {
            RenmeRenNavController.PushPage(new NewGalleryPage(_customerID));
        }
    }
}
