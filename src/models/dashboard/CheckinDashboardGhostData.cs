/*
 * Wraps a ghost booking for display on a check-in dashboard. Tag color, customer text, color codes
 * and arrival text are computed from the wrapped data on every read. A separate payload class
 * describes a ghost booking conversion.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace ObteMex.models.dashboard
{
    public class CheckinDashBoardGhostData
    {
        /// <summary>
        /// Every display property dereferences this, so it and its customer and pet must be
        /// non-null.
        /// </summary>
        public GhostBookingData dataObj;
        protected static Color DefaultColor = Color.Default;

        public Color TagColor
        {
            get
            {
                // Maps the booking's type string to an order type, then to a color.
                return ObraToranionColors.GetColor(PPCDataTypes.OrderTypeFromstring(dataObj.type));
            }
            set
            {
            }
        }

        public Color bgColor
        {
            get
            {
                return DefaultColor;
            }
        }

        public String CustomerText
        {
            get
            {
                // Arguments are reordered: pet "Rex", service "Bath", customer "Ann" gives "Rex -
                // Bath\nAnn", and a blank service drops the " - " part.
                return String.Format("{1}{2}\n{0}", dataObj.customer.Name, dataObj.pet.name, String.IsNullOrWhiteSpace(dataObj.service) ? "" : String.Format(" - {0}", dataObj.service));
            }
        }
        public FormattedString ColorCodeText
        {
            get
            {
                return ColorCodeController.GetColorCodeString_pet(dataObj.pet.colorCodes);
            }
        }

        public String bookingDateDisplay
        {
            get
            {
                return String.Format("Expected Arrival\n{0}", dataObj.displayString_start);
            }
        }

        public CheckinDashBoardGhostData(GhostBookingData data)
        {
            dataObj = data;

        }
    }

    public class GhostBookingConversionData
    {
        public int ghostBookingId { get; set; }
        public int[] selectedIds { get; set; }
        public String ghostBookingType { get; set; }
        public int? convertedId { get; set; }

        public string createFrom = "ghostBooking";

        public GhostBookingConversionData()
        {
            
        }
    }
}
