/*
 * Checks the booking dashboards through the phone and directly. The Check In, Guests and Check Out
 * tabs sort bookings by their times. s.Api changes the server's records under open lists, and a
 * refresh or a reopened dashboard must pick up the change. Ghost pages turn expected bookings into
 * real ones for only the pets or services left selected. The last tests call BookingData's rules
 * and DashboardDataController directly, checking when a booking counts as late and when the cached
 * list is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ObteMex.Tests
{
    /// <summary>The dashboards, booking details and expected bookings.</summary>
    public class DashboardTests
    {
        [Fact]
        public void TheBoardingDashboardListsEachTabFiltersAndRefreshes()
        {
            using var s = new Session();
            string checkIn = s.Phone.Tap("Boarding");
            // Check In lists bookings not yet checked in, plus expected bookings as pet - service
            // / customer. Rocky is marked red, the same booking its details page calls late, while
            // Charlie, already a guest, is absent.
            Assert.Contains("<Check In> *", checkIn);
            Assert.Contains("(red) Rocky / Farid Khan", checkIn);
            Assert.Contains("Bella - Boarding / Bruno Silva", checkIn);
            Assert.DoesNotContain("Charlie", checkIn);

            // Giving 202 a check-in time on the server drops Milo at the next refresh; a PUT with
            // only a kennel brings it back, so the list follows what the server returns each time.
            s.Api("bookings/202", "PUT", $"{{\"checkedInTime\":\"{DateTime.Now:s}\",\"kennel\":\"K2\"}}");
            Assert.DoesNotContain("Milo", s.Phone.List());
            s.Api("bookings/202", "PUT", "{\"kennel\":\"K2\"}");
            Assert.Contains("Milo", s.Phone.List());

            string filtered = s.Phone.Type("Search...", "grace");
            Assert.Contains("Milo / Grace Lee", filtered);
            Assert.DoesNotContain("Rocky", filtered);
            // The refresh clears the search text back to its placeholder and shows every row
            // again.
            s.Phone.Type("Search...", "zzz");
            string refreshed = s.Phone.List();
            Assert.Contains("Search [Search...]:", refreshed);
            Assert.Contains("Rocky", refreshed);

            // Guests shows checked-in bookings with their kennel; Daisy, already checked out, is
            // not a guest.
            string guests = s.Phone.Tap("Guests");
            Assert.Contains("Charlie / Daniel Park | K3", guests);
            Assert.Contains("Rex / Alice Morgan | 1 | K5", guests);
            Assert.DoesNotContain("Daisy", guests);

            // A checked-in booking with no end is still listed for check-out.
            s.Phone.Run(() => DashboardDataController._Instance.GetBooking(203).end = null);
            string checkOut = s.Phone.Tap("Check Out");
            // Charlie is checked in and due out, and Daisy left today and shows as Departed; Rex,
            // though a guest, is not listed here.
            Assert.Contains("Charlie / Daniel Park | Expected Depature", checkOut);
            Assert.Contains("Checked Out Today | Daisy / Emma Brown | Departed", checkOut);
            Assert.DoesNotContain("Rex /", checkOut);

            // The change to 203 shows only after List refreshes: until then the screen keeps the
            // old row.
            s.Api("bookings/203", "PUT", $"{{\"checkedInTime\":\"{DateTime.Now.AddDays(-2):s}\",\"checkedOutTime\":\"{DateTime.Now:s}\",\"kennel\":\"K3\"}}");
            Assert.Contains("Charlie / Daniel Park | Expected Depature", s.Screen);
            refreshed = s.Phone.List();
            Assert.Contains("Charlie / Daniel Park | Departed", refreshed);
            Assert.DoesNotContain("Expected Depature", refreshed);

            // Reopening the dashboard from Home loads again, so Rocky's server check-in moves it
            // from Check In to Guests.
            s.Phone.Tap("Home");
            s.Api("bookings/201", "PUT", $"{{\"checkedInTime\":\"{DateTime.Now:s}\",\"kennel\":\"K1\"}}");
            Assert.DoesNotContain("Rocky", s.Phone.Tap("Boarding"));
            Assert.Contains("Rocky / Farid Khan | K1", s.Phone.Tap("Guests"));
        }

        [Fact]
        public void WithoutAPermissionTheHubHasNoDashboardForIt()
        {
            // This login shows Boarding but no Grooming dashboard.
            using var s = new Session("ben", "walkies");
            Assert.DoesNotContain("Grooming", s.Screen);
            Assert.Contains("Boarding", s.Screen);
        }

        [Fact]
        public void BookingDetailsCheckInThenCheckOutShowOnTheDashboard()
        {
            using var s = new Session();
            s.Phone.Tap("Boarding");
            string details = s.Phone.Tap("Rocky / Farid Khan");
            Assert.Contains("BookingDetails", details);
            Assert.Contains("LATE FOR CHECK-IN", details);
            // A booking with no start time checks in too.
            var page = s.CurrentPage;
            // Data is a private field of BookingDetails, reached by reflection to clear the start
            // before checking in.
            s.Phone.Run(() => ((BookingData)typeof(BookingDetails).GetField("Data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page)).start = null);
            // The second argument picks the toolbar's Check In. Confirming returns to the
            // dashboard, and the server then has a check-in time.
            Assert.Contains("ALERT Check In: Check in Rocky?", s.Phone.Tap("Check In", "Toolbar"));
            string dashboard = s.Phone.Tap("Yes");
            Assert.Contains("DashboardPage", dashboard);
            Assert.DoesNotContain("Rocky", dashboard);
            Assert.NotNull((string)s.Api("bookings/201")["checkedInTime"]);
            Assert.Contains("Rocky / Farid Khan | K1", s.Phone.Tap("Guests"));

            s.Phone.Tap("Rocky / Farid Khan");
            // Check out works the same way from the guest's page.
            Assert.Contains("ALERT Check Out: Check out Rocky?", s.Phone.Tap("Check Out", "Toolbar"));
            s.Phone.Tap("Yes");
            Assert.DoesNotContain("Rocky", s.Screen);
            Assert.NotNull((string)s.Api("bookings/201")["checkedOutTime"]);
        }

        [Fact]
        public void AQuickExpectedBookingBooksTheChosenPetsAndOpensTheBooking()
        {
            using var s = new Session();
            s.Phone.Tap("Boarding");
            string ghost = s.Phone.Tap("Bella - Boarding");
            Assert.Contains("Select pets to book", ghost);
            // Both pets start switched on; switching both off leaves none selected, and booking is
            // refused.
            s.Phone.Tap("Bella", "Switch");
            s.Phone.Tap("Max", "Switch");
            Assert.Contains("ALERT Selection Error: You must select at least one pet to check in", s.Phone.Tap("Book and Check In Now"));
            s.Phone.Tap("Ok");
            s.Phone.Tap("Max", "Switch");
            string booking = s.Phone.Tap("Book and Check In Now");
            Assert.Contains("BookingDetails", booking);
            Assert.Contains("Max", booking);
            Assert.Contains("Check Out", booking);

            var items = s.Api("dashboard?type=boarding")["items"].AsArray();
            // The booked Max has order 501, a check-in time and kennel K1, while Bella, left off,
            // is still an expected item.
            var max = items.Single(b => (string)b["pet"]["name"] == "Max" && (int)b["orderId"] == 501);
            Assert.NotNull((string)max["checkedInTime"]);
            Assert.Equal("K1", (string)max["kennel"]);
            Assert.Contains(s.Api("dashboard?type=boarding")["expectedItems"].AsArray(), g => (string)g["pet"]["name"] == "Bella");
        }

        [Fact]
        public void AnExpectedOrderBooksItsChosenServices()
        {
            using var s = new Session();
            s.Phone.Tap("Grooming");
            string ghost = s.Phone.Tap("Luna - Bath");
            Assert.Contains("Select services to book", ghost);
            // Switching off Nail Trim books only Bath; the trim stays expected and is listed again
            // after Back.
            s.Phone.Tap("Nail Trim", "Switch");
            Assert.Contains("BookingDetails", s.Phone.Tap("Book and Check In Now"));
            var items = s.Api("dashboard?type=grooming")["items"].AsArray();
            Assert.Contains(items, b => (string)b["service"] == "Bath" && (string)b["checkedInTime"] != null);
            Assert.DoesNotContain(items, b => (string)b["service"] == "Nail Trim");
            Assert.Contains("Luna - Nail Trim", s.Phone.Back());
        }

        /// <summary>
        /// Builds a booking with only its four times set, for rules that read nothing else.
        /// </summary>
        static BookingData Booking(DateTime? start, DateTime? end, DateTime? checkedIn = null, DateTime? checkedOut = null) =>
            new BookingData { start = start, end = end, checkedInTime = checkedIn, checkedOutTime = checkedOut };

        [Fact]
        public void BookingRules()
        {
            DateTime now = DateTime.Now;
            // A start an hour ago with no check-in needs check-in and is late, but not check-out;
            // a start in an hour, or no start at all, is not late.
            var late = Booking(now.AddHours(-1), now.AddDays(1));
            Assert.True(late.NeedsCheckin && late.LateCheckin && !late.NeedsCheckout);
            Assert.False(Booking(now.AddHours(1), now.AddDays(1)).LateCheckin);
            Assert.False(Booking(null, null).LateCheckin);
            // A check-in a day ago with the end an hour past needs check-out and is late; a
            // check-out time ends both.
            var staying = Booking(now.AddDays(-1), now.AddHours(-1), now.AddDays(-1));
            Assert.True(staying.NeedsCheckout && staying.LateCheckout && !staying.NeedsCheckin);
            var gone = Booking(now.AddDays(-1), now.AddHours(-1), now.AddDays(-1), now);
            Assert.False(gone.NeedsCheckout || gone.LateCheckout);
            // The dashboard rows carry the rule as overDue, and a checked-out row's date text
            // starts with Departed.
            Assert.True(new CheckinDashBoardData(late).overDue);
            Assert.False(new CheckoutDashBoardData(gone).overDue);
            Assert.StartsWith("Departed", new CheckoutDashBoardData(gone).bookingDateDisplay);
        }

        [Fact]
        public void TheDashboardCacheAnswersTheLastTypeUntilAReloadIsForced()
        {
            using var s = new Session();
            var loads = new List<List<int>>();
            // Each load records the ids passed to the callback, so later loads can be compared.
            s.Phone.Run(() => DashboardDataController._Instance.RequestData(BookingData.BookingTypes.boarding, (ids, ghosts) => loads.Add(ids.ToList())));
            // A booking is added on the server behind the cache. The same type asked again returns
            // the same ids until ForceLoad is set; after that it returns one more id.
            s.Api("bookings", "POST", "{\"ghostBookingId\":401,\"selectedIds\":[104],\"ghostBookingType\":\"quick\"}");
            s.Phone.Run(() => DashboardDataController._Instance.RequestData(BookingData.BookingTypes.boarding, (ids, ghosts) => loads.Add(ids.ToList())));
            Assert.Equal(loads[0], loads[1]);
            s.Phone.Run(() => DashboardDataController.ForceLoad = true);
            s.Phone.Run(() => DashboardDataController._Instance.RequestData(BookingData.BookingTypes.boarding, (ids, ghosts) => loads.Add(ids.ToList())));
            Assert.Equal(loads[0].Count + 1, loads[2].Count);
            // Asking for grooming lists other ids, yet GetBooking still finds boarding's 201.
            s.Phone.Run(() => DashboardDataController._Instance.RequestData(BookingData.BookingTypes.grooming, (ids, ghosts) => loads.Add(ids.ToList())));
            Assert.DoesNotContain(201, loads[3]);
            Assert.Equal(201, s.Phone.Get(() => DashboardDataController._Instance.GetBooking(201).id));
        }

        [Fact]
        public void TheGuestsFilterMatchesTheKennelAndTakesGuestsWithoutOne()
        {
            using var s = new Session();
            s.Phone.Tap("Boarding");
            s.Phone.Tap("Guests");
            // The guest filter matches the kennel text regardless of case.
            Assert.Contains("Charlie / Daniel Park | K3", s.Phone.Type("Search...", "k3"));
            Assert.DoesNotContain("Rex", s.Screen);

            // Booking 206 is checked in on the server with no kennel. On the grooming guests tab
            // no row matches k3, and Coco is found by the customer's name.
            s.Api("bookings/206", "PUT", $"{{\"checkedInTime\":\"{DateTime.Now:s}\"}}");
            s.Phone.Tap("Home");
            s.Phone.Tap("Grooming");
            Assert.Contains("Coco - Full Groom / Hugo Weber", s.Phone.Tap("Guests"));
            Assert.Contains("List: rows 0-0 of 0", s.Phone.Type("Search...", "k3"));
            Assert.Contains("Coco - Full Groom", s.Phone.Type("Search...", "hugo"));
        }
    }
}
