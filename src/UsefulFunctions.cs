/*
 * Small static helpers: random integers, minute-truncated times, date formatting, whitespace
 * removal, enum parsing, copying a stream to bytes, and a thin separator cell for tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;

namespace ObteMex
{
    static class UsefulFunctions
    {
        /// <summary>
        /// max is exclusive: RandomRange(1, 6) returns 1 to 5. It throws if min is greater than
        /// max.
        /// </summary>
        public static int RandomRange(int min, int max)
        {
            Random rnd = new Random();
            return rnd.Next(min, max);
        }
        public static DateTime DTNow_sTrim()
        {
            return TrimSeconds(DateTime.Now);
        }

        /// <summary>
        /// Drops seconds and fractions, so 14:37:52.5 becomes 14:37:00. The result's Kind is
        /// Unspecified.
        /// </summary>
        public static DateTime TrimSeconds(DateTime aTime)
        {
            return new DateTime(aTime.Year, aTime.Month, aTime.Day, aTime.Hour, aTime.Minute, 0);
        }

        /// <summary>
        /// The month abbreviation and the AM/PM designator follow the current culture.
        /// </summary>
        public static string DateTimeToStringConvert(DateTime time)
        {
            return time.ToString("MMM d, yyyy h:mm tt");
        }

        public static string DateTimeToStringConvert(DateTime? time)
        {
            if (!time.HasValue)
            {
                return "-- NULL TIME --";
            }
            return DateTimeToStringConvert(time.Value);
        }

        /// <summary>
        /// An empty separator array splits on every whitespace character. A null val throws.
        /// </summary>
        public static string RemoveWhiteSpace(string val)
        {
            return string.Join("", val.Split(new char[0], StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Case-sensitive, and throws for a name that is not in the enum.
        /// </summary>
        public static T EnumFromString<T>(string val)
        {
            return (T)Enum.Parse(typeof(T), val);
        }

        /// <summary>
        /// Copies from the stream's current position to its end.
        /// </summary>
        public static byte[] StreamToByteAr(Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public static ViewCell GetSeperator()
        {
            ViewCell newSeperator = new ViewCell();
            // A half-unit-high gray BoxView anchored to the bottom of the cell.
            var dividor = new BoxView { BackgroundColor = App.GetStyleResource<Color>("PP_Gray50"), HeightRequest = 0.5, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.End };
            newSeperator.View = dividor;
            return newSeperator;
        }
    }
}
