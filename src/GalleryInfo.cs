/*
 * Summary of a gallery: its id, name and cover image URL.
 */
using Xamarin.Forms;

namespace ObteMex
{
    public class GalleryInfo
    {
        public int id { get; set; }
        public string name { get; set; }
        public string coverImageUrl { get; set; }
    }
}
