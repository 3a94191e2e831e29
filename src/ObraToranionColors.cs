/*
 * Maps order and notification types to the app's palette. Most colors are read from the app's
 * style resources on each access, while the late color is fixed in code. Dashboard rows use the
 * order mapping for their tags and the late color for overdue backgrounds.
 */
using Xamarin.Forms;

namespace ObteMex
{
    public class ObraToranionColors
    {
        public static Color pp_Blue
        {
            get
            {
                // Each getter fetches its named resource through App.GetStyleResource on every
                // read, and nothing is cached here.
                return App.GetStyleResource<Color>("PP_Blue");
            }
        }
        public static Color pp_Red
        {
            get
            {
                return App.GetStyleResource<Color>("PP_Red");
            }
        }
        public static Color pp_Auqua
        {
            get
            {
                return App.GetStyleResource<Color>("PP_Auqua");
            }
        }
        public static Color pp_Purple
        {
            get { return App.GetStyleResource<Color>("PP_Purple"); }
        }
        public static Color pp_Grey
        {
            get { return App.GetStyleResource<Color>("PP_Grey"); }
        }
        public static Color pp_Grey_Dark
        {
            get { return App.GetStyleResource<Color>("PP_Grey_Dark"); }
        }
        public static Color pp_Orange
        {
            get { return App.GetStyleResource<Color>("PP_Orange"); }
        }
        public static Color pp_LateRed
        {
            // This color is built in code rather than read from resources. With integer arguments
            // FromRgba takes 0 to 255 per channel, so an alpha of 100 is about 39 percent opacity,
            // a translucent red.
            get { return Color.FromRgba(255, 0, 0, 100); }
        }

    /// <summary>
    /// Classes and training share purple. Voucher, facility, standalone and addon fall to the
    /// default blue.
    /// </summary>
    public static Color GetColor(PPCDataTypes.OrderType type)
        {
            switch (type)
            {
                case PPCDataTypes.OrderType.boarding:
                    return pp_Blue;
                case PPCDataTypes.OrderType.daycare:
                    return pp_Red;
                case PPCDataTypes.OrderType.grooming:
                    return pp_Orange;
                case PPCDataTypes.OrderType.classes:
                case PPCDataTypes.OrderType.training:
                    return pp_Purple;
                default:
                    return pp_Blue;
            }
        }

        /// <summary>
        /// DEPLETED_VOUCHER, PHOTOS_PURCHASED and any unnamed value cast from an int fall to the
        /// default aqua. Training and classes requests share purple.
        /// </summary>
        public static Color GetColor(PPCDataTypes.NotificationType type)
        {
            switch (type)
            {
                case PPCDataTypes.NotificationType.NEW_CUSTOMER:
                    return pp_Blue;
                case PPCDataTypes.NotificationType.NEW_BOARDING_REQUEST:
                    return pp_Blue;
                case PPCDataTypes.NotificationType.NEW_DAYCARE_REQUEST:
                    return pp_Red;
                case PPCDataTypes.NotificationType.NEW_FACILITY_RENTAL_REQUEST:
                    return pp_Grey;
                case PPCDataTypes.NotificationType.NEW_STANDALONE_REQUEST:
                    return pp_Blue;
                case PPCDataTypes.NotificationType.VACCINATION:
                    return pp_Auqua;
                case PPCDataTypes.NotificationType.VACCINATION_EDITED:
                    return pp_Auqua;
                case PPCDataTypes.NotificationType.NEW_VOUCHER_PURCHASE:
                    return pp_Red;
                case PPCDataTypes.NotificationType.RESERVATION_EDITED:
                    return pp_Blue;
                case PPCDataTypes.NotificationType.ONLINE_REQUEST_EDITED:
                    return pp_Blue;
                case PPCDataTypes.NotificationType.RESERVATION_EDITS_REQUIRE_APPROVAL:
                    return pp_Blue;
                case PPCDataTypes.NotificationType.NEW_GROOMING_REQUEST:
                    return pp_Purple;
                case PPCDataTypes.NotificationType.NEW_TRAINING_REQUEST:
                case PPCDataTypes.NotificationType.NEW_CLASSES_REQUEST:
                    return pp_Purple;
                default:
                    return pp_Auqua;
            }
        }
    }

}
