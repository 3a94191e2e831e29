/*
 * Shapes message data for display: MessageData carries a full message, and MessageInfo is a list
 * row whose computed properties choose an icon, a label style and display text from its read flag,
 * sender and subject. MessageRead, NewMessageData and MessageInfoCollection are plain carriers of
 * ids, flags and fields with no logic of their own.
 */
using Xamarin.Forms;

namespace ObteMex
{
    public class MessageData
    {
        public int id { get; set; }
        public int fromId { get; set; }
        public string fromName { get; set; }
        public int toId { get; set; }
        public string toName { get; set; }
        public string subject { get; set; }
        public RenmerenDate sent { get; set; }
        public int status { get; set; }
        public bool read { get; set; }
        public RenmerenDate readAt { get; set; }
        public string body { get; set; }
    }

    public class MessageRead
    {
        public int id { get; set; }
        public bool read { get; set; }
    }
    public class MessageInfoCollection
    {
        /// <summary>
        /// total, prevPage and nextPage are nullable, so a value that is not set stays null rather
        /// than becoming zero; items holds the rows themselves.
        /// </summary>
        public int? total;
        public int? prevPage;
        public int? nextPage;
        public MessageInfo[] items;
    }

    public class MessageInfo
    {
        public int id { get; set; }
        public int fromId { get; set; }
        public string fromName { get; set; }
        public string subject { get; set; }
        public RenmerenDate sent { get; set; }
        public int status { get; set; }
        public bool read { get; set; }

        /// <summary>
        /// The icon file depends on read alone: false gives the unread icon and true gives the read
        /// one.
        /// </summary>
        public ImageSource image { get
            {
                if (!read)
                    return ImageSource.FromFile("icon_message_unread.png");

                return ImageSource.FromFile("icon_message_read.png");
            }
        }

        public string TitleDisplay { get { return string.Format("From: {0}",fromName); } }
        /// <summary>
        /// Builds on TitleDisplay, so a sender "Desk" with subject "Hi" gives "From: Desk\nSubject:
        /// Hi" across two lines.
        /// </summary>
        public string MessageInfoDisplay { get { return string.Format("{0}\nSubject: {1}", TitleDisplay, subject); } }
        public Style MessageInfoStyle {
            get {
                if (!read)
                    return App.GetStyleResource<Style>("NotificationLabel_Unread");
                return App.GetStyleResource<Style>("NotificationLabel_Read");
            }
        }
    }

    public class NewMessageData
    {
        public int toId { get; set; }
        public string subject { get; set; }
        public string body { get; set; }
        public int replyTo { get; set; }
    }
}
