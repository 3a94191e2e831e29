namespace ObteMex
{
    /// <summary>
    /// A user's id, name and permission strings.
    /// </summary>
    public class UserProfile
    {
        public int id { get; set; }
        public string name { get; set; }
        public string[] permissions { get; set; }
    }
}
