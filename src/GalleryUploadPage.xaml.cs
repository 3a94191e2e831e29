using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)] public partial class GalleryUploadPage : ContentPage { public GalleryUploadPage() { InitializeComponent(); } }
}
