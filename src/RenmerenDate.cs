/*
 * A date held as text, with its timezone type and timezone name.
 */
namespace ObteMex
{
    public class RenmerenDate
    {
        public string date { get; set; }
        public int timezone_type { get; set; }
        public string timezone { get; set; }

    }
}
