/*
 * Keeps two static lookup tables of color codes, one for customers and one for pets, keyed by code
 * number and filled through AddCustomerCode and AddPetCode. The rendering methods look up the ids
 * they are given and skip any id that has not been added. They build either a FormattedString of
 * colored code badges or table rows showing each code's description on its color. Codes must
 * therefore be added before rendering, and adding them later does not change views already built.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ObteMex
{
    public class ColorCodeController
    {
        /// <summary>
        /// For a duplicate code, the most recently added entry wins.
        /// </summary>
        static Dictionary<int, ColorCodeData> IndexedCustomerCodes = new Dictionary<int, ColorCodeData>();
        static Dictionary<int, ColorCodeData> IndexedPetCodes = new Dictionary<int, ColorCodeData>();

        /// <summary>
        /// Inserts or replaces by data.code. Null data throws.
        /// </summary>
        public static void AddCustomerCode(ColorCodeData data)
        {
            if (IndexedCustomerCodes.ContainsKey(data.code))
            {
                IndexedCustomerCodes[data.code] = data;
            }
            else
            {
                IndexedCustomerCodes.Add(data.code, data);
            }
        }

        public static void AddPetCode(ColorCodeData data)
        {
            if (IndexedPetCodes.ContainsKey(data.code))
            {
                IndexedPetCodes[data.code] = data;
            }
            else
            {
                IndexedPetCodes.Add(data.code, data);
            }
        }

        /// <summary>
        /// Returns null instead of throwing for an unknown id. The rendering methods rely on this.
        /// </summary>
        public static ColorCodeData GetColorCode_customer(int id)
        {
            if (!IndexedCustomerCodes.ContainsKey(id))
            {
                return null;
            }
            return IndexedCustomerCodes[id];
        }
        public static ColorCodeData GetColorCode_pet(int id)
        {
            if (!IndexedPetCodes.ContainsKey(id))
            {
                return null;
            }

            return IndexedPetCodes[id];
        }

        public static FormattedString GetColorCodeString_pet(int[] ids) => GetColorCodeString(ids, true);
        public static FormattedString GetColorCodeString_customer(int[] ids) => GetColorCodeString(ids, false);
        /// <summary>
        /// For example, with ids [3, 7] where only 3 is known, the result is the starting span,
        /// then a badge reading "3" padded with non-breaking spaces on its color, then the
        /// two-space span. Non-breaking padding keeps the badge text and its background together
        /// across a line wrap.
        /// </summary>
        private static FormattedString GetColorCodeString(int[] ids, bool pets = true)
        {
            // The implicit conversion from string gives a FormattedString that already holds one
            // empty span.
            FormattedString str = "";
            // The same Span instance is added after every badge.
            Span space = new Span { Text = "  " };
            foreach (var codeId in ids)
            {
                // item is null for a code not yet added, and such a code gets no span.
                var item = pets ? GetColorCode_pet(codeId) : GetColorCode_customer(codeId);
                if (item == null)
                {
                    continue;
                }

                Span dt = new Span
                {
                    ForegroundColor = Color.Black,
                    BackgroundColor = Color.FromHex(item.color),
                    Text = $"\u00A0\u00A0{item.code}\u00A0\u00A0"
                };
                str.Spans.Add(dt);
                str.Spans.Add(space);
            }
            return str;
        }
        /// <summary>
        /// Rows are appended in the order of codes, so a repeated id gives repeated rows.
        /// </summary>
        public static void TableInit_pet(TableSection table, int[] codes)
        {
            foreach (var codeid in codes)
            {
                // A code not yet added gets no row.
                if (GetColorCode_pet(codeid) != null)
                {
                    table.Add(GenPetCodeView_Full(codeid));
                }
            }
        }
        public static void TableInit_cus(TableSection table, int[] codes)
        {
            foreach (var codeid in codes)
            {
                if (GetColorCode_customer(codeid) != null)
                {
                    table.Add(GenCusCodeView_Full(codeid));
                }
            }
        }

        /// <summary>
        /// Expects a known code; an unknown one throws NullReferenceException. The code is looked
        /// up once for the text and again for the color.
        /// </summary>
        private static ViewCell GenPetCodeView_Full(int code)
        {
            var cell = NewFullCodeView();
            (cell.View as Label).Text = GetColorCode_pet(code).description;
            (cell.View as Label).BackgroundColor = Color.FromHex(GetColorCode_pet(code).color);
            return cell;
        }
        private static ViewCell GenCusCodeView_Full(int code)
        {
            var cell = NewFullCodeView();
            (cell.View as Label).Text = GetColorCode_customer(code).description;
            (cell.View as Label).BackgroundColor = Color.FromHex(GetColorCode_customer(code).color);
            return cell;
        }
        /// <summary>
        /// The cell is disabled so taps do nothing, and its height is fixed at 18. Its View is a
        /// Label, which the Gen methods cast back to set text and color.
        /// </summary>
        private static ViewCell NewFullCodeView()
        {
            ViewCell cell = new ViewCell
            {
                IsEnabled = false,
                Height = 18
            };
            Label lb = new Label { FontSize = 12, VerticalTextAlignment = TextAlignment.Center };
            cell.View = lb;

            return cell;
        }
    }
}
