/*
 * Shows one booking request and lets the user confirm it as booked or keep it pending. LoadData
 * fetches the request over the network; DataLoaded either renders it through DisplayData or pops
 * the page. DisplayData fills the customer, pet, purchase-summary and notes tables, and adds one
 * picker for each required assignment that belongs to a booked pet. OnConfirm requires every such
 * picker to have a selection before UpdateRequest sends status "booked" with the chosen
 * assignments, while OnPend sends "pending" without them. A successful update pops the page, and
 * the notes callbacks are re-pointed at this page each time it appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ObteMex.Views;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestDetailsPage : ContentPage
    {
        /// <summary>
        /// Pickers in creation order: pet order first, then assignment order within each pet.
        /// UpdateRequest pairs entry i here with Data.requiredAssignments[i], so the two line up
        /// when that array is already grouped in the order of Data.pets and every assignment
        /// matches a booked pet.
        /// </summary>
        List<Picker> AssignmentPickers = new List<Picker>();
        /// <summary>
        /// Null until DisplayData runs; NeedAssignments, the button handlers and the note callbacks
        /// all dereference it.
        /// </summary>
        RequestDetails Data;
        /// <summary>
        /// Keyed by pet id; Dictionary.Add throws if two pets share an id.
        /// </summary>
        Dictionary<int, PetInfo> BookedPets = new Dictionary<int, PetInfo>();
        NotesTableSectionController NotesTableController = new NotesTableSectionController();
        /// <summary>
        /// Height unit per text line of a summary row, so a three-line item gets a 45-unit cell.
        /// </summary>
        int viewCellHeightMod = 15;
        Thickness stackMargin;

        /// <summary>
        /// True only when the array exists and has at least one entry.
        /// </summary>
        public bool NeedAssignments { get => Data.requiredAssignments != null && Data.requiredAssignments.Length > 0; }
        public RequestDetailsPage()
        {
            InitializeComponent();

            Title = "Request Details";

            RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.NewNote, RenmeRenNotes.NewNoteTapped);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Re-registers the note callbacks every time the page becomes visible, so notes
            // created after returning from another page still attach to this order.
            NotesOnAppear();
        }

        private void ShowLoading(bool loading)
        {
            App.SetLoadingScreen(loading);
            // Content stays hidden while loading so half-filled tables are never shown.
            MainContent.IsVisible = !loading;
        }

        /// <summary>
        /// Must be called after construction; nothing is displayed until the network callback
        /// reaches DataLoaded.
        /// </summary>
        public void LoadData(int requestId)
        {
            ShowLoading(true);
            NetworkCom.GetRequestDetail(DataLoaded, requestId);
        }

        /// <summary>
        /// On failure the page is popped instead of showing empty tables; the loading screen is
        /// cleared in both cases.
        /// </summary>
        void DataLoaded(RequestDetails data, bool success)
        {
            if (success)
            {
                DisplayData(data);
            }
            else
            {
                RenmeRenNavController.PopPage();
            }

            ShowLoading(false);
        }

        void DisplayData(RequestDetails data)
        {
            Data = data;

            TypeLabel.Text = Data.TitleDisplay;

            customerInfoView.InitInfoView(data.customer, false);

            foreach (PetInfo pet in Data.pets)
            {
                InfoView_Pet petView = new InfoView_Pet(pet, false);

                BookedPets.Add(pet.id, pet);

                PetsTable.Add(petView.GetViewCell());

                // Example: pets A and B with assignments [A-walk, B-walk, A-feed] create pickers
                // in the order A-walk, A-feed, B-walk.
                if (NeedAssignments)
                {
                    for (int j = 0; j < Data.requiredAssignments.Length; j++)
                    {
                        AssignmentData assignment = Data.requiredAssignments[j];
                        if (pet.id == assignment.pet_id)
                        {
                            ViewCell viewCell = new ViewCell();
                            Picker picker = new Picker();
                            picker.Title = string.Format("{0} for {1}", assignment.description, pet.name);
                            AssignmentPickers.Add(picker);

                            // Picker options are the option names in array order, so SelectedIndex
                            // later indexes straight back into assignment.data.
                            for (int k = 0; k < assignment.data.Length; k++)
                            {
                                picker.Items.Add(assignment.data[k].name);
                            }

                            viewCell.View = picker;
                            PetsTable.Add(viewCell);
                        }
                    }
                }
            }

            // Only the dates row is created hidden; the other three rows stay visible.
            FormatBookingDetailLabel(petCountLabel, $"Pets Booked: {Data.pets.Count()}", true);
            FormatBookingDetailLabel(bookingNumberLabel, $"Booking Number: {Data.bookingNumber}", true);
            FormatBookingDetailLabel(bookingStatusLabel, $"Booking Status: {Data.status}", true);
            FormatBookingDetailLabel(datesAndTimesDisplayLabel, $"Dates and time: {Data.datesAndTimesDisplay}", false);

            // Rows are added in a fixed order: line items, subtotal, italic tax lines, then a bold
            // total.
            foreach (SummaryItem item in Data.purchaseSummary.items)
            {
                BookingSummaryTable.Add(GenerateLineItemViewCellSimplified(item.labelArray, item.lineTotal));
            }

            BookingSummaryTable.Add(GenerateTotalLineViewCell("Sub Total", Data.purchaseSummary.subtotal));

            foreach (LabelValueObject obj in Data.purchaseSummary.taxItems)
            {
                BookingSummaryTable.Add(GenerateTotalLineViewCell(obj.label, obj.value, FontAttributes.Italic));
            }

            BookingSummaryTable.Add(GenerateTotalLineViewCell("Total", Data.purchaseSummary.total, FontAttributes.Bold));

            // The controller must be initialised with its tables before any note view is added.
            NotesTableController.Init(NotesTabel, InfoTable);

            foreach (NoteDataObject notes in data.notes)
            {
                NotesTableController.AddNoteView(notes);
            }

            // Once the request is no longer pending, the email toggle and the confirm and pend
            // buttons are removed, so it can only be viewed.
            if (Data.Status != PPCDataTypes.OrderStatus.pending)
            {
                customerInfoTable.Remove(emailCustomerCell);
                MainContent.Children.Remove(ButtonContent);
            }

            ShowLoading(false);
        }

        void Return()
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// Requires the label to sit directly inside a ViewCell; the text is set, the cell fixed at
        /// height 20, and its view shown or hidden.
        /// </summary>
        void FormatBookingDetailLabel(Label label, string text, bool labelVisible)
        {
            label.Text = text;
            label.VerticalTextAlignment = TextAlignment.Center;
            (label.Parent as ViewCell).Height = 20;
            (label.Parent as ViewCell).View.IsVisible = labelVisible;
        }

        /// <summary>
        /// Stops at the first picker without a selection and names it in the alert, for example
        /// "You need to Walker for Rex.", so nothing is sent until all are chosen.
        /// </summary>
        public async void OnConfirm(object sender, EventArgs args)
        {
            if (NeedAssignments)
            {
                foreach (Picker picker in AssignmentPickers)
                {
                    if (picker.SelectedIndex < 0)
                    {
                        await DisplayAlert("Selection Required", $"You need to {picker.Title}.", "Ok");
                        return;
                    }
                }
            }

            UpdateRequest("booked", true);
        }

        public void OnPend(object sender, EventArgs args)
        {
            UpdateRequest("pending", false);
        }

        /// <summary>
        /// Builds the update from the request id and the given status; assignments are attached
        /// only when some are required and SetAssignments is true, so pending updates never carry
        /// them.
        /// </summary>
        void UpdateRequest(string status, bool SetAssignments = true)
        {
            RequestUpdate request = new RequestUpdate();
            request.id = Data.id;
            request.status = status;

            if (NeedAssignments && SetAssignments == true)
            {
                List<Assignment> assignments = new List<Assignment>();


                for (int i = 0; i < AssignmentPickers.Count; i++)
                {
                    AssignmentData assignmentData = Data.requiredAssignments[i];
                    Picker picker = AssignmentPickers[i];

                    // SelectedIndex picks the chosen option's id; OnConfirm guarantees it is not
                    // -1 on the booked path.
                    Assignment assign = new Assignment()
                    {
                        id = assignmentData.id,
                        petId = assignmentData.pet_id,
                        assignedId = assignmentData.data[picker.SelectedIndex].id
                    };

                    assignments.Add(assign);
                }

                request.assignments = assignments.ToArray();
            }

            // The email choice comes from the switch cell's current state.
            request.emailCustomer = emailCustomerCell.On;

            ShowLoading(true);
            // The loading screen is cleared first; on failure the page simply stays open with its
            // current selections.
            NetworkCom.UpdateRequestDetail((dr, success) =>
            {
                ShowLoading(false);
                if (success)
                {
                    Return();
                }
            }, request);
        }

        /// <summary>
        /// Each label copies the shared LabelOptions at the moment it is created, so switching to
        /// End alignment affects only the line-total label.
        /// </summary>
        ViewCell GenerateLineItemViewCell(string pet, string service, string quantity, string unitPrice, string lineTotal, FontAttributes fAB = FontAttributes.None)
        {
            ViewCell cell = new ViewCell();
            StackLayout layout = new StackLayout();
            layout.Orientation = StackOrientation.Horizontal;
            layout.HorizontalOptions = LayoutOptions.FillAndExpand;
            layout.VerticalOptions = LayoutOptions.FillAndExpand;

            LabelOptions labelOptions = new LabelOptions();
            labelOptions.fontAtbs = fAB;
            labelOptions.HorizontalOptions = LayoutOptions.EndAndExpand;

            layout.Children.Add(GetLineItemLabel(pet, labelOptions));
            layout.Children.Add(GetLineItemLabel(service, labelOptions));
            layout.Children.Add(GetLineItemLabel(quantity, labelOptions));

            labelOptions.horizontalTextAlign = TextAlignment.End;
            layout.Children.Add(GetLineItemLabel(lineTotal, labelOptions));

            cell.View = layout;
            return cell;
        }

        /// <summary>
        /// The label lines are joined into one multi-line label and the cell height scales with
        /// their count, e.g. two lines give 2 × 15 = 30.
        /// </summary>
        ViewCell GenerateLineItemViewCellSimplified(string[] labelArray, string lineTotal, FontAttributes fAB = FontAttributes.None)
        {
            ViewCell cell = new ViewCell();
            StackLayout layout = new StackLayout();
            layout.Margin = stackMargin;
            layout.Orientation = StackOrientation.Horizontal;
            layout.HorizontalOptions = LayoutOptions.FillAndExpand;
            layout.VerticalOptions = LayoutOptions.FillAndExpand;

            LabelOptions labelOptions = new LabelOptions();
            labelOptions.fontAtbs = fAB;
            labelOptions.horizontalTextAlign = TextAlignment.Start;
            labelOptions.verticalTextAlign = TextAlignment.Center;
            labelOptions.HorizontalOptions = LayoutOptions.FillAndExpand;

            // An empty labelArray gives a zero-height cell.
            cell.Height = labelArray.Length * viewCellHeightMod;

            string builder = string.Join("\n", labelArray);

            layout.Children.Add(GetLineItemLabel(builder, labelOptions));

            labelOptions.horizontalTextAlign = TextAlignment.End;
            labelOptions.HorizontalOptions = LayoutOptions.End;
            layout.Children.Add(GetLineItemLabel(lineTotal, labelOptions));

            cell.View = layout;
            return cell;
        }

        /// <summary>
        /// The caption fills the row and is right-aligned, pushing the value to the far end; the
        /// cell is one height unit tall.
        /// </summary>
        ViewCell GenerateTotalLineViewCell(string label, string value, FontAttributes fAB = FontAttributes.None)
        {
            ViewCell cell = new ViewCell();
            StackLayout layout = new StackLayout();
            layout.Margin = stackMargin;
            layout.Orientation = StackOrientation.Horizontal;
            layout.HorizontalOptions = LayoutOptions.FillAndExpand;
            layout.VerticalOptions = LayoutOptions.FillAndExpand;

            LabelOptions labelOptions = new LabelOptions();
            labelOptions.fontAtbs = fAB;
            labelOptions.horizontalTextAlign = TextAlignment.End;
            labelOptions.verticalTextAlign = TextAlignment.Center;
            labelOptions.HorizontalOptions = LayoutOptions.FillAndExpand;

            layout.Children.Add(GetLineItemLabel(label, labelOptions));
            labelOptions.HorizontalOptions = LayoutOptions.End;
            layout.Children.Add(GetLineItemLabel(value, labelOptions));

            cell.View = layout;
            cell.Height = viewCellHeightMod;

            return cell;
        }

        /// <summary>
        /// Copies every option onto a new Label, so later changes to lOps do not affect labels
        /// already built.
        /// </summary>
        Label GetLineItemLabel(string val, LabelOptions lOps)
        {
            Label label = new Label { FontSize = lOps.FontSize, FontAttributes = lOps.fontAtbs, Text = val };
            label.Margin = lOps.Margins;
            label.WidthRequest = lOps.WidthRequest;

            label.HorizontalOptions = lOps.HorizontalOptions;
            label.HorizontalTextAlignment = lOps.horizontalTextAlign;
            label.VerticalTextAlignment = lOps.verticalTextAlign;

            label.BackgroundColor = lOps.BackgroundColor;
            return label;
        }

        #region Notes
        void NotesOnAppear()
        {
            RenmeRenNotes.OnNewNote = OnNewNote;
            RenmeRenNotes.OnEditNote = OnEditNote;
            NotesTableController.NotesOnAppear(true);
        }

        /// <summary>
        /// New notes are tied to this order through its id and get a display name built from it
        /// before being handed to App.
        /// </summary>
        void OnNewNote(NoteDataObject obj)
        {
            obj.orderId = Data.id;
            obj.displayName = $"Order ID: {Data.id}";
            App.NewNote(obj);
        }

        /// <summary>
        /// Edited notes keep their existing orderId; only the display name is refreshed.
        /// </summary>
        void OnEditNote(NoteDataObject obj)
        {
            obj.displayName = $"Order ID: {Data.id}";
            App.EditNote(obj);
        }
        #endregion
    }
}
