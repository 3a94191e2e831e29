/*
 * Wraps a single FormDataObject in its Data property.
 */
namespace ObteMex
{
    public class FormDataCollection
    {
        public FormDataObject Data { get; set; }
    }
}
