/*
 * Drives the hub and the messages and notifications lists through s.Phone, with s.Api confirming
 * what reading or deleting changed on the server.
 */
using Xunit;

namespace ObteMex.Tests
{
    /// <summary>The hub, the messages list and the notifications list.</summary>
    public class HubTests
    {
        [Fact]
        public void TheHubShowsEachSectionWithItsCountAndHomeComesBackToCurrentCounts()
        {
            using var s = new Session();
            string hub = s.Screen;
            // These sections show as buttons without a count; the rest carry a count before their
            // name.
            foreach (var section in new[] { "Boarding", "Grooming", "Private Training", "Addon", "Settings" })
                Assert.Contains($"Button: {section}", hub);
            Assert.Contains("Button: 3 | Customers", hub);
            Assert.Contains("Button: 2 | Requests", hub);
            Assert.Contains("Button: 2 | Messages", hub);
            Assert.Contains("Button: 3 | Tasks", hub);
            Assert.Contains("Button: 2 | Notifications", hub);

            Assert.Contains("<Check In> *", s.Phone.Tap("Boarding"));
            s.Phone.Tap("Home");
            s.Phone.Tap("Messages");
            s.Phone.Tap("Question about Rex");
            // Home rebuilds the hub, so opening one unread message drops the Messages count from 2
            // to 1.
            string back = s.Phone.Tap("Home");
            Assert.Contains("HubPage", back);
            Assert.Contains("Button: 1 | Messages", back);
            // Each section opens a page other than the hub, and Home returns to it.
            foreach (var section in new[] { "Customers", "Requests", "Tasks", "Notifications", "Settings" })
            {
                Assert.DoesNotContain("HubPage", s.Phone.Tap(section));
                s.Phone.Tap("Home");
            }
        }

        [Fact]
        public void AnOpenedMessageShowsAsReadAndADeletedOneLeavesTheList()
        {
            using var s = new Session();
            string list = s.Phone.Tap("Messages");
            // Unread entries use the unread icon and are wrapped in asterisks. After opening, they
            // switch to the read icon without asterisks, and the server marks the message read.
            Assert.Contains("[icon_message_unread] *From: Alice Morgan / Subject: Question about Rex*", list);
            string message = s.Phone.Tap("Question about Rex");
            Assert.Contains("Web: Hi, does Rex need to bring his own food?", message);
            Assert.Contains("[icon_message_read] From: Alice Morgan / Subject: Question about Rex", s.Phone.Back());
            Assert.True((bool)s.Api("messages/701")["read"]);

            s.Phone.Tap("Question about Rex");
            // Delete asks to confirm. Yes returns to the list without the message, and the server
            // has no record at 701, while other messages stay.
            Assert.Contains("ALERT Confirm Delete", s.Phone.Tap("Delete"));
            string after = s.Phone.Tap("Yes");
            Assert.Contains("MessagesPage", after);
            Assert.DoesNotContain("Question about Rex", after);
            Assert.Contains("Pick-up", after);
            Assert.Null(s.Api("messages/701"));
        }

        [Fact]
        public void AnOpenedNotificationShowsAsReadAndADeletedOneLeavesTheList()
        {
            using var s = new Session();
            string list = s.Phone.Tap("Notifications");
            Assert.Contains("[icon_user] *new customer* | Dora Vance signed up", list);
            // Notifications follow the same rule: opening one drops its asterisks and sets read on
            // the server.
            string details = s.Phone.Tap("Dora Vance signed up");
            Assert.Contains("NotificationDetailsPage", details);
            Assert.Contains("Message: Dora Vance signed up", details);
            Assert.Contains("Source : Website", details);
            Assert.Contains("[icon_user] new customer | Dora Vance signed up", s.Phone.Back());
            Assert.Equal(1, (int)s.Api("notifications/801")["read"]);

            // RowAction runs the row's Delete action from the list itself, removing it there and
            // on the server while the other rows stay.
            string after = s.Phone.RowAction("Alice Morgan bought 3 photos", "Delete");
            Assert.DoesNotContain("bought 3 photos", after);
            Assert.Null(s.Api("notifications/804"));
            Assert.Contains("Bruno Silva requested boarding", s.Phone.List());
        }
    }
}
