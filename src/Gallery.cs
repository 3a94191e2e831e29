/*
 * A named gallery with its id and the images it holds.
 */
namespace ObteMex
{
	public class Gallery
	{
		public int id { get; set; }
		public string name { get; set; }
		public ImageInfo[] images { get; set; }
	}
}
