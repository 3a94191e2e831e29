/*
 * Sets up a tabbed requests screen with a title, tab colors and an Android bottom tab bar, then
 * adds one RequestsPage tab per order status.
 */
using System;
using Xamarin.Forms;
using static ObteMex.PPCDataTypes;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestsHub : Xamarin.Forms.TabbedPage
    {
        public RequestsHub()
        {
            InitializeComponent();
            Title = "Requests";

            //Color Properties
            UnselectedTabColor = ObraToranionColors.pp_Grey;
            SelectedTabColor = ObraToranionColors.pp_Blue;

            // Only affects Android, where the tab strip moves from the top to the bottom of the
            // screen.
            this.On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);


            // Tabs show in the order they are added, so these calls set the left-to-right order.
            addPage("New", OrderStatus.request, "icon_tab_new.png");
            addPage("Booked", OrderStatus.booked, "icon_tab_booked.png");
            addPage("Pending", OrderStatus.pending, "icon_tab_pending.png");

            
        }

        /// <summary>
        /// Appends one tab, passing the status, title and icon name to RequestsPage.
        /// </summary>
        private void addPage(String title, OrderStatus statusType, String iconName)
        {

            // Create the page object
            RequestsPage page = new RequestsPage(statusType, title, iconName);

            // Add the page to the tabbed page list
            Children.Add(page);
        }



    }


}
