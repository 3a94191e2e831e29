/*
 * Shows a ghost booking's details and lets the user check it in, which turns it into a real
 * booking through a network call. The constructor adds header labels, a customer cell and a
 * services section. A "quick" type lists the pets of this one record, and any other type lists
 * every ghost booking that shares its orderId. CheckIn repeats the same branching to read back the
 * toggles the constructor created, so the two methods must stay in step. The button disables
 * itself before CheckIn and is re-enabled only when the selection is empty or the server call
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObteMex.Views;
using ObteMex.models.dashboard;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GhostBookingDetails : ContentPage
    {
        GhostBookingData ghostBookingData;
        /// <summary>
        /// Built once in the constructor and read again by CheckIn to find which toggles are on.
        /// </summary>
        ServiceTableSection servicesSection;

        public GhostBookingDetails(GhostBookingData gData)
        {
            InitializeComponent ();

            ghostBookingData = gData;

            AddLabel("Type",ghostBookingData.type);
            AddLabel("Start Date",ghostBookingData.displayString_start);
            AddLabel("End Date", ghostBookingData.displayString_end);
            AddLabel("Assigned Kennel", "first avilable");

            mainSection.Add(InfoView_Customer.GetViewCell(ghostBookingData.customer));
            servicesSection = new ServiceTableSection();
            // The title stays empty unless there is more than one entry to choose from.
            servicesSection.tableSection.Title = "";
            BookingMenuTable.Root.Add(servicesSection.tableSection);


            if(gData.ghostBookingType == "quick")
            {
                servicesSection.AddLabel("Service", ghostBookingData.service);

                // Toggles appear only when there is a choice: two pets give two toggles, while one
                // pet gives a plain pet row.
                bool multiplePets = ghostBookingData.pets.Length > 1;

                if(multiplePets)
                {
                    servicesSection.tableSection.Title = "Select pets to book";
                }
                
                foreach(PetInfo pet in ghostBookingData.pets)
                {
                    if(multiplePets)
                    {
                        servicesSection.AddPetToggle(pet);
                    }
                    else
                    {
                        servicesSection.AddPet(pet);
                    }
                   
                }

                servicesSection.AddSeperator();
            }
            else
            {
                // CheckIn runs this same query again, so both methods branch on the count of the
                // same order's ghost bookings.
                List<GhostBookingData> ghostBookings = DashboardDataController._Instance.GetGhostBookingsWithOrderid(gData.orderId);
                bool multipleServices = ghostBookings.Count > 1;

                if (multipleServices)
                {
                    servicesSection.tableSection.Title = "Select services to book";
                }

                foreach (GhostBookingData gb in ghostBookings)
                {

                    if (multipleServices)
                    {
                        // The toggle is keyed by the ghost booking id as a string, and CheckIn
                        // looks it up by that key.
                        servicesSection.AddServiceToggleLabel("Service", gb.service, gb.id.ToString());
                    }
                    else
                    {
                        servicesSection.AddLabel("Service", gb.service);
                    }

                    servicesSection.AddPet(gb.pet);
                    servicesSection.AddSeperator();
                }
            }


        }

        void AddLabel(string title, string detail)
        {
            MainStack.Children.Add(new TitleDetailView() { Title = title, Detail = detail });
        }

        void CheckIn()
        {

            // This general message is replaced by a more specific one whenever toggles were shown.
            string emptyErrorMessage = "You must make a selection";
            List<int> selectedIds = new List<int>();

            if(ghostBookingData.ghostBookingType == "quick")
            {

                if(ghostBookingData.pets.Length > 1)
                {
                    emptyErrorMessage = "You must select at least one pet to check in";

                    foreach(PetInfo pet in ghostBookingData.pets)
                    {
                        // Only pets whose toggle is on are collected; with none on, the list stays
                        // empty.
                        if(servicesSection.GetToggleValue(pet.id.ToString()))
                        {
                            selectedIds.Add(pet.id);
                        }
                    }
                }
                else
                {
                    selectedIds.Add(ghostBookingData.pet.id);
                }
                
            }
            else
            {
                List<GhostBookingData> ghostBookings = DashboardDataController._Instance.GetGhostBookingsWithOrderid(ghostBookingData.orderId);

                if(ghostBookings.Count > 1)
                {
                    emptyErrorMessage = "You must select at least one service to check in";
                    foreach (GhostBookingData gb in ghostBookings)
                    {

                        if (servicesSection.GetToggleValue(gb.id.ToString()))
                        {
                            selectedIds.Add(gb.id);
                        }
                        
                    }
                }
                else
                {
                    // With a single service there is nothing to toggle, so this record's own id is
                    // sent.
                    selectedIds.Add(ghostBookingData.id);
                }
                
            }

            // For example, three services with none toggled leave the count at 0, so the alert
            // shows and the button comes back for a retry.
            if(selectedIds.Count > 0)
            {
                App.ShowLoadingScreen();
                GhostBookingConversionData data = new GhostBookingConversionData();
                // selectedIds holds pet ids for quick bookings and ghost booking ids otherwise,
                // and ghostBookingType tells the server which kind they are.
                data.ghostBookingId = ghostBookingData.id;
                data.selectedIds = selectedIds.ToArray();
                data.ghostBookingType = ghostBookingData.ghostBookingType;

                NetworkCom.CreateBookingFromGhostData(CreateBookingFromGhostDataComplete, data);
            }
            else
            {
                App.DisplayErrorAlert("Selection Error", emptyErrorMessage);
                checkInButton.IsEnabled = true;
            }
            
        }

        /// <summary>
        /// Callback for CreateBookingFromGhostData, and it hides the loading screen that CheckIn
        /// showed.
        /// </summary>
        void CreateBookingFromGhostDataComplete(GhostBookingConversionData data, bool sucess)
        {
            App.HideLoadingScreen();
            if(sucess)
            {
                // When a converted id comes back, this page is replaced by the new booking's
                // details; otherwise the page is simply popped.
                if(data.convertedId != null)
                {
                    RenmeRenNavController.PopAndPush(new BookingDetails((int)data.convertedId));
                }
                else
                {
                    RenmeRenNavController.PopPage();
                }
            }
            else
            {
                // On failure the page stays, so the button is re-enabled for another try.
                checkInButton.IsEnabled = true;
                App.DisplayErrorAlert("Server Error","Please Try Again");
            }
        }


        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // Disabled first so that repeated taps cannot send a second request while one is in
            // progress.
            checkInButton.IsEnabled = false;
            CheckIn();
        }
    }
}
