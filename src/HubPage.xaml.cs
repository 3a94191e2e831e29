/*
 * Builds the home screen's buttons in code and adds them to ButtonLayout in call order. First
 * comes one dashboard button for each booking type the user has permission for, then the fixed
 * section buttons. Each time the page appears it asks NetworkCom for hub data, and the callback
 * writes the counts onto the five section buttons kept in fields. Settings shows no count, so its
 * button is not kept.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
    /// <summary>
    /// The screen after sign-in: one button per section, with the counts from the server.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HubPage : ContentPage
    {
        /// <summary>
        /// These are set once in the constructor. HubDataLoaded writes a count to all five of them.
        /// </summary>
        HubButtonView customersButton, requestsButton, messagesButton, tasksButton, notificationsButton;

        public HubPage()
        {
            InitializeComponent();
            Title = "Home";

            // Walks every BookingTypes value. Whether a value gets a button is decided by
            // DashboardPermission, which maps any type other than grooming, training and addons to
            // the boarding permission.
            foreach (BookingData.BookingTypes type in Enum.GetValues(typeof(BookingData.BookingTypes)))
            {
                if (PermissionsController.hasPermission(DashboardPermission(type)))
                {
                    // The booking type addons is the order type addon.
                    PPCDataTypes.OrderType orderType = type == BookingData.BookingTypes.addons ? PPCDataTypes.OrderType.addon : PPCDataTypes.OrderTypeFromstring(type.ToString());
                    // The icon name comes from the enum name, so grooming gives
                    // "icon_grooming.png". The lambda captures the foreach variable, and C# gives
                    // that variable a fresh copy on each iteration, so each button opens its own
                    // type.
                    AddButton(PPCDataTypes.TypeDisplayString(orderType), ObraToranionColors.GetColor(orderType), $"icon_{type}.png", () => OpenDashboard(type));
                }
            }

            customersButton = AddButton("Customers", ObraToranionColors.pp_Auqua, "icon_user.png", () => RenmeRenNavController.PushPage(new CustomersPage()));
            requestsButton = AddButton("Requests", ObraToranionColors.pp_Red, "icon_requests.png", () => RenmeRenNavController.PushPage(new RequestsHub()));
            messagesButton = AddButton("Messages", ObraToranionColors.pp_Purple, "icon_message.png", () => RenmeRenNavController.PushPage(new MessagesPage()));
            tasksButton = AddButton("Tasks", ObraToranionColors.pp_Orange, "icon_tasks.png", () => RenmeRenNavController.PushPage(new TasksHub()));
            notificationsButton = AddButton("Notifications", ObraToranionColors.pp_Grey_Dark, "icon_bell.png", () => RenmeRenNavController.PushPage(new NotificationsPage()));
            AddButton("Settings", ObraToranionColors.pp_Grey, "icon_settings.png", () => RenmeRenNavController.PushPage(new SettingsPage()));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The data is fetched on every appearance, including a return from a section, so the
            // counts are refreshed. HubDataLoaded runs when NetworkCom calls back.
            NetworkCom.GetHubData(HubDataLoaded);
        }

        private void HubDataLoaded(HubData data)
        {
            customersButton.SetButtonCount(data.NewUsers);
            requestsButton.SetButtonCount(data.NewRequests);
            messagesButton.SetButtonCount(data.UnreadMessages);
            tasksButton.SetButtonCount(data.TaskCount);
            notificationsButton.SetButtonCount(data.UnredNotifications);
        }

        /// <summary>
        /// Each button gets a margin of 5 and is appended to ButtonLayout, so buttons appear in the
        /// order they are added. The returned view lets the constructor keep the buttons that show
        /// counts.
        /// </summary>
        private HubButtonView AddButton(string text, Color color, string icon, Action onClicked)
        {
            HubButtonView button = new HubButtonView { Margin = 5 };
            button.SetButton(text, color, Color.White, icon);
            button.ButtonElement.Clicked += (sender, e) => onClicked();
            ButtonLayout.Children.Add(button);
            return button;
        }

        /// <summary>
        /// Gives the permission that gates a type's dashboard button. Any type not listed, boarding
        /// among them, gets canAccessBoarding.
        /// </summary>
        private static PermissionsController.permission DashboardPermission(BookingData.BookingTypes type)
        {
            switch (type)
            {
                case BookingData.BookingTypes.grooming:
                    return PermissionsController.permission.canAccessGrooming;
                case BookingData.BookingTypes.training:
                    return PermissionsController.permission.canAccessTraining;
                case BookingData.BookingTypes.addons:
                    return PermissionsController.permission.canAccessAddons;
                default:
                    return PermissionsController.permission.canAccessBoarding;
            }
        }

        /// <summary>
        /// Pushes a three-part dashboard for one booking type: check ins, guests and check outs.
        /// Each page is built for that type with its own empty-list text.
        /// </summary>
        private static void OpenDashboard(BookingData.BookingTypes type)
        {
            RenmeRenNavController.PushPage(DashboardPage.Init(
                new CheckInPage(type, "You don't have any check ins"), "Check In",
                new GuestsPage(type, "You don't have any guests"), "Guests",
                new CheckOutPage(type, "You don't have any check outs"), "Check Out", true));
        }
    }
}
