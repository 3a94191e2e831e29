using System.IO;
using System.Linq;
using ObteMex.models;
using Plugin.Fingerprint.Abstractions;
using Xunit;

namespace ObteMex.Tests
{
    /// <summary>Sign-in, settings and the session.</summary>
    public class SignInTests
    {
        [Fact]
        public void SignInReachesTheHubAndAWrongPasswordShowsLoginFail()
        {
            using var s = new Session(user: null);
            // A wrong password and an empty one give the same Login Fail alert, each dismissed
            // with Ok before the next try.
            string screen = s.SignIn("anna", "wrong");
            Assert.Contains("ALERT Login Fail: Incorrect user name or password.", screen);
            s.Phone.Tap("Ok");
            Assert.Contains("ALERT Login Fail", s.SignIn("anna", ""));
            s.Phone.Tap("Ok");
            screen = s.SignIn("anna", "pets4all");
            Assert.Contains("HubPage", screen);
            Assert.Contains("Customers", screen);
        }

        [Fact]
        public void TheNextStartSignsInWithTheSavedTokenWhileAutomaticLoginIsOn()
        {
            using var s = new Session(user: null);
            // RunHead starts the head as its own process, so the second run opens on HubPage only
            // through what the first run saved. The second output line names the opening page.
            Assert.Contains("HubPage", s.RunHead("1 anna", "2 pets4all", "Log In"));
            string next = s.RunHead();
            Assert.StartsWith("==== HubPage", next.Split('\n').Skip(1).First());

            // Turning Automatic Login off in one run makes the next run open on LoginPage.
            s.RunHead("Settings", "Automatic Login");
            string afterOff = s.RunHead();
            Assert.StartsWith("==== LoginPage", afterOff.Split('\n').Skip(1).First());
        }

        [Fact]
        public void BiometricLoginIsTurnedOnInSettingsThenSignsInByFingerprint()
        {
            using var s = new Session();
            s.Phone.Tap("Settings");
            // Automatic Login is switched off first, so the restart below lands on LoginPage
            // instead of the hub.
            s.Phone.Tap("Automatic Login");
            string terms = s.Phone.Tap("Biometric Login");
            Assert.Contains("EnableBitometricLoginPage", terms);
            Assert.Contains("Biometric Login Terms of Use", terms);
            s.Phone.Tap("Agree");
            s.Phone.Type("password", "pets4all");
            // Agreeing to the terms and entering the password again turns the switch on.
            Assert.Contains("Switch Biometric Login: on", s.Phone.Tap("Log In"));

            string login = s.Restart();
            Assert.Contains("LoginPage", login);
            // The fingerprint prompt shows as a DEVICE line. Cancel gives the Canceled phrase
            // inside Authentication Failed, and Scan signs in.
            Assert.Contains("DEVICE Renmeren Login", s.Phone.Tap("Tap here to Login using Fingerprint scanner."));
            Assert.Contains("ALERT Authentication Failed: User Canceled: please try again, or use your username and password.", s.Phone.Tap("Cancel"));
            s.Phone.Tap("Ok");
            s.Phone.Tap("Tap here to Login using Fingerprint scanner.");
            Assert.Contains("HubPage", s.Phone.Tap("Scan"));
        }

        [Fact]
        public void TurningBiometricLoginOffClearsTheSavedCredentials()
        {
            using var s = new Session();
            s.Phone.Tap("Settings");
            s.Phone.Tap("Biometric Login");
            s.Phone.Tap("Agree");
            s.Phone.Type("password", "pets4all");
            s.Phone.Tap("Log In");
            Assert.Equal("pets4all", s.Phone.Get(() => AppDataAndSettings.BioAuthPass));
            // Switching biometric login off clears the stored password and user name and the
            // enabled flag, all read through Phone.Get.
            Assert.Contains("Switch Biometric Login: off", s.Phone.Tap("Biometric Login"));
            Assert.Null(s.Phone.Get(() => AppDataAndSettings.BioAuthPass));
            Assert.Null(s.Phone.Get(() => AppDataAndSettings.BioAuthUserName));
            Assert.False(s.Phone.Get(() => AppDataAndSettings.biometricsEnabled));

            // The page shows again on resume, as the platform does; turning it on opens one setup page.
            var settings = s.CurrentPage;
            // Disappearing then Appearing imitates a resume. The following tap must open only one
            // setup page, so a single Back reaches SettingsPage.
            s.Phone.Run(() => { settings.SendDisappearing(); settings.SendAppearing(); });
            s.Phone.Tap("Biometric Login");
            Assert.Contains("SettingsPage", s.Phone.Back());
        }

        [Fact]
        public void WithoutASensorSettingsShowTheReasonAndDisableTheSwitch()
        {
            // noSensor sets Devices.DeviceScreen.NoSensor before the app starts, so Settings shows
            // the switch disabled with its reason.
            using var s = new Session(noSensor: true);
            string screen = s.Phone.Tap("Settings");
            Assert.Contains("Switch Biometric Login (disabled): off", screen);
            Assert.Contains("Your device has no Biometric sensors", screen);
        }

        [Fact]
        public void SendAppLogKeepsTheMessageAndARefusalShowsSendAppLogFailed()
        {
            using var s = new Session();
            s.Phone.Run(() => App.SendAppLog(new AppLogMessage { Type = AppLogMessage.LogType.error, pageName = "HubPage", message = "Counts did not load", dataPoints = new LabelValueObject[0] }));
            // The server appends the log to applog.jsonl in its data folder, where the message and
            // type fields are checked.
            string kept = File.ReadAllText(Path.Combine(s.Folder, "server", "applog.jsonl"));
            Assert.Contains("\"message\":\"Counts did not load\"", kept);
            Assert.Contains("\"type\":\"error\"", kept);

            // A log with empty text is refused, and the app shows SendAppLog Failed with the
            // server's reason.
            s.Phone.Run(() => App.SendAppLog(new AppLogMessage { Type = AppLogMessage.LogType.log, message = "" }));
            Assert.Contains("ALERT SendAppLog Failed: A log message needs its text.", s.Screen);
        }

        [Fact]
        public void AnExpiredSessionShowsUnauthorizedAndReturnsToSignIn()
        {
            using var s = new Session();
            // Deleting tokens.json and restarting drops the app's token on the server, so the next
            // request gets Unauthorized and Ok goes back to LoginPage.
            File.Delete(Path.Combine(s.Folder, "server", "tokens.json"));
            s.RestartServer();
            string screen = s.Phone.Tap("Customers");
            Assert.Contains("ALERT Unauthorized: Please login again.", screen);
            Assert.Contains("LoginPage", s.Phone.Tap("Ok"));
        }

        [Fact]
        public void AForbiddenActionShowsActionForbiddenAndStays()
        {
            using var s = new Session("ben", "walkies");
            s.Phone.Tap("Tasks");
            // The first alert's button reads OK and the second Ok. Ben's delete is refused with
            // the canCreateTask reason, and the task stays on screen and on the server.
            Assert.Contains("ALERT Delete Task Failed", s.Phone.RowAction("Call Alice", "Delete"));
            string screen = s.Phone.Tap("OK");
            Assert.Contains("ALERT Action Forbidden: You don't have the permissions to perform this action. reason:This needs the permission canCreateTask.", screen);
            screen = s.Phone.Tap("Ok");
            Assert.Contains("TasksHub", screen);
            Assert.Contains("Call Alice", screen);
            Assert.NotNull(s.Api("tasks/902"));
        }

        [Fact]
        public void AnotherFailureShowsNetworkErrorAndReturnsHome()
        {
            using var s = new Session();
            s.Phone.Tap("Messages");
            // Message 703 is deleted behind the app, so opening it answers NotFound from either
            // GetData or PutData. Two Oks return to the hub with no alert left.
            s.Api("messages/703", "DELETE");
            string screen = s.Phone.Tap("Pick-up");
            Assert.Matches("ALERT Network Error: (GetData Fail|PutData) - StatusCode : NotFound", screen);
            s.Phone.Tap("Ok");
            screen = s.Phone.Tap("Ok");
            Assert.Contains("HubPage", screen);
            Assert.DoesNotContain("ALERT", screen);
        }

        [Fact]
        public void WithoutTheServerARequestShowsNetworkErrorAndItsCallerIsTold()
        {
            using var s = new Session();
            s.Phone.Tap("Boarding");
            s.Phone.Tap("Rocky / Farid Khan");
            // The server stops only after the booking page is open, so the Check In PUT fails.
            // TapOkOnAlerts collects both the Network Error and the caller's Error Updating alert.
            s.StopServer();
            s.Phone.Tap("Check In", "Toolbar");
            s.Phone.Tap("Yes");
            string alerts = s.TapOkOnAlerts();
            Assert.Contains("ALERT Network Error: PutData - ", alerts);
            Assert.Contains("ALERT Error Updating", alerts);
            Assert.Contains("HubPage", s.Screen);

            // A read with the server still down fails the same way, from GetData.
            s.Phone.Tap("Customers");
            Assert.Contains("ALERT Network Error: GetData Fail - ", s.TapOkOnAlerts());
            Assert.Contains("HubPage", s.Screen);
        }

        [Fact]
        public void RulesThatSignInRestsOn()
        {
            using var s = new Session(user: null);
            s.Phone.Run(() =>
            {
                // An unknown permission name raises an alert; canCreateTask added twice is still
                // granted, and canAccessGrooming stays absent.
                PermissionsController.resetPermissions();
                PermissionsController.addPermission("canFlyKites");
                PermissionsController.addPermission("canCreateTask");
                PermissionsController.addPermission("canCreateTask");
            });
            Assert.Contains("ALERT Unknown Permission Type: canFlyKites", s.Screen);
            Assert.True(s.Phone.Get(() => PermissionsController.hasPermission(PermissionsController.permission.canCreateTask)));
            Assert.False(s.Phone.Get(() => PermissionsController.hasPermission(PermissionsController.permission.canAccessGrooming)));

            // FailPhrase gives the text used after Authentication Failed, as seen in the
            // fingerprint test; a plain Failed status yields only please try again.
            Assert.Equal("User Canceled: please try again", BioAuthenticator.FailPhrase(FingerprintAuthenticationResultStatus.Canceled));
            Assert.Equal("To many attempts: please try again later", BioAuthenticator.FailPhrase(FingerprintAuthenticationResultStatus.TooManyAttempts));
            Assert.Equal("please try again", BioAuthenticator.FailPhrase(FingerprintAuthenticationResultStatus.Failed));

            s.Phone.Run(() =>
            {
                // biometricsEnabledAndValid needs the flag on and the stored biometric user name
                // equal to userName: anna against ben is false, anna against anna is true.
                AppDataAndSettings.biometricsEnabled = true;
                AppDataAndSettings.BioAuthUserName = "anna";
                AppDataAndSettings.userName = "ben";
            });
            Assert.False(s.Phone.Get(() => AppDataAndSettings.biometricsEnabledAndValid));
            s.Phone.Run(() => AppDataAndSettings.userName = "anna");
            Assert.True(s.Phone.Get(() => AppDataAndSettings.biometricsEnabledAndValid));
        }
    }
}
