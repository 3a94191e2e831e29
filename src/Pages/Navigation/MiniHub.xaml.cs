/*
 * Code-behind for a Xamarin.Forms page built entirely from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ObteMex.Pages.Navigation
{
    public partial class MiniHub : ContentPage
    {
        public MiniHub()
        {
            // Builds the controls declared in the page's XAML markup.
            InitializeComponent();


        }
    }
}
