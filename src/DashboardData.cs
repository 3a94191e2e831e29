/*
 * Base view-model for one booking row. It keeps the BookingData and derives the tag color, warning
 * icon, customer text and pet color codes, which the check-in, check-out, guest and customer
 * subclasses extend.
 */
using Xamarin.Forms;

namespace ObteMex
{
    public class DashboardData
    {
        static protected Color DefaultColor = Color.Default;

        public BookingData dataObj;

        public Color TagColor
        {
            get
            {
                // The booking's type string is turned into an OrderType, then into a color through
                // ObraToranionColors.GetColor.
                return ObraToranionColors.GetColor(PPCDataTypes.OrderTypeFromstring(dataObj.type));
            }
            // Assignments are ignored, because the color always comes from the booking type.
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

        public ImageSource image
        {
            get
            {
                return dataObj.hasHighPriorityNote ? ImageSource.FromFile("icon_important.png") : null;
            }
        }

        public string CustomerText
        {
            get
            {
                // Needs pet and customer to be set. Pet "Rex", service "Bath" and customer "First
                // Last" give "Rex - Bath\nFirst Last", and a blank service drops the " - " part.
                return $"{dataObj.pet.name}{(string.IsNullOrWhiteSpace(dataObj.service) ? "" : $" - {dataObj.service}")}\n{dataObj.customer.Name}";
            }
        }

        public FormattedString ColorCodeText
        {
            get
            {
                return ColorCodeController.GetColorCodeString_pet(dataObj.pet.colorCodes);
            }
        }

        public DashboardData (BookingData data)
        {
            dataObj = data;
        }
    }
}
