/*
 * Bundles label layout settings. The parameterless constructor keeps the field defaults: font size
 * 10, widths 75, fill-and-expand, and centered horizontal text. The full constructor replaces
 * every field.
 */
using Xamarin.Forms;

namespace ObteMex
{
    public class LabelOptions
    {
        public FontAttributes fontAtbs;
        public double FontSize = 10;
        public double WidthRequest= 75;
        public double MinimumWidthRequest = 75;
        public LayoutOptions HorizontalOptions = LayoutOptions.FillAndExpand;
        public TextAlignment horizontalTextAlign = TextAlignment.Center;
        /// <summary>
        /// Stays at default(TextAlignment) unless the full constructor sets it.
        /// </summary>
        public TextAlignment verticalTextAlign;
        public Color BackgroundColor = Color.Default;
        public Thickness Margins;
        public LabelOptions()
        {
            //empty
        }

        /// <summary>
        /// The margin defaults to new Thickness(), because a struct parameter can only default to
        /// its parameterless value.
        /// </summary>
        public LabelOptions(FontAttributes f,TextAlignment horTextAlign, TextAlignment verTextAlign, Color c, double fs, double wr, double mwr,LayoutOptions HO, Thickness marge = new Thickness())
        {
            fontAtbs = f;
            horizontalTextAlign = horTextAlign;
            verticalTextAlign = verTextAlign;
            BackgroundColor = c;
            FontSize = fs;
            WidthRequest = wr;
            MinimumWidthRequest = mwr;
            HorizontalOptions = HO;
            Margins = marge;
        }
    }
}
