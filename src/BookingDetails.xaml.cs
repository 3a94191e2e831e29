/*
 * Loads one booking from the network, fills this page's labels, toolbar and three notes tables,
 * and lets staff check the pet in or out. The constructor's fetch calls SetData, which builds the
 * profile rows, toolbar buttons and note tables. Later appearances call ReloadData, which
 * refetches but only clears and refills the notes. The Data field is what every later handler
 * reads, so ReloadData, check-in and the note callbacks rely on SetData having run first. An
 * updating flag stops a second check-in or check-out from being sent while one is pending.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static ObteMex.RenmeRenNavController;

namespace ObteMex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BookingDetails : ContentPage
	{
		/// <summary>
		/// Null until the first fetch completes; ReloadData uses that to skip refreshing before
		/// SetData has run.
		/// </summary>
		BookingData Data;
		/// <summary>
		/// One controller per notes table; SetData binds each to its table, and ReloadData clears
		/// them before ParseNotesData refills them.
		/// </summary>
		NotesTableSectionController BookingNotesTableController = new NotesTableSectionController();
		NotesTableSectionController PetNotesTableController = new NotesTableSectionController();
		NotesTableSectionController CustomerNotesTableController = new NotesTableSectionController();

		public BookingDetails (int bookingId)
		{
			InitializeComponent ();
			LoadData(bookingId);
		}

		public void LoadData(int bookingId)
		{
			ShowLoading(true);
			NetworkCom.GetBookingData(SetData, bookingId);
		}

		void ShowLoading(bool loading)
		{
			App.SetLoadingScreen(loading);
			MainContent.IsVisible = !loading;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// If the constructor's fetch has not returned yet, Data is still null and this does
			// nothing.
			ReloadData();
		}

		public void ReloadData()
		{
			if(Data != null)
			{
				ShowLoading(true);
				NetworkCom.GetBookingData((data) => {
					ShowLoading(false);
					Data = data;
					// Only the notes are refreshed here; labels, toolbar buttons and profile rows
					// keep the values SetData gave them, so changes to other booking fields do not
					// show on reload.
					BookingNotesTableController.InitClear();
					PetNotesTableController.InitClear();
					CustomerNotesTableController.InitClear();
					ParseNotesData();
				}, Data.id);
			}
		}

		public void SetData(BookingData data)
		{
			ShowLoading(false);
			Data = data;
			RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.NewNote, RenmeRenNotes.NewNoteTapped);
			if(Data.NeedsCheckin || Data.NeedsCheckout)
			{
				if(PermissionsController.hasPermission(PermissionsController.permission.canCreateTask))
				{
					RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.NewTask, NewTaskPress);
				}
			}

			// Check-in takes precedence: a booking flagged as needing both shows only the check-in
			// button and the check-in late label.
			if (Data.NeedsCheckin)
			{
				RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.CheckIn, OnCheckIn);
				LateLabel.Text = "LATE FOR CHECK-IN";
				LateLabel.IsVisible = Data.LateCheckin;
			}
			else if (Data.NeedsCheckout)
			{
				RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.CheckOut, OnCheckOut);
				LateLabel.Text = "LATE FOR CHECK-OUT";
				LateLabel.IsVisible = Data.LateCheckout;
			}
			else
			{
				LateLabel.IsVisible = false;
			}

			OrderTypeLabel.Text = Data.type.ToString();
			if(Data.service != null && !string.IsNullOrWhiteSpace(Data.service))
			{
				OrderServiceView.IsVisible = true;
				OrderServiceLabel.Text = Data.service;
			}

			// Rows are appended, not replaced, so a second call to SetData on the same page would
			// add a second customer and pet row.
			ProfileSection.Add(Views.InfoView_Customer.GetViewCell(Data.customer));
			ProfileSection.Add(UsefulFunctions.GetSeperator());
			ProfileSection.Add(Views.InfoView_Pet.GetViewCell(Data.pet));
			ProfileSection.Add(UsefulFunctions.GetSeperator());

			StartTimeLabel.Text = Data.displayString_start;
			EndTimeLabel.Text = Data.displayString_end;

			KennelView.IsVisible = !String.IsNullOrEmpty(Data.kennel);
			// When the booking awaits check-out the label keeps its text from the XAML; otherwise
			// it reads as the assigned kennel.
			if (!Data.NeedsCheckout)
			{
				LocationLabel.Text = "Assigned Kennel: ";
			}

			KennelLabel.Text = Data.kennel;

			if(Data.assignedUser != null)
			{
				AssignedUserView.IsVisible = true;
				AssignmentLabel.Text = Data.assignedUser.name;
			}

			if(Data.checkedInTime != null)
			{
				CheckinTimeView.IsVisible = true;
				CheckinTimeLabel.Text = Data.displayString_checkedIn;
			}
			if(Data.checkedOutTime != null)
			{
				CheckoutTimeView.IsVisible = true;
				CheckoutTimeLabel.Text = Data.displayString_checkedOut;
			}

			PetNotesTableController.Init(PetNotesTabel, BookingMenuTable);
			BookingNotesTableController.Init(NotesTabel, BookingMenuTable);
			CustomerNotesTableController.Init(CustomerNotesTabel, BookingMenuTable);
			ParseNotesData();

			if(Data.FormData != null)
			{
				FormDataController.DisplayFormData(BookingMenuTable, Data.FormData);
			}
		}

		void ParseNotesData()
		{
			if (Data.bookingNotes != null)
			{
				foreach (NoteDataObject v in Data.bookingNotes)
				{
					BookingNotesTableController.AddNoteView(v);
				}
			}
			if (Data.petNotes != null)
			{
				foreach (NoteDataObject v in Data.petNotes)
				{
					PetNotesTableController.AddNoteView(v);
				}
			}
			if (Data.customerNotes != null)
			{
				foreach (NoteDataObject v in Data.customerNotes)
				{
					CustomerNotesTableController.AddNoteView(v);
				}
			}
			// Registers this page's handlers on the static RenmeRenNotes hooks each time the notes
			// are parsed, so new and edited notes are routed here again after another page has set
			// its own.
			NotesOnAppear();
		}

		public void OnViewCustomer(object sender, EventArgs e)
		{
			App.ViewCustomerProfile(Data.customer.id);
		}

		public void OnViewPet(object sender, EventArgs e)
		{
			App.ViewPetProfile(Data.pet.id);
		}

		bool updating = false;

		public async void OnCheckIn()
		{
			if(updating)
			{
				return;
			}
			var latetext = "";
			// Only the date parts are compared, so a check-in later on the start day gets no
			// warning. A booking without a start time gets no warning either.
			if(DateTime.Now.Date < Data.start?.Date)
			{
				latetext = "\n\nWarning: This booking is for a later date.";
			}
			bool answer = await DisplayAlert("Check In", $"Check in {Data.pet.name}?" + latetext, "Yes", "No");
			if (answer)
			{
				// Set only after the user confirms, so answering No leaves the buttons usable; the
				// local time is stamped on Data before the update is sent.
				updating = true;
				Data.checkedInTime = DateTime.Now;
				NetworkCom.UpdateBooking(BookingUpdateComplete, Data);
			}
		}

		public async void OnCheckOut()
		{
			if(updating)
			{
				return;
			}
			bool answer = await DisplayAlert("Check Out", $"Check out {Data.pet.name}?", "Yes", "No");
			if (answer)
			{
				updating = true;
				Data.checkedOutTime = DateTime.Now;
				NetworkCom.UpdateBooking(BookingUpdateComplete, Data);
			}
		}

		/// <summary>
		/// On success the dashboard copy is updated and the page is popped, leaving updating true;
		/// on failure the flag is cleared so the user can retry, though the stamped time stays on
		/// Data.
		/// </summary>
		void BookingUpdateComplete(BookingData update, bool sucess)
		{
			if(sucess)
			{
				DashboardDataController._Instance.UpdateBooking(update);
				Navigation.PopAsync();
			}
			else
			{
				updating = false;
				DisplayAlert("Error Updating", "Couldnt update the booking", "Ok");
			}
		}

		void NewTaskPress()
		{
			App.NewTask(new RenmeRenTask()
			{
				linkedType = PPCDataTypes.LinkTypes.booking.ToString(),
				linkedId = Data.id,
			});
		}

		void NotesOnAppear()
		{
			RenmeRenNotes.OnNewNote = OnNewNote;
			RenmeRenNotes.OnEditNote = OnEditNote;
			BookingNotesTableController.NotesOnAppear(true);
			PetNotesTableController.NotesOnAppear(false);
			CustomerNotesTableController.NotesOnAppear(false);
		}

		void OnNewNote(NoteDataObject obj)
		{
			// Notes created from this page are always attached to this booking and its order.
			obj.orderId = Data.orderId;
			obj.bookingId = Data.id;
			obj.displayName = $"Booking: {Data.id}";
			App.NewNote(obj);
		}

		void OnEditNote(NoteDataObject obj)
		{
			// The note's id decides which table it came from and so its display name: booking
			// notes get "Booking: " plus the id, pet notes the pet name, customer notes the
			// customer name; an id found in no table keeps its existing name.
			if (BookingNotesTableController.HasNote(obj.id))
			{
				obj.displayName = $"Booking: {Data.id}";
			}
			else if (PetNotesTableController.HasNote(obj.id))
			{
				obj.displayName = Data.pet.name;
			}
			else if (CustomerNotesTableController.HasNote(obj.id))
			{
				obj.displayName = Data.customer.Name;
			}
			App.EditNote(obj);
		}
	}
}
