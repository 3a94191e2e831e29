/*
 * Describes one color code: its number, hex color string and description text.
 */
namespace ObteMex
{
    public class ColorCodeData
    {
        public int code { get; set; }
        public string color { get; set; }
        public string description { get; set; }
    }
}
