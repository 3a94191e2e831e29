using Xunit;

namespace ObteMex.Tests
{
    public class SignInTests
    {
        [Fact]
        public void SignInReachesTheHubAndAWrongPasswordShowsLoginFail()
        {
            using var s = new Session(user: null);
            string screen = s.SignIn("anna", "wrong");
            Assert.Contains("ALERT Login Fail: Incorrect user name or password.", screen);
            s.Phone.Tap("Ok");
            screen = s.SignIn("anna", "pets4all");
            Assert.Contains("HubPage", screen);
            Assert.Contains("Customers", screen);
        }
    }
}
