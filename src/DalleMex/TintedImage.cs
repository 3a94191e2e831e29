using Xamarin.Forms;

namespace DalleMex
{
    /// <summary>
    /// An image drawn in one colour, TintColor, set from XAML or from code.
    /// </summary>
    public class TintedImage : Image
    {
        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }

        public TintedImage() : base()
        {

        }

        public static readonly BindableProperty TintColorProperty =
           BindableProperty.Create("TintColor", typeof(Color), typeof(TintedImage), Color.Default);
    }
}
