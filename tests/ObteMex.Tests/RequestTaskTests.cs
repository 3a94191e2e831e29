using System;
using System.Linq;
using Xunit;

namespace ObteMex.Tests
{
    /// <summary>Requests, replies and tasks, with the task list's actions.</summary>
    public class RequestTaskTests
    {
        [Fact]
        public void RequestsAreListedByStatusAndAPendingOneIsBookedWithItsAssignments()
        {
            using var s = new Session();
            string hub = s.Phone.Tap("Requests");
            Assert.Contains("Grooming for Chloe Nguyen", hub);
            Assert.Contains("Boarding for Alice Morgan", s.Phone.Tap("Booked"));
            s.Phone.Tap("Pending");
            string details = s.Phone.Tap("Boarding for Bruno Silva");
            Assert.Contains("Booking Number: B-601", details);
            Assert.Contains("Boarding / Bella / 3 nights | $120.00", details);
            Assert.Contains("Total | $271.20", details);
            Assert.Contains("Customer asked for neighbouring kennels", details);

            // Book is refused while any pet still lacks a walker, and the alert names the pet that
            // needs one, here Bella.
            Assert.Contains("ALERT Selection Required: You need to Assign a walker for Bella.", s.Phone.Tap("Book"));
            s.Phone.Tap("Ok");
            // Each pet gets its own picker, found by the label that names the pet.
            s.Phone.Type("Assign a walker for Bella", "Anna Keller");
            s.Phone.Type("Assign a walker for Max", "Carla Diaz");
            // After this single tap the server below records emailCustomer as false.
            s.Phone.Tap("Send Email Notification");
            // Landing on RequestsHub with no alert shows the booking went through; the request
            // then moves to the Booked tab.
            Assert.Contains("RequestsHub", s.Phone.Tap("Book"));
            Assert.Contains("Boarding for Bruno Silva", s.Phone.Tap("Booked"));

            var request = s.Api("requests/601");
            Assert.Equal("booked", (string)request["status"]);
            // The stored assignments carry staff ids 1 and 3 for the two walkers chosen, and the
            // assignment ids are the server's own.
            var sent = ServerRequest(s, 601);
            Assert.False((bool)sent["emailCustomer"]);
            var assignments = sent["assignments"].AsArray();
            Assert.Contains(assignments, a => (int)a["petId"] == 103 && (int)a["assignedId"] == 1 && (int)a["id"] == 2);
            Assert.Contains(assignments, a => (int)a["petId"] == 104 && (int)a["assignedId"] == 3 && (int)a["id"] == 1);
        }

        /// <summary>The request as the server keeps it, with what the app sent.</summary>
        static System.Text.Json.Nodes.JsonNode ServerRequest(Session s, int id)
        {
            // Gives null when the server answers with an error or an empty body, exactly as
            // Session.Api does.
            return s.Api($"requests/{id}");
        }

        [Fact]
        public void APendingRequestIsMarkedPendingAgainWithoutAssignmentsAndANewOneOffersNeither()
        {
            using var s = new Session();
            s.Phone.Tap("Requests");
            // A newly received request offers no Mark As Pending action, while one already under
            // Pending does.
            string fresh = s.Phone.Tap("Grooming for Chloe Nguyen");
            Assert.DoesNotContain("Mark As Pending", fresh);
            // Back returns to the request list so the Pending tab can be chosen.
            s.Phone.Back();
            s.Phone.Tap("Pending");
            s.Phone.Tap("Daycare for Alice Morgan");
            s.Phone.Tap("Mark As Pending");
            var sent = ServerRequest(s, 605);
            Assert.Equal("pending", (string)sent["status"]);
            // This path stores emailCustomer as true without the notification switch being
            // touched, unlike the booking above.
            Assert.True((bool)sent["emailCustomer"]);
        }

        [Fact]
        public void AMessageIsRepliedToWithItsSubjectKept()
        {
            using var s = new Session();
            s.Phone.Tap("Messages");
            s.Phone.Tap("Question about Rex");
            // Reply opens the editor with the original subject already filled in.
            string reply = s.Phone.Tap("Reply");
            Assert.Contains("Entry [Subject]: Question about Rex", reply);
            // Send with an empty body shows Invalid Message and stays on the editor; only after
            // text is typed does it return to the message details.
            Assert.Contains("ALERT Invalid Message", s.Phone.Tap("Send"));
            s.Phone.Tap("Ok");
            s.Phone.Type("Editor", "Yes, please bring it.");
            Assert.Contains("MessageDetailsPage", s.Phone.Tap("Send"));
            // The reply is stored as message 704, pointing back at 701 through replyTo and
            // addressed to toId 1.
            var sent = s.Api("messages/704");
            Assert.Equal("Question about Rex", (string)sent["subject"]);
            Assert.Equal(701, (int)sent["replyTo"]);
            Assert.Equal(1, (int)sent["toId"]);
        }

        [Fact]
        public void TasksHaveTheirTabsAndDetailsAreCompletedEditedAndDeleted()
        {
            using var s = new Session();
            string todo = s.Phone.Tap("Tasks");
            Assert.Contains("Feed Rex", todo);
            // Call Alice is missing from the default To-do tab but listed under To-do (all), so
            // the two tabs filter differently.
            Assert.DoesNotContain("Call Alice", todo);
            Assert.Contains("Call Alice", s.Phone.Tap("To-do (all)"));
            Assert.Contains("Order food", s.Phone.Tap("Complete"));
            // The second argument picks the control labelled To-do that is a tab.
            s.Phone.Tap("To-do", "Tab");

            string details = s.Phone.Tap("Feed Rex");
            Assert.Contains("Assigned To: Anna Keller", details);
            Assert.Contains("PetProfilePage", s.Phone.Tap("Rex"));
            s.Phone.Back();

            s.Phone.Tap("Edit", "Toolbar");
            // A title of only a space counts as blank, so Save shows Blank Title instead of
            // saving.
            s.Phone.Type("Title:", " ");
            Assert.Contains("ALERT Blank Title", s.Phone.Tap("Save"));
            s.Phone.Tap("Ok");
            s.Phone.Type("Title:", "Feed Rex twice");
            s.Phone.Type("Assign to:", "Ben Ortiz");
            Assert.Contains("Feed Rex twice", s.Phone.Tap("Save"));
            // Choosing Ben Ortiz stores staff id 2 in the task's assignedTo.
            Assert.Equal(2, (int)s.Api("tasks/901")["assignedTo"]["id"]);

            // Complete Task asks for confirmation first. After Yes, completedBy is the signed-in
            // user, Anna Keller, not the assignee Ben Ortiz.
            Assert.Contains("ALERT Mark Task Complete", s.Phone.Tap("Complete Task"));
            Assert.Contains("TasksHub", s.Phone.Tap("Yes"));
            var done = s.Api("tasks/901");
            Assert.True((bool)done["complete"]);
            Assert.Equal("Anna Keller", (string)done["completedBy"]["name"]);

            // The finished task, now titled Feed Rex twice, sits under the Complete tab, and
            // marking it incomplete clears complete on the server.
            s.Phone.Tap("Complete");
            s.Phone.Tap("Feed Rex twice");
            s.Phone.Tap("Mark Task Incomplete");
            s.Phone.Tap("Yes");
            Assert.False((bool)s.Api("tasks/901")["complete"]);

            s.Phone.Tap("To-do (all)");
            string booking = s.Phone.Tap("Prepare kennel K3");
            // The booking link shows booking 203, and tapping it opens that booking, which lists
            // Charlie.
            Assert.Contains("Booking id | 203", booking);
            Assert.Contains("Charlie", s.Phone.Tap("Booking id | 203"));
            s.Phone.Back();
            s.Phone.Tap("Delete", "Toolbar");
            Assert.Contains("TasksHub", s.Phone.Tap("Yes"));
            // Task 903 is gone once deleted from its details page, so Api finds nothing.
            Assert.Null(s.Api("tasks/903"));
        }

        [Fact]
        public void NewTasksComeFromTheHubAndABookingLinkedToIt()
        {
            using var s = new Session();
            s.Phone.Tap("Tasks");
            s.Phone.Tap("New Task");
            // Save checks Title first and then Details, showing one alert at a time.
            Assert.Contains("ALERT Blank Title", s.Phone.Tap("Save"));
            s.Phone.Tap("Ok");
            s.Phone.Type("Title:", "Sweep the yard");
            Assert.Contains("ALERT Blank Details", s.Phone.Tap("Save"));
            s.Phone.Tap("Ok");
            s.Phone.Type("Details:", "Before noon");
            s.Phone.Tap("Due:");
            // Date and time are typed separately; tomorrow at 11:30 must come back as Today plus
            // one day plus 11.5 hours.
            s.Phone.Type("date", DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"));
            s.Phone.Type("time", "11:30");
            s.Phone.Tap("Save");
            Assert.Contains("Sweep the yard", s.Phone.Tap("To-do (all)"));
            // The two tasks made in this test take ids 907 and 908 in creation order; the one from
            // the hub has no linkedType.
            var task = s.Api("tasks/907");
            Assert.Null((string)task["linkedType"]);
            Assert.Equal(DateTime.Today.AddDays(1).AddHours(11.5), DateTime.Parse((string)task["dueDate"]));

            s.Phone.Tap("Home");
            s.Phone.Tap("Boarding");
            s.Phone.Tap("Rocky / Farid Khan");
            s.Phone.Tap("New Task");
            s.Phone.Type("Title:", "Check Rocky's bowl");
            s.Phone.Type("Details:", "Twice a day");
            s.Phone.Tap("Save");
            // The task created from booking 201's page links to it with linkedType booking and
            // linkedId 201.
            var linked = s.Api("tasks/908");
            Assert.Equal("booking", (string)linked["linkedType"]);
            Assert.Equal(201, (int)linked["linkedId"]);
        }

        [Fact]
        public void WithoutCanCreateTaskThereIsNoAllTabNorNewTask()
        {
            // Ben lacks canCreateTask, so the all tab and New Task are hidden, yet Call Alice
            // still shows on his To-do tab.
            using var s = new Session("ben", "walkies");
            string tasks = s.Phone.Tap("Tasks");
            Assert.DoesNotContain("To-do (all)", tasks);
            Assert.DoesNotContain("New Task", tasks);
            Assert.Contains("Call Alice", tasks);
        }

        [Fact]
        public void TheTaskListEditsAndDeletesFromItsRows()
        {
            using var s = new Session();
            s.Phone.Tap("Tasks");
            // RowAction opens a row's own action: Edit leads to EditTaskPage, and Save returns to
            // the list showing the new title.
            string edit = s.Phone.RowAction("Check water bowls", "Edit");
            Assert.Contains("EditTaskPage", edit);
            s.Phone.Type("Title:", "Check and fill water bowls");
            Assert.Contains("Check and fill water bowls", s.Phone.Tap("Save"));
            // Deleting from a row removes Prepare kennel K3 (task 903) from the screen and from
            // the server, while task 906 keeps its edited title.
            s.Phone.RowAction("Prepare kennel K3", "Delete");
            Assert.DoesNotContain("Prepare kennel K3", s.Screen);
            Assert.Equal("Check and fill water bowls", (string)s.Api("tasks/906")["title"]);
            Assert.Null(s.Api("tasks/903"));
        }

        [Fact]
        public void TaskRules()
        {
            // A due date two hours ago shows Past Due and one two hours ahead shows Due. A
            // complete task shows Completed even when it is past due.
            DateTime past = DateTime.Now.AddHours(-2);
            var late = new RenmeRenTaskInfo { dueDate = past };
            Assert.StartsWith("Past Due: ", late.dateDisplay);
            Assert.StartsWith("Due: ", new RenmeRenTaskInfo { dueDate = DateTime.Now.AddHours(2) }.dateDisplay);
            Assert.StartsWith("Completed: ", new RenmeRenTaskInfo { dueDate = past, complete = true, completedAt = past }.dateDisplay);
            // With complete set but no completedAt, completedAtDisplay falls back to N/A. A
            // default instance has no dueDateDisplay and an empty assignee in listDisplay.
            Assert.Equal("Completed: N/A", new RenmeRenTaskInfo { complete = true }.completedAtDisplay);
            Assert.Null(new RenmeRenTaskInfo().dueDateDisplay);
            Assert.Equal("Assigned To: ", new RenmeRenTaskInfo().listDisplay);

            using var s = new Session();
            s.Phone.Tap("Tasks");
            s.Phone.Tap("Feed Rex");
            s.Phone.Tap("Edit", "Toolbar");
            // Cancel with no changes returns straight to the details. After High Priority is
            // toggled, both Cancel and Back ask about unsaved changes, and Yes leaves the edit
            // page.
            Assert.Contains("TaskDetailsPage", s.Phone.Tap("Cancel"));
            s.Phone.Tap("Edit", "Toolbar");
            s.Phone.Tap("High Priority:");
            Assert.Contains("ALERT Unsaved Changes", s.Phone.Tap("Cancel"));
            s.Phone.Tap("Yes");
            s.Phone.Tap("Edit", "Toolbar");
            s.Phone.Type("Assign to:", "unassigned");
            Assert.Contains("ALERT Unsaved Changes", s.Phone.Back());
            Assert.Contains("TaskDetailsPage", s.Phone.Tap("Yes"));

            // An assignee no longer on the staff list leaves the picker empty; the task keeps them.
            s.Api("tasks/905", "PUT", "{\"title\":\"Clean grooming room\",\"detail\":\"Before the afternoon groom\",\"priority\":\"normal\",\"assignedTo\":{\"id\":7,\"name\":\"Dora Former\"}}");
            // With assignee id 7 absent from the staff list, Cancel with no edits still counts as
            // unchanged, and saving a title edit keeps assignedTo id 7.
            s.Phone.Tap("Home");
            s.Phone.Tap("Tasks");
            s.Phone.Tap("To-do (all)");
            s.Phone.Tap("Clean grooming room");
            s.Phone.Tap("Edit", "Toolbar");
            Assert.Contains("TaskDetailsPage", s.Phone.Tap("Cancel"));
            s.Phone.Tap("Edit", "Toolbar");
            s.Phone.Type("Title:", "Clean the grooming room");
            s.Phone.Tap("Save");
            Assert.Equal(7, (int)s.Api("tasks/905")["assignedTo"]["id"]);

            s.Phone.Tap("Home");
            s.Phone.Tap("Tasks");
            s.Phone.Tap("New Task");
            s.Phone.Type("Title:", "Sweep the yard");
            s.Phone.Type("Details:", "Before noon");
            // Save succeeds without Due being set, returning to TasksHub.
            Assert.Contains("TasksHub", s.Phone.Tap("Save"));
        }
    }
}
