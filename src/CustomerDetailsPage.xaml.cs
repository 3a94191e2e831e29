/*
 * Shows one customer's profile page. The constructor shows the loading screen and adds toolbar
 * buttons. DisplayData then fills the table sections from a CustomerProfile, removes sections that
 * are empty or not permitted, and hides the loading screen. DisplayData sets the Data field, and
 * most handlers read it, so they expect DisplayData to have run first. Each time the page appears
 * it points the shared note callbacks back at itself, so that new or edited notes carry this
 * customer's details.
 */
using System;
using System.Collections.Generic;
using ObteMex.Views;
using Xamarin.Forms;
using static Xamarin.Forms.Device;

namespace ObteMex
{
    public partial class CustomerDetailsPage : ContentPage
    {
        //variables
        CustomerProfile Data;
        private NotesTableSectionController NotesTableController = new NotesTableSectionController();
        bool _fromPetProfile;

        public CustomerDetailsPage(bool fromPetProfile)
        {
            InitializeComponent();
            _fromPetProfile = fromPetProfile;
            Title = "Customer Profile";
            // The page stays hidden behind the loading screen until DisplayData ends with
            // ShowLoading(false).
            ShowLoading(true);
            RenmeRenNavController.PushToolbarButton(this,ToolBarButtons.NewNote,RenmeRenNotes.NewNoteTapped);
            // The new task button is added only for users allowed to create tasks; the note and
            // message buttons are always added.
            if (PermissionsController.hasPermission(PermissionsController.permission.canCreateTask))
            {
                RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.NewTask, NewTaskPress);
            }

            RenmeRenNavController.PushToolbarButton(this,ToolBarButtons.NewMessage,OnMessage);
            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not once, because another page may have replaced the
            // shared note callbacks while this one was hidden.
            NotesOnAppear();
        }

        private void ShowLoading(bool loading)
        {
            App.SetLoadingScreen(loading);
            MainContent.IsVisible = !loading;
        }

        

        public void DisplayData(CustomerProfile data)
        {
            // new Uri throws on a null or relative imageUrl, so imageUrl must be an absolute
            // address.
            ProfileImage.Source = ImageSource.FromUri(new Uri(data.imageUrl));
            Data = data;

            NameLabel.Text = Data.Name;

            //contact table
            if (!PermissionsController.hasPermission(PermissionsController.permission.canViewCustomerContactInformation))
            {
                //hide contact so far as eliminating it from page
                CustomerTableView.Root.Remove(ContactTable);
                AddressLabel.IsVisible = false;
                MapSearchIcon.IsVisible = false;
                
            }
            else
            {
                // With permission, the map icon is shown only when the address can be searched.
                MapSearchIcon.IsVisible = Data.CanSearchAddress;
            }
            
            // Contact cells are added even when ContactTable was removed above; the removed
            // section is no longer in the table, so those cells are not shown.
            TextCell cell;
            if (!string.IsNullOrEmpty(data.email))
            {
                cell = new TextCell();
                cell.Text = "email";
                cell.Detail = data.email;
                cell.Tapped += OnEmail;
                ContactTable.Add(cell);
            }

            if (data.phoneNumberArray != null && data.phoneNumberArray.Length != 0)
            {
                // Only numbers marked valid get a cell. Each cell keeps the number in Detail,
                // which OnCall reads back.
                foreach(var obj in data.phoneNumberArray)
                    if (obj.isValid)
                    {
                        cell = new TextCell();
                        cell.Text = obj.type;
                        cell.Detail = obj.number;
                        cell.Tapped += OnCall;
                        ContactTable.Add(cell);
                    }
            }
            
            AddressLabel.Text = data.Address;


            //pets table
            if (data.Pets.Count < 1)
            {
                // With no pets the section is removed, and the loop below adds nothing.
                CustomerTableView.Root.Remove(PetsTable);
            }

            foreach(var pet in data.Pets)
            {
                var petView = new InfoView_Pet(pet, true);
                PetsTable.Add(petView.GetViewCell());
            }


            //color codes
            if (data.colorCodes.Length != 0)
            {
                // A customer with no color codes has its color code section removed instead.
                ColorCodeController.TableInit_cus(ColorCodeTable, data.colorCodes);
            }
            else
            {
                CustomerTableView.Root.Remove(ColorCodeTable);
            }

            //Notes
            NotesTableController.Init(NotesTabel, CustomerTableView);
            // The notes controller is given its section and table before notes are added, so each
            // AddNoteView has a section to fill.
            foreach (var note in data.notes)
            {
                NotesTableController.AddNoteView(note);
            }

            FormDataController.DisplayFormData(CustomerTableView, Data.FormData);


            ShowLoading(false);
        }

        public void OnAddressTapped(object sender, EventArgs e)
        {
            // The whole name and address block takes the tap, so it is ignored here when the
            // address cannot be searched or the user may not see the customer's contact details.
            if (Data.CanSearchAddress && PermissionsController.hasPermission(PermissionsController.permission.canViewCustomerContactInformation))
            {
                App.DisplayQuestionPrompt("Open Maps", "Lookup customer address on maps application?", OpenMap);
            }
        }

        void OpenMap(bool response)
        {
            if (response)
            {
                // The map query uses SingleLineAddress rather than the Address text shown on the
                // page.
                var uri = new Uri(GetMapString(Data.SingleLineAddress));

                Xamarin.Essentials.Launcher.OpenAsync(uri);
            }
        }

        string GetMapString(string address)
        {
            var result = "";
            switch(Device.RuntimePlatform)
            {
                case Device.iOS:
                    result = "http://maps.apple.com/maps?q=" + address.Replace(' ', '+');
                    break;
                case Device.Android:
                    result = "geo:0,0?q=" + address;
                    break;
            }

            return result;
        }

        public void OnCall (object sender, EventArgs e)
        {
            // The number comes from the tapped cell's Detail, so each phone cell dials its own
            // number.
            App.MakeCall((sender as TextCell).Detail);
        }

        public void OnEmail(object sender, EventArgs e)
        {
            // The address comes from Data rather than from the tapped cell; only one email cell is
            // ever added.
            App.SendEmail(Data.email);
        }

        public void OnMessage()
        {
            App.SendNewMessage(new NewMessageData
            {
                toId = Data.id
            },Data.Name);
        }

        public void OnViewBookings(object sender, EventArgs e)
        {
            // Opens three booking tabs for this customer (recent, upcoming and pending), each with
            // its own empty-state text.
            RenmeRenNavController.PushPage(DashboardPage.Init_BookingsStyle(
                new CustomerBookingsPage(Data.id,CustomerBookingsPage.TypeFilter.recent,"No Recent Bookings"),"Recent",
                new CustomerBookingsPage(Data.id,CustomerBookingsPage.TypeFilter.upcoming, "No Upcoming Bookings"),"Upcoming",
                new CustomerBookingsPage(Data.id,CustomerBookingsPage.TypeFilter.pending, "No Pending Bookings"),"Pending",
                true));
        }

        // NOTES CONTROLLS-----------------------------
        void NotesOnAppear()
        {
            // These are shared static callbacks, so whichever page appeared last receives note
            // events.
            RenmeRenNotes.OnNewNote = OnNewNote;
            RenmeRenNotes.OnEditNote = OnEditNote;

            NotesTableController.NotesOnAppear(true);
        }

        void OnNewNote(NoteDataObject obj)
        {
            
            // New notes are linked to this customer by id. Edits below only set the display name,
            // so they keep the link the note already has.
            obj.customerId = Data.id;
            obj.displayName = Data.Name;
            App.NewNote(obj);
        }

        void OnEditNote(NoteDataObject obj)
        {
            obj.displayName = Data.Name;
            App.EditNote(obj);
        }
        // -------------------------------

        void NewTaskPress()
        {
            // The task is linked by the customer link type's name and this customer's id.
            App.NewTask(new RenmeRenTask
            {
                linkedType = PPCDataTypes.LinkTypes.customer.ToString(),
                linkedId = Data.id
            });
        }

        public void OnViewGalleries(object sender,EventArgs e)
        {
            // Opens the albums for this customer's id.
            RenmeRenNavController.PushPage(new AlbumsPage(Data.id));
        }
        
    }
}
