/*
 * A total count plus one array of gallery summaries.
 */
namespace ObteMex
{
    public class GalleryInfoCollection
    {
        public int total { get; set; }
        public GalleryInfo[] items { get; set; }
    }
}
