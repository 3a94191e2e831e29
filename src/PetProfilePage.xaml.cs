/*
 * Shows one pet's profile. The constructor sets up the toolbar and turns the loading screen on,
 * and the page waits for DisplayData to supply a PetProfile. DisplayData stores it, fills the
 * stats, color-code, notes, contact and form tables, and then hides the loading screen. The note,
 * task and photo handlers all read the stored profile, so they depend on DisplayData having run
 * first. Contact cells keep their ContactInfo or raw phone/email string as BindingContext, and the
 * tap handlers read it back from there.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PetProfilePage : ContentPage
    {
        /// <summary>
        /// Set only by DisplayData. OnNewNote, OnEditNote, NewTaskPress and ImportPhotoPressed all
        /// dereference it, so it is null until that call.
        /// </summary>
        PetProfile Data;
        /// <summary>
        /// Passed on to the customer info view built in DisplayData.
        /// </summary>
        private bool _fromCustomerProfile;

        NotesTableSectionController NotesTableController = new NotesTableSectionController();

        

        public PetProfilePage(bool fromCustomerProfile)
        {
            InitializeComponent();
            _fromCustomerProfile = fromCustomerProfile;

            Title = "Pet Profile";
            // The page stays hidden behind the loading screen until DisplayData ends with
            // ShowLoading(false).
            ShowLoading(true);
            RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.NewNote, RenmeRenNotes.NewNoteTapped);
            // With the permission the toolbar gets three buttons: New Note, New Task and Import
            // Photo. Without it, New Task is left out.
            if (PermissionsController.hasPermission(PermissionsController.permission.canCreateTask))
            {
                RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.NewTask, NewTaskPress);
            }
            RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.ImportPhoto, ImportPhotoPressed);

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The note callbacks are static on RenmeRenNotes, so each appearance rebinds them to
            // this page; otherwise notes made here could go to whichever page set them last.
            NotesOnAppear();

        }



        /// <summary>
        /// Switches the app-wide loading screen and this page's content in opposite directions.
        /// </summary>
        private void ShowLoading(bool loading)
        {
            App.SetLoadingScreen(loading);
            MainContent.IsVisible = !loading;
        }



        public void DisplayData(PetProfile data)
        {
            Data = data;

            // The customer cell is added first, so ContactInfoTable lists the customer, then the
            // additional contact, then emergency contacts, then vets.
            var customerInfoView = new ObteMex.Views.InfoView_Customer(data.customerInfo, _fromCustomerProfile);

            ContactInfoTable.Add(customerInfoView.GetViewCell());

            ProfileImage.Source = ImageSource.FromUri(new Uri(data.imageUrl));

            
            NameLabel.Text = data.name;

            // AddPetStat skips null or empty values, so a pet with no breed gets no Breed row.
            AddPetStat("Species", data.species);
            AddPetStat("Breed", data.breed);
            AddPetStat("colour", data.color);
            AddPetStat("sex", data.sex);
            AddPetStat("birthday", data.birthday);
            AddPetStat("status", data.status);

            // When there are no color codes, the section is removed from InfoTable so that no
            // empty section is shown.
            if (data.colorCodes.Length != 0)
            {
                ColorCodeController.TableInit_pet(ColorCodeTable, data.colorCodes);
            }
            else
            {
                InfoTable.Root.Remove(ColorCodeTable);
            }

            // The controller is initialised with its tables before any note views are added.
            NotesTableController.Init(NotesTabel, InfoTable);
            foreach (var note in data.notes)
            {
                NotesTableController.AddNoteView(note);
            }

            if (data.additionalContact != null)
                AddContactInfo(data.additionalContact, "Additional Contact/Owner");

            foreach (var cInfo in data.emergencyContacts)
                AddContactInfo(cInfo, "Emergency Contact");

            foreach (var cInfo in data.vets)
            {
                AddContactInfo(cInfo, "Vet");
            }

            FormDataController.DisplayFormData(InfoTable, Data.FormData);

            ShowLoading(false);
        }



        /// <summary>
        /// Builds a disabled, 18-unit-high row holding a bare label. AddPetStat fills in the text.
        /// </summary>
        ViewCell NewPetStatCell()
        {
            var cell = new ViewCell();
            cell.IsEnabled = false;
            cell.Height = 18;

            var label = new Label();
            label.FontSize = 12;
            label.VerticalTextAlignment = TextAlignment.Center;
            label.Margin = new Thickness(18, 0);

            cell.View = label;
            return cell;
        }


        /// <summary>
        /// Every contact kind, vets included, gets a title cell that calls
        /// OnEmergencyContactTapped. Phone and email rows are added only when those values are
        /// non-empty.
        /// </summary>
        void AddContactInfo(ContactInfo cInfo, string Title)
        {
            TextCell titleC = new TextCell();
            titleC.Text = Title;
            titleC.Detail = cInfo.name;
            titleC.Tapped += OnEmergencyContactTapped;
            titleC.BindingContext = cInfo;

            ContactInfoTable.Add(titleC);

            if (!string.IsNullOrEmpty(cInfo.phone))
            {
                ContactInfoTable.Add(newContectElement("phone", cInfo.phone, OnEmergencyPhoneTap));
            }

            if (!string.IsNullOrEmpty(cInfo.email))
            {
                ContactInfoTable.Add(newContectElement("email", cInfo.email, OnEmergencyMailTap));
            }
        }

        ViewCell newContectElement(string title, string data, EventHandler OnTap)
        {
            ViewCell cell = new ViewCell();
            Label lbl = new Label();
            lbl.VerticalTextAlignment = TextAlignment.Center;

            lbl.Text = $"{title}: {data}";
            // The raw phone or email string becomes the BindingContext, and OnEmergencyPhoneTap
            // and OnEmergencyMailTap cast it back to string.
            cell.BindingContext = data;
            cell.Tapped += OnTap;
            lbl.Margin = new Thickness(18, 0);

            cell.View = lbl;
            return cell;
        }
        void AddPetStat(string title, string data)
        {
            if (string.IsNullOrEmpty(data))
                return;
            var c = NewPetStatCell();
            (c.View as Label).Text = $"{title}: {data}";
            StatsTable.Add(c);
        }



        /// <summary>
        /// Calls the phone number when there is one. Otherwise it passes the email to SendEmail as
        /// it is.
        /// </summary>
        public void OnEmergencyContactTapped(object sender, EventArgs e)
        {
            var cInfo = (sender as TextCell).BindingContext as ContactInfo;
            if (!string.IsNullOrEmpty(cInfo.phone))
            {
                App.MakeCall(cInfo.phone);
            }
            else
            {
                App.SendEmail(cInfo.email);
            }
        }


        public void OnEmergencyPhoneTap(object sender, EventArgs e)
        {
            App.MakeCall((sender as ViewCell).BindingContext as string);
        }

        public void OnEmergencyMailTap(object sender, EventArgs e)
        {
            App.SendEmail((sender as ViewCell).BindingContext as string);
        }



        void NotesOnAppear()
        {
            RenmeRenNotes.OnNewNote = OnNewNote;
            RenmeRenNotes.OnEditNote = OnEditNote;
            NotesTableController.NotesOnAppear(true);
        }

        private void OnNewNote(NoteDataObject obj)
        {
            // New notes are stamped with both the pet id and the pet name. Edited notes get only
            // the name.
            obj.petId = Data.id;
            obj.displayName = Data.name;
            App.NewNote(obj);
        }

        private void OnEditNote(NoteDataObject obj)
        {
            obj.displayName = Data.name;
            App.EditNote(obj);
        }



        void NewTaskPress()
        {
            // Links the task to this pet through the pet link type's name and the pet id.
            var newTask = new RenmeRenTask()
            {
                linkedType = PPCDataTypes.LinkTypes.pet.ToString(),
                linkedId = Data.id
            };
            App.NewTask(newTask);                
        }

        void ImportPhotoPressed()
        {
            // Opens the albums for the owning customer's id, not for the pet's id.
            RenmeRenNavController.PushPage(new AlbumsPage(Data.customerId));
        }
    }
}
