/*
 * Drives the app end to end through a Session: taps, typing and scrolls on s.Phone return the
 * screen as text that the assertions search, while s.Api reads or writes the server's records.
 * That lets each test check what a screen action stored, or change data under an open page. Every
 * test uses its own Session, disposed by using. OpenAliceMorgan and AddNote bundle repeated tap
 * sequences, and Press clicks buttons directly for steps that must interleave inside one
 * Phone.Run. The last test calls the profile, contact, color code and notes helpers directly
 * instead of going through screens.
 */
using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace ObteMex.Tests
{
    /// <summary>Customers, pets, galleries and notes.</summary>
    public class CustomerTests
    {
        /// <summary>Opens Alice Morgan's profile from the hub, as a person searches for her.</summary>
        static string OpenAliceMorgan(Session s)
        {
            s.Phone.Tap("Customers");
            // Typing the search narrows the list before the tap, so the row text picks the one
            // profile; the returned string is that profile's screen.
            s.Phone.Type("Search...", "morgan");
            return s.Phone.Tap("Alice Morgan");
        }

        /// <summary>Writes a new note from the page's New Note and saves it; the screen after.</summary>
        static string AddNote(Session s, string text)
        {
            // Called once a pet, booking or request page is open; after Save the returned screen
            // holds the new note, as the callers assert.
            s.Phone.Tap("New Note");
            s.Phone.Type("Editor", text);
            return s.Phone.Tap("Save");
        }

        /// <summary>Presses the button that reads text on the page, as a tap on it does.</summary>
        static void Press(Element e, string text)
        {
            // Walks the logical tree depth first and clicks every matching button without looking
            // inside it. The children are copied before the loop, so a click that changes the tree
            // does not disturb the enumeration.
            if (e is Button b && b.Text == text) ((IButtonController)b).SendClicked();
            else foreach (var child in ((IElementController)e).LogicalChildren.ToList()) Press(child, text);
        }

        [Fact]
        public void CustomersSearchPageOnTheLastRowAndOpenAProfile()
        {
            using var s = new Session();
            string list = s.Phone.Tap("Customers");
            // The first page holds 25 of the 30 customers; one scroll down still reads 25, and the
            // next one loads the rest and reads 30 of 30.
            Assert.Contains("Showing 25 of 30", list);
            Assert.Contains("Showing 25 of 30", s.Phone.List("down"));
            Assert.Contains("Showing 30 of 30", s.Phone.List("down"));
            string found = s.Phone.Type("Search...", "morgan");
            Assert.Contains("Showing 1 of 1", found);
            // Clearing the search goes back to the paged full list, starting again at 25 rather
            // than keeping the 30 loaded before.
            Assert.Contains("Showing 25 of 30", s.Phone.Type("Search...", ""));

            // A search started while the next page still loads shows only its own answer.
            var page = (CustomersPage)s.CurrentPage;
            s.Phone.Run(() =>
            {
                // All three calls run in one Phone.Run, so the next page asked for by the last
                // row's appearance is still pending when the search starts. The final screen must
                // show only the search's single match, not the page's row count.
                var rows = (System.Collections.IList)page.FindByName<ListView>("CustomerList").ItemsSource;
                page.ItemAppear(null, new ItemVisibilityEventArgs(rows[rows.Count - 1], rows.Count - 1));
                page.OnTextChanged(null, new TextChangedEventArgs("", "morgan"));
                page.OnSearchButtonPressed(null, EventArgs.Empty);
            });
            Assert.Contains("Showing 1 of 1", s.Screen);
            s.Phone.Type("Search...", "morgan");
            Assert.Contains("CustomerDetailsPage", s.Phone.Tap("Alice Morgan"));
        }

        [Fact]
        public void TheCustomerProfileCallsMailsMapsAndOpensItsParts()
        {
            using var s = new Session();
            string profile = OpenAliceMorgan(s);
            // The address entry reads street, then city, postal code and province, then country,
            // the order RulesThatTheProfilesRestOn checks on CustomerProfile.Address.
            Assert.Contains("12 Elm Street / Springfield, 62701, IL / USA", profile);
            Assert.Contains("Rex (tap)", profile);
            Assert.Contains("VIP customer", profile);
            Assert.Contains("How did you hear about us?", profile);
            // Contact rows hand off to device services; the screen text reports the dialer or mail
            // with the number or address the row showed.
            Assert.Contains("[dialer] calling 556-0101", s.Phone.Tap("home | 556-0101"));
            Assert.Contains("[mail] new mail to alice.morgan@example.com", s.Phone.Tap("email | alice.morgan@example.com"));
            // The address row asks first; only Yes opens a geo: query built from the address parts
            // joined by spaces.
            Assert.Contains("ALERT Open Maps", s.Phone.Tap("12 Elm Street"));
            Assert.Contains("[launcher] opening geo:0,0?q=12 Elm Street Springfield 62701 IL USA", s.Phone.Tap("Yes"));

            // Booking 209 started 36 days ago and 210 starts in 7 days, both at 9 am, whatever the hour.
            string past = new BookingData { start = DateTime.Today.AddDays(-36).AddHours(9) }.displayString_start;
            // The list row gives pet / customer, then the expected arrival formatted by
            // displayString_start, so the test matches the app's own formatting.
            Assert.Contains("Rex / Alice Morgan | 1 | Expected Arrival / " + past, s.Phone.Tap("View Bookings"));
            Assert.Contains(new BookingData { start = DateTime.Today.AddDays(7).AddHours(9) }.displayString_start, s.Phone.Tap("Upcoming"));
            s.Phone.Tap("Pending");
            Assert.Contains("Booking Number: B-605", s.Phone.Tap("Mittens / Alice Morgan"));
            // Request 605 is booked on the server while its page is open, and going Back reloads
            // the Pending tab, which is then empty.
            s.Api("requests/605", "PUT", "{\"status\":\"booked\"}");
            Assert.Contains("No Pending Bookings", s.Phone.Back());
            s.Phone.Tap("Recent");
            // The recent booking is found by the same formatted start built above.
            Assert.Contains("BookingDetails", s.Phone.Tap(past));
            // Two steps back reach the profile again, where View Galleries lives.
            s.Phone.Back();
            s.Phone.Back();
            Assert.Contains("Summer Stay", s.Phone.Tap("View Galleries"));
            s.Phone.Back();

            string message = s.Phone.Tap("New Message");
            Assert.Contains("To: Alice Morgan", message);
            s.Phone.Type("Subject", "Pick-up time");
            s.Phone.Type("Editor", "Rex is ready at five.");
            s.Phone.Tap("Send");
            // The sent message is read back from the server at id 704; its toId is the same
            // customer id the task below links to.
            var sent = s.Api("messages/704");
            Assert.Equal(1, (int)sent["toId"]);
            Assert.Equal("Rex is ready at five.", (string)sent["body"]);

            s.Phone.Tap("New Task");
            s.Phone.Type("Title:", "Call about Rex");
            s.Phone.Type("Details:", "Ask about his food");
            s.Phone.Tap("Save");
            // The new task is linked by type and id to the open customer.
            var task = s.Api("tasks/907");
            Assert.Equal("customer", (string)task["linkedType"]);
            Assert.Equal(1, (int)task["linkedId"]);
        }

        [Fact]
        public void WithoutTheContactPermissionThereIsNoContactSection()
        {
            // This login lacks the contact permission, so neither the list nor the profile shows
            // email, phone or the maps prompt.
            using var s = new Session("ben", "walkies");
            string list = s.Phone.Tap("Customers");
            Assert.DoesNotContain("@example.com", list);
            s.Phone.Type("Search...", "morgan");
            string profile = s.Phone.Tap("Alice Morgan");
            Assert.DoesNotContain("Contact Info", profile);
            Assert.DoesNotContain("555-0101", profile);
            // Tapping the name on the profile must not lead to the maps prompt either.
            Assert.DoesNotContain("Open Maps", s.Phone.Tap("Alice Morgan"));
        }

        [Fact]
        public void ThePetProfileShowsItsPartsAndImportsPhotos()
        {
            using var s = new Session();
            OpenAliceMorgan(s);
            // The pet's own page shows its breed, contacts and care notes.
            string pet = s.Phone.Tap("Rex");
            Assert.Contains("PetProfilePage", pet);
            Assert.Contains("Breed: Labrador", pet);
            Assert.Contains("Emergency Contact | Jo Morgan", pet);
            Assert.Contains("Vet | Dr. Ruth Hale", pet);
            Assert.Contains("Friendly with other dogs", pet);
            Assert.Contains("Allergic to chicken", pet);
            Assert.Contains("Vaccinations up to date?", pet);
            Assert.Contains("[dialer] calling 555-0900", s.Phone.Tap("phone: 555-0900"));
            // Import Photo on the pet page lands on the customer's galleries, which is why Summer
            // Stay, seen from the profile earlier, shows here.
            Assert.Contains("Summer Stay", s.Phone.Tap("Import Photo"));
            s.Phone.Back();
            s.Phone.Tap("New Task");
            s.Phone.Type("Title:", "Brush Rex");
            s.Phone.Type("Details:", "Every evening");
            s.Phone.Tap("Save");
            // A task written on the pet page is linked as pet rather than customer; tapping the
            // owner's name then leads back to the customer page.
            Assert.Equal("pet", (string)s.Api("tasks/907")["linkedType"]);
            Assert.Contains("CustomerDetailsPage", s.Phone.Tap("Alice Morgan"));
        }

        [Fact]
        public void GalleriesAreCreatedAndTakeUploadedPhotos()
        {
            using var s = new Session();
            string photo = Path.Combine(s.Folder, "rex.jpg");
            // The 500 bytes count 0 to 255 and wrap, since (byte)256 is 0, and the length check on
            // the served file can only pass for a full upload.
            File.WriteAllBytes(photo, Enumerable.Range(0, 500).Select(i => (byte)i).ToArray());
            OpenAliceMorgan(s);
            s.Phone.Tap("View Galleries");
            s.Phone.Tap("New Gallery");
            // An empty name is refused with an alert; Ok dismisses it and the form stays open for
            // the name.
            Assert.Contains("ALERT Missing Name", s.Phone.Tap("Create Gallery"));
            s.Phone.Tap("Ok");
            s.Phone.Type("Enter New Gallery Name", "Winter");
            Assert.Contains("Winter", s.Phone.Tap("Create Gallery"));

            Assert.Contains("No Photos Available", s.Phone.Tap("Winter"));
            s.Phone.Tap("Import Photo");
            // Upload before any image is chosen is refused the same way.
            Assert.Contains("ALERT Select an image", s.Phone.Tap("Upload"));
            s.Phone.Tap("Ok");
            Assert.Contains("DEVICE Photo picker", s.Phone.Tap("Add Image"));
            // The photo picker takes the file path as its answer.
            s.Phone.Type("answer", photo);
            Assert.Contains("ALERT Image Upload Complete", s.Phone.Tap("Upload"));
            string gallery = s.Phone.Tap("Ok");
            Assert.Contains("GalleryPage", gallery);
            Assert.Contains("/images/photo3.jpg", gallery);
            // The served copy at the URL shown in the gallery must hold all 500 bytes.
            Assert.Equal(500, new System.Net.Http.HttpClient().GetByteArrayAsync(s.Url + "/images/photo3.jpg").Result.Length);

            // Cancel while the photo still uploads: its late answer neither alerts nor closes a page.
            s.Phone.Tap("Import Photo");
            s.Phone.Tap("Add Image");
            s.Phone.Type("answer", photo);
            // The import page is kept now, because after Upload the last modal page is the upload
            // page, and that one is cancelled.
            var import = s.CurrentPage;
            s.Phone.Run(() =>
            {
                Press(import, "Upload");
                // The cancel is queued on the phone's loop instead of pressed here, so it runs
                // after the upload has begun.
                var upload = Application.Current.MainPage.Navigation.ModalStack.Last();
                s.Phone.Loop.Enqueue(() => Press(upload, "Cancel"));
            });
            Assert.DoesNotContain("ALERT", s.Screen);
            Assert.Contains("GalleryPage", s.Screen);

            // Without the server the upload fails, and the upload page says so and closes.
            s.Phone.Tap("Import Photo");
            s.Phone.Tap("Add Image");
            s.Phone.Type("answer", photo);
            // The server is stopped only after the file is chosen, so it is Upload itself that
            // fails.
            s.StopServer();
            s.Phone.Tap("Upload");
            Assert.Contains("ALERT Error Uploading Image", s.TapOkOnAlerts());
            Assert.DoesNotContain("ImageUploadPage", s.Screen);
        }

        [Fact]
        public void NotesAreAddedEditedAndDeletedOnTheCustomerPage()
        {
            using var s = new Session();
            OpenAliceMorgan(s);
            s.Phone.Tap("New Note");
            // Saving an empty note is refused; Cancel then warns about unsaved changes, and No
            // keeps the editor open.
            Assert.Contains("ALERT Blank Note", s.Phone.Tap("Save"));
            s.Phone.Tap("Ok");
            Assert.Contains("ALERT Unsaved Changes", s.Phone.Tap("Cancel"));
            s.Phone.Tap("No");
            s.Phone.Type("Editor", "Likes long walks");
            // The priority switch is stored as status high on the saved note, which the server
            // holds at id 1005.
            s.Phone.Tap("Mark As High Priority");
            string profile = s.Phone.Tap("Save");
            Assert.Contains("Likes long walks", profile);
            Assert.Equal("high", (string)s.Api("notes/1005")["status"]);

            // Tapping an existing note opens it for editing; Cancel leaves it unchanged and
            // returns to the profile.
            s.Phone.Tap("Prefers morning pick-ups");
            Assert.Contains("CustomerDetailsPage", s.Phone.Tap("Cancel"));
            s.Phone.Tap("Prefers morning pick-ups");
            s.Phone.Type("Editor", "Prefers evening pick-ups");
            // Saving the edit replaces the text on the profile and in the server's note 1001
            // rather than adding a second note.
            profile = s.Phone.Tap("Save");
            Assert.Contains("Prefers evening pick-ups", profile);
            Assert.DoesNotContain("Prefers morning", profile);
            Assert.Equal("Prefers evening pick-ups", (string)s.Api("notes/1001")["text"]);

            s.Phone.Tap("Likes long walks");
            // Delete asks first; Yes removes the row and the server's record.
            s.Phone.Tap("Delete");
            profile = s.Phone.Tap("Yes");
            Assert.DoesNotContain("Likes long walks", profile);
            Assert.Null(s.Api("notes/1005"));
        }

        [Fact]
        public void NotesAreAddedOnThePetBookingAndRequestPages()
        {
            using var s = new Session();
            OpenAliceMorgan(s);
            s.Phone.Tap("Rex");
            Assert.Contains("Pet note", AddNote(s, "Pet note"));
            // Each note is linked to the page it was written on, as petId, bookingId or orderId,
            // and the ids run on from 1005.
            Assert.Equal(101, (int)s.Api("notes/1005")["petId"]);

            s.Phone.Tap("Home");
            s.Phone.Tap("Boarding");
            s.Phone.Tap("Rocky / Farid Khan");
            Assert.Contains("Booking note", AddNote(s, "Booking note"));
            Assert.Equal(201, (int)s.Api("notes/1006")["bookingId"]);

            s.Phone.Tap("Home");
            s.Phone.Tap("Requests");
            s.Phone.Tap("Pending");
            s.Phone.Tap("Boarding for Bruno Silva");
            Assert.Contains("Request note", AddNote(s, "Request note"));
            Assert.Equal(601, (int)s.Api("notes/1007")["orderId"]);
        }

        [Fact]
        public void RulesThatTheProfilesRestOn()
        {
            // Address joins three lines: street; then city, postalCode and province with a comma
            // after each of the first two; then country. An empty province still leaves the comma
            // before it, giving "Oslo, 0150, ".
            var customer = new CustomerProfile { address = "1 Main St", city = "Oslo", postalCode = "0150", province = "", country = "Norway" };
            Assert.Equal("1 Main St\nOslo, 0150, \nNorway", customer.Address);
            // With city and postal code unset, the middle line is empty rather than a row of
            // commas.
            Assert.Equal("1 Main St\n\nNorway", new CustomerProfile { address = "1 Main St", country = "Norway" }.Address);

            using var s = new Session("ben", "walkies");
            // This login starts without the contact permission, so even filled contact info
            // displays as empty.
            Assert.Equal("", s.Phone.Get(() => new CustomerContactInfo { phone = "555", email = "a@b" }.DetailDisplay));
            s.Phone.Run(() => PermissionsController.addPermission("canViewCustomerContactInformation"));
            // Once the permission is granted, empty info falls back to a fixed message, and filled
            // info puts phone above email.
            Assert.Equal("no contact info avilable", s.Phone.Get(() => new CustomerContactInfo().DetailDisplay));
            Assert.Equal("555\na@b", s.Phone.Get(() => new CustomerContactInfo { phone = "555", email = "a@b" }.DetailDisplay));

            // For codes 1, 99 and 2 the string starts with an empty span. Each known code gives a
            // label padded with two no-break spaces on each side, followed by two plain spaces.
            // The unknown 99 adds nothing, which leaves five spans.
            var spans = s.Phone.Get(() => ColorCodeController.GetColorCodeString_pet(new[] { 1, 99, 2 }).Spans.Select(x => x.Text).ToList());
            Assert.Equal(new[] { "", "\u00A0\u00A01\u00A0\u00A0", "  ", "\u00A0\u00A02\u00A0\u00A0", "  " }, spans);
            // An unknown customer code has no entry, so the table init for 9 and 2 adds just one
            // cell.
            Assert.Null(s.Phone.Get(() => ColorCodeController.GetColorCode_customer(9)));
            Assert.Equal("Pays on pick-up", s.Phone.Get(() => ColorCodeController.GetColorCode_customer(2).description));
            Assert.Equal(1, s.Phone.Get(() =>
            {
                var codes = new TableSection();
                ColorCodeController.TableInit_cus(codes, new[] { 9, 2 });
                return codes.Count;
            }));

            var notes = s.Phone.Get(() =>
            {
                var table = new TableView { Root = new TableRoot() };
                var section = new TableSection("Notes");
                var controller = new NotesTableSectionController();
                // The notes section is kept out of the table while it has no notes.
                controller.Init(section, table);
                bool hiddenWhenEmpty = !table.Root.Contains(section);
                controller.AddNoteView(new NoteDataObject { id = 1, text = "one" });
                controller.AddNoteView(new NoteDataObject { id = 2, text = "two" });
                RenmeRenNotes.ToDo = RenmeRenNotes.ActionOnAppear.update;
                RenmeRenNotes.actionObject = new NoteDataObject { id = 1, text = "one, edited" };
                controller.NotesOnAppear();
                // Each note cell is a ViewCell whose StackLayout holds the note text as its second
                // child.
                string afterUpdate = string.Join(",", section.Select(c => ((MultiLineLabel)((StackLayout)((ViewCell)c).View).Children[1]).Text));
                RenmeRenNotes.NoteDeleted(new NoteDataObject { id = 2 });
                controller.NotesOnAppear();
                bool deleted = !controller.HasNote(2) && section.Count == 1;
                RenmeRenNotes.NoteDeleted(new NoteDataObject { id = 1 });
                controller.NotesOnAppear();
                return (hiddenWhenEmpty, afterUpdate, deleted, hiddenAgain: !table.Root.Contains(section), RenmeRenNotes.ToDo);
            });
            Assert.True(notes.hiddenWhenEmpty);
            Assert.Equal("one, edited,two", notes.afterUpdate);
            Assert.True(notes.deleted);
            Assert.True(notes.hiddenAgain);
            Assert.Equal(RenmeRenNotes.ActionOnAppear.none, notes.ToDo);
        }
    }
}
