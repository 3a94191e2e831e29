/*
 * A content page with no logic beyond loading its compiled XAML layout.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingIndicatorPage1 : ContentPage
    {
        public LoadingIndicatorPage1()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
