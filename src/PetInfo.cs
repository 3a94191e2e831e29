/*
 * Pet summary carried by bookings. Its profile image is built from imageUrl, which must be an
 * absolute URI or the Uri constructor throws.
 */
using System;
using Xamarin.Forms;

namespace ObteMex
{
    public class PetInfo
    {
        public int id { get; set; }
        public string name { get; set; }
        public string species { get; set; }
        public string imageUrl { get; set; }


        public ImageSource profileImage
        {
            get
            {
                return ImageSource.FromUri(new Uri(imageUrl));
            }
        }

        public bool hasHighPriorityNote { get; set; }
        public int[] colorCodes { get; set; }
    }
}
