/*
 * Builds a dashboard page whose tabs sit at the bottom on Android and hold content pages supplied
 * by the caller. Each static factory builds a new DashboardPage, passes its force-load argument to
 * a static flag on DashboardDataController, then adds the pages in order and gives each tab a
 * title and an icon resource name. The factories differ only in the number of tabs and the icons
 * used: check-in, guests and check-out, or recent and upcoming with an optional pending tab.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace ObteMex
{
	public partial class DashboardPage : TabbedPage
	{
		/// <summary>
		/// forceLoad defaults to false, so a caller that omits it resets the shared flag rather
		/// than leaving an earlier true in place.
		/// </summary>
		public DashboardPage(bool forceLoad=false)
		{
			InitializeComponent ();
            // The flag is static, so each new dashboard overwrites the value set by any earlier
            // one.
            DashboardDataController.ForceLoad = forceLoad;
			Title = "Dashboard";
            UnselectedTabColor = ObraToranionColors.pp_Grey;
            SelectedTabColor = ObraToranionColors.pp_Blue;
            // This is an Android-specific setting, so the tab placement on other platforms is left
            // unchanged.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetToolbarPlacement(On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);
		}

        // checkin style
        public static DashboardPage Init(ContentPage page1, string page1Title, ContentPage page2, string page2Title, ContentPage page3, string page3Title, bool forceload=false) 
        {
            DashboardPage new_page = new DashboardPage(forceload);

            // Tabs appear in the order they are added, so page1 becomes the leftmost tab.
            new_page.Children.Add(page1);
            page1.Title = page1Title;
            page1.IconImageSource = "icon_tab_checkin";
            new_page.Children.Add(page2);
            page2.Title = page2Title;
            page2.IconImageSource = "icon_tab_guests";
            new_page.Children.Add(page3);
            page3.Title = page3Title;
            page3.IconImageSource = "icon_tab_checkout";

            return new_page;
        }

        // bookings style
        public static DashboardPage Init_BookingsStyle(ContentPage page1, string page1Title, ContentPage page2, string page2Title, bool forceload=false)
        {
            DashboardPage new_page = new DashboardPage(forceload);

            new_page.Children.Add(page1);
            page1.Title = page1Title;
            page1.IconImageSource = "icon_tab_recent";
            new_page.Children.Add(page2);
            page2.Title = page2Title;
            page2.IconImageSource = "icon_tab_upcoming";

            return new_page;
        }

        // bookings with pending style
        public static DashboardPage Init_BookingsStyle(ContentPage page1, string page1Title, ContentPage page2, string page2Title, ContentPage page3, string page3Title, bool forceload=false)
        {
            DashboardPage new_page = new DashboardPage(forceload);

            new_page.Children.Add(page1);
            page1.Title = page1Title;
            page1.IconImageSource = "icon_tab_recent";
            new_page.Children.Add(page2);
            page2.Title = page2Title;
            page2.IconImageSource = "icon_tab_upcoming";
            new_page.Children.Add(page3);
            page3.Title = page3Title;
            page3.IconImageSource = "icon_tab_pending";

            return new_page;
        }
	}
}
