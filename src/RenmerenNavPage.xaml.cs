/*
 * Combines a menu page and a content page into a slide-out menu shell whose menu opens as a
 * popover.
 */
using Xamarin.Forms;

namespace ObteMex
{
	public partial class RenmerenNavPage : global::Xamarin.Forms.MasterDetailPage
	{
		public RenmerenNavPage (Page Mpage, Page page)
		{
			InitializeComponent ();
			// Xamarin.Forms throws if the master page has no title when it is assigned, so this
			// must run first.
			Mpage.Title = "Master";
			Master = Mpage;
			Detail = page;
			MasterBehavior = MasterBehavior.Popover;
			NavigationPage.SetTitleIconImageSource (this, "slideout");
		}
	}
}
