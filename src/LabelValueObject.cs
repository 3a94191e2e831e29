/*
 * A label and value pair, as carried in a booking's extra display data.
 */
namespace ObteMex
{
    public class LabelValueObject
    {
        public string label { get; set; }
        public string value { get; set; }
    }
}
