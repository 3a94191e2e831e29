/*
 * Declares the app's enums for dashboards, links, messages, notes, notifications, orders, pets and
 * tasks. Ints become enums by plain casts, and strings become enums through
 * UsefulFunctions.EnumFromString. TypeDisplayString is overloaded per enum to give display text,
 * and NotificationImage picks an icon file for each notification type.
 */
using System;

namespace ObteMex
{
    public class PPCDataTypes
    {
        /// <summary>
        /// TypeDisplayString turns the underscores here into spaces, so Check_In reads "Check In".
        /// </summary>
        public enum DashBoardDataType { Check_In, Check_Out, Guest}
        public enum LinkTypes { customer, booking, pet}
        public enum MessageStatus { DRAFT, SENT}
        /// <summary>
        /// NoteDataObject compares its status with the text "high", which matches this member's
        /// name.
        /// </summary>
        public enum NoteStatus { normal, high, }
        /// <summary>
        /// The values are explicit and declared out of numeric order; for example
        /// VACCINATION_EDITED is 11 and follows VACCINATION at 4. Ints 0 to 15 each name exactly
        /// one member. Because ints are cast straight to this enum, each number must stay with its
        /// member.
        /// </summary>
        public enum NotificationType
        {
            NEW_CUSTOMER = 0,
            NEW_BOARDING_REQUEST = 1,
            NEW_DAYCARE_REQUEST = 2,
            NEW_FACILITY_RENTAL_REQUEST = 3,
            VACCINATION = 4,
            VACCINATION_EDITED = 11,
            NEW_VOUCHER_PURCHASE = 5,
            DEPLETED_VOUCHER = 6,
            NEW_STANDALONE_REQUEST = 7,
            RESERVATION_EDITED = 8,
            RESERVATION_EDITS_REQUIRE_APPROVAL = 10,
            ONLINE_REQUEST_EDITED = 9,
            NEW_GROOMING_REQUEST = 12,
            NEW_TRAINING_REQUEST = 14,
            NEW_CLASSES_REQUEST = 15,
            PHOTOS_PURCHASED = 13,
        }
        public enum OrderStatus { request, pending, booked, declined, change_request, replaced }
        /// <summary>
        /// With no explicit values, members number in declaration order, from boarding 0 to addon
        /// 8.
        /// </summary>
        public enum OrderType { boarding, daycare, voucher, facility, standalone,grooming, training,classes,addon}
        public enum PetType { dog, cat, rabbit, bird, guinea, rat, mouse, hamster, chinchilla, gerbil, ferret, hedgehog, horse, pig, fish, turtle, amphibian, reptile, goat, other }
        public enum RenmeRenTaskStatus { todo, complete, late }
        public enum RenmeRenTaskTypes { general, meds, feeding,service }

        /// <summary>
        /// A plain cast with no range check. An int such as 16 or -1 becomes an unnamed value,
        /// which the switch methods send to their defaults and ToString shows as digits.
        /// </summary>
        static public PPCDataTypes.NotificationType NotificationTypeFromint(int type)
        {
            return (PPCDataTypes.NotificationType)type;
        }

        static public string TypeDisplayString(PPCDataTypes.NotificationType type)
        {
            // Names become lowercase words, so NEW_BOARDING_REQUEST gives "new boarding request".
            // An unnamed value gives its number as text.
            return type.ToString().Replace('_',' ').ToLower();
        }

        static public string NotificationImage(PPCDataTypes.NotificationType type)
        {
            // The bell stays for DEPLETED_VOUCHER and any unnamed value, since no case covers
            // them.
            string i = "icon_bell.png";

            switch (type)
            {
                case PPCDataTypes.NotificationType.ONLINE_REQUEST_EDITED:
                case PPCDataTypes.NotificationType.RESERVATION_EDITED:
                    i = "icon_asteriks.png";
                    break;
                case PPCDataTypes.NotificationType.PHOTOS_PURCHASED:
                    i = "icon_picture.png";
                    break;
                case PPCDataTypes.NotificationType.NEW_BOARDING_REQUEST:
                    i = "icon_house.png";
                    break;
                case PPCDataTypes.NotificationType.NEW_CLASSES_REQUEST:
                case PPCDataTypes.NotificationType.NEW_TRAINING_REQUEST:
                    i = "icon_graduation.png";
                    break;
                case PPCDataTypes.NotificationType.NEW_CUSTOMER:
                    i = "icon_user.png";
                    break;
                case PPCDataTypes.NotificationType.NEW_DAYCARE_REQUEST:
                    i = "icon_sun.png";
                    break;
                case PPCDataTypes.NotificationType.NEW_FACILITY_RENTAL_REQUEST:
                case PPCDataTypes.NotificationType.NEW_STANDALONE_REQUEST:
                    i = "icon_institution.png";
                    break;
                case PPCDataTypes.NotificationType.NEW_VOUCHER_PURCHASE:
                    i = "icon_bookmark.png";
                    break;
                case PPCDataTypes.NotificationType.NEW_GROOMING_REQUEST:
                    i = "icon_scissors.png";
                    break;
                case PPCDataTypes.NotificationType.VACCINATION:
                case PPCDataTypes.NotificationType.VACCINATION_EDITED:
                    i = "icon_medkit.png";
                    break;
                case PPCDataTypes.NotificationType.RESERVATION_EDITS_REQUIRE_APPROVAL:
                    i = "icon_pencil.png";
                    break;
            }
            return i;
        }

        /// <summary>
        /// Every OrderType member has a case, and the default keeps ToString for values outside the
        /// enum. training reads "Private Training" and classes reads "Group Training".
        /// </summary>
        static public string TypeDisplayString(PPCDataTypes.OrderType type)
        {
            string r = type.ToString();

            switch (type)
            {
                case PPCDataTypes.OrderType.boarding:
                    r = "Boarding"; break;
                case PPCDataTypes.OrderType.daycare:
                    r = "Daycare"; break;
                case PPCDataTypes.OrderType.voucher:
                    r = "Voucher"; break;
                case PPCDataTypes.OrderType.facility:
                    r = "Facility"; break;
                case PPCDataTypes.OrderType.standalone:
                    r = "Standalone"; break;
                case PPCDataTypes.OrderType.grooming:
                    r = "Grooming"; break;
                case PPCDataTypes.OrderType.training:
                    r = "Private Training"; break;
                case PPCDataTypes.OrderType.classes:
                    r = "Group Training"; break;
                case PPCDataTypes.OrderType.addon:
                    r = "Addon"; break;
                default:
                    break;
            }
            return r;

        }
        /// <summary>
        /// DashboardData.TagColor passes a booking's type string through here before choosing a
        /// color.
        /// </summary>
        static public PPCDataTypes.OrderType OrderTypeFromstring(string type)
        {
            return UsefulFunctions.EnumFromString<PPCDataTypes.OrderType>(type);
        }

        /// <summary>
        /// change_request reads "Change Request", and the other members read as their capitalized
        /// names. Unnamed values keep their digits from ToString.
        /// </summary>
        static public string TypeDisplayString(PPCDataTypes.OrderStatus type)
        {
            string r = type.ToString();

            switch (type)
            {
                case PPCDataTypes.OrderStatus.request:
                    r = "Request"; break;
                case PPCDataTypes.OrderStatus.pending:
                    r = "Pending"; break;
                case PPCDataTypes.OrderStatus.booked:
                    r = "Booked"; break;
                case PPCDataTypes.OrderStatus.declined:
                    r = "Declined"; break;
                case PPCDataTypes.OrderStatus.change_request:
                    r = "Change Request"; break;
                case PPCDataTypes.OrderStatus.replaced:
                    r = "Replaced"; break;
                default:
                    break;
            }
            return r;
        }

        static public PPCDataTypes.OrderStatus OrderStatusTypeFromstring(string type)
        {
            return UsefulFunctions.EnumFromString<PPCDataTypes.OrderStatus>(type);
        }
        /// <summary>
        /// Plain cast: 0 is DRAFT, 1 is SENT, and any other int gives an unnamed value.
        /// </summary>
        static public PPCDataTypes.MessageStatus MessageStatusFromint(int type)
        {
            return (PPCDataTypes.MessageStatus)type;
        }

        static public PPCDataTypes.NoteStatus NoteStatusTypeFromstring(string type)
        {
            return UsefulFunctions.EnumFromString<PPCDataTypes.NoteStatus>(type);
        }

        static public PPCDataTypes.RenmeRenTaskStatus RenmeRenTaskStatusFromstring(string status)
        {
            return UsefulFunctions.EnumFromString<PPCDataTypes.RenmeRenTaskStatus>(status);
        }

        static public PPCDataTypes.RenmeRenTaskTypes RenmeRenTaskTypeFromstring(string type)
        {
            return UsefulFunctions.EnumFromString<PPCDataTypes.RenmeRenTaskTypes>(type);
        }

        static public PPCDataTypes.LinkTypes LinkTypeFromstring(string type)
        {
            return UsefulFunctions.EnumFromString<PPCDataTypes.LinkTypes>(type);
        }

        /// <summary>
        /// Only the underscores change and the case is kept, unlike the notification overload, so
        /// Check_Out gives "Check Out".
        /// </summary>
        static public string TypeDisplayString(PPCDataTypes.DashBoardDataType type)
        {
            return type.ToString().Replace('_', ' ');
        }

        static public string TypeDisplayString(PPCDataTypes.PetType type )
        {
            // The starting "Dog" is always replaced, because every path through the switch assigns
            // r. The default turns other and any unnamed value into "Other".
            string r = "Dog";

            switch (type)
            {
                case PPCDataTypes.PetType.dog:
                    r = "Dog"; break;
                case PPCDataTypes.PetType.cat:
                    r = "Cat"; break;
                case PPCDataTypes.PetType.rabbit:
                    r = "Rabbit"; break;
                case PPCDataTypes.PetType.bird:
                    r = "Bird"; break;
                // Some members widen on display: guinea shows "Guinea Pig", gerbil "Gerbil/Degu",
                // turtle "Turtle/Tortoise" and goat "Goat/Sheep".
                case PPCDataTypes.PetType.guinea:
                    r = "Guinea Pig"; break;
                case PPCDataTypes.PetType.rat:
                    r = "Rat"; break;
                case PPCDataTypes.PetType.mouse:
                    r = "Mouse"; break;
                case PPCDataTypes.PetType.hamster:
                    r = "Hamster"; break;
                case PPCDataTypes.PetType.chinchilla:
                    r = "Chinchilla"; break;
                case PPCDataTypes.PetType.gerbil:
                    r = "Gerbil/Degu"; break;
                case PPCDataTypes.PetType.ferret:
                    r = "Ferret"; break;
                case PPCDataTypes.PetType.hedgehog:
                    r = "Hedgehog"; break;
                case PPCDataTypes.PetType.horse:
                    r = "Horse"; break;
                case PPCDataTypes.PetType.pig:
                    r = "Pig"; break;
                case PPCDataTypes.PetType.fish:
                    r = "Fish"; break;
                case PPCDataTypes.PetType.turtle:
                    r = "Turtle/Tortoise"; break;
                case PPCDataTypes.PetType.amphibian:
                    r = "Amphibian"; break;
                case PPCDataTypes.PetType.reptile:
                    r = "Reptile"; break;
                case PPCDataTypes.PetType.goat:
                    r = "Goat/Sheep"; break;
                default:
                    r = "Other"; break;

            }
            return r;
        }
    }
}
