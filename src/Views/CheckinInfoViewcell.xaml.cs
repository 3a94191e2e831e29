/*
 * Code-behind for a list cell whose layout is defined in its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckinInfoViewcell : ViewCell
    {
		public CheckinInfoViewcell ()
		{
			// Builds the cell's controls from the XAML; named elements are null before this call.
			InitializeComponent ();
		}
	}
}
