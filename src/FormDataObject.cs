/*
 * Holds a form section title and its array of label/value entries.
 */
namespace ObteMex
{
    public class FormDataObject
    {
        public string Title { get; set; }
        public LabelValueObject[] Data { get; set; }
    }
}
