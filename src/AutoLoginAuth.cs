/*
 * Plain data object holding a user name and password pair.
 */
namespace ObteMex
{
    public class AutoLoginAuth
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
