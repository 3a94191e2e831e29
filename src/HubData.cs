/*
 * Plain integer counters for notifications, requests, new users, unread messages and tasks.
 */
namespace ObteMex
{
    class HubData
    {
        public int UnredNotifications { get; set; }
        public int NewRequests { get; set; }
        public int NewUsers { get; set; }
        public int UnreadMessages { get; set; }
        public int TaskCount { get; set; }
    }
}
