/*
 * Holds notification data and derives its display values. NofiticationInfo passes its integer type
 * through PPCDataTypes.NotificationTypeFromint on every property read, and that mapped value
 * selects the image file, the background colour and the type label. NotificationData instead picks
 * one of two fixed icons by read state. read is an int, and only the value 1 counts as read. The
 * collection and hub classes carry lists of these records and unread counts, with no logic of
 * their own.
 */
using System;
using Xamarin.Forms;

namespace ObteMex
{
    public class NofiticationInfo
    {
        public int id { get; set; }
        public DateTime? createdAt { get; set; }
        public string message { get; set; }
        public int type { get; set; }
        public int? linkedId { get; set; }
        public int read { get; set; }

        public ImageSource image { get { return ImageSource.FromFile(PPCDataTypes.NotificationImage(PPCDataTypes.NotificationTypeFromint(type))); } }
        public Color imagebgColor { get { return ObraToranionColors.GetColor(PPCDataTypes.NotificationTypeFromint(type)); } }

        /// <summary>
        /// The title is just the type label, so two notifications of the same type share the same
        /// title.
        /// </summary>
        public string TitleDisplay { get { return TypeDisplay; } }
        
        public string TypeDisplay { get { return PPCDataTypes.TypeDisplayString(PPCDataTypes.NotificationTypeFromint(type)); } }
        public Style isRead { get
            {
                // Any value of read other than 1, such as 0 or 2, selects the unread style.
                if (read != 1)
                    return App.GetStyleResource<Style>("NotificationLabel_Unread");
                return App.GetStyleResource<Style>("NotificationLabel_Read");
            }
        }
        /// <summary>
        /// Formats as abbreviated month and two-digit day, so 5 March becomes "Mar 05" in an
        /// English culture; a null createdAt gives an empty string.
        /// </summary>
        public string dateDisplay { get { return createdAt != null ? createdAt.Value.ToString("MMM dd") : ""; } }
    }
    public class NotificationData
    {
        public int id { get; set; }
        public string message { get; set; }
        public int type { get; set; }
        public string link { get; set; }
        public int? linkedId { get; set; }
        public int read { get; set; }
        public DateTime? createdAt { get; set; }
        public string color { get; set; }
        public string icon { get; set; }

        public CustomerContactInfo customer { get; set; }
        public NotificationDetails[] details { get; set; }

        public ImageSource image { get {
                if (read != 1)
                    return ImageSource.FromFile("icon_notification_unread.png");

                return ImageSource.FromFile("icon_notification_read.png");
            } }

        public string TypeDisplay { get { return PPCDataTypes.TypeDisplayString(PPCDataTypes.NotificationTypeFromint(type)); } }
    }

    public class NotificationDataCollection
    {
        public int? total;
        public int? prevPage;
        public int? nextPage;
        public NofiticationInfo[] items;
    }

    public class NotificationDetails
    {
        public string title { get; set; }
        public LabelValueObject[] items { get; set; }
    }

    public class NotificationHubData
    {
        public System.Collections.Generic.List<NotificationHubItem> items { get; set; }
    }

    public class NotificationHubItem
    {
        public string label { get; set; }
        public string type { get; set; }
        public int unreadCount { get; set; }
    }
}
