/*
 * One image, with its id, caption and URL, as listed inside a Gallery.
 */
namespace ObteMex
{
    public class ImageInfo
    {
        public int id { get; set; }
        public string caption { get; set; }
        public string url { get; set; }
    }
}
