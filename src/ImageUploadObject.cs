/*
 * Raw image bytes for upload, together with a free flag.
 */
namespace ObteMex
{
    public class ImageUploadObject
    {
        public byte[] image { get; set; }
        public bool free { get; set; }
    }
}
