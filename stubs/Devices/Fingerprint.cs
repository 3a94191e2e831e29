// Stands in for Plugin.Fingerprint: the sensor reports an enrolled fingerprint unless the phone
// stand-in says there is no sensor; a scan is a prompt that the person answers with Scan or Cancel.
using System.Threading.Tasks;
using ObteMex.Devices;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    public enum FingerprintAvailability { Available, NoImplementation, NoApi, NoPermission, NoSensor, NoFingerprint, Unknown, Denied }
    public enum AuthenticationType { None, Fingerprint, Face }
    public enum FingerprintAuthenticationResultStatus { Unknown, Succeeded, FallbackRequested, Failed, Canceled, TooManyAttempts, UnknownError, NotAvailable, Denied }

    public class AuthenticationRequestConfiguration
    {
        public string Title { get; }
        public string Reason { get; }

        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
        public FingerprintAuthenticationResultStatus Status { get; set; }
        public string ErrorMessage { get; set; }
    }

    public interface IFingerprint
    {
        Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false);
        Task<AuthenticationType> GetAuthenticationTypeAsync();
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig);
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new SensorStandIn();

        class SensorStandIn : IFingerprint
        {
            /// <summary>
            /// allowAlternativeAuthentication is ignored here. The plugin uses it to also accept a
            /// device PIN or pattern.
            /// </summary>
            public Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false)
            {
                return Task.FromResult(DeviceScreen.NoSensor ? FingerprintAvailability.NoSensor : FingerprintAvailability.Available);
            }

            public Task<AuthenticationType> GetAuthenticationTypeAsync()
            {
                return Task.FromResult(DeviceScreen.NoSensor ? AuthenticationType.None : AuthenticationType.Fingerprint);
            }

            public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration config)
            {
                if (DeviceScreen.NoSensor)
                    return new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.NotAvailable };
                // Only Scan or Cancel can be chosen, so the status is either Succeeded or
                // Canceled. It is never Failed or TooManyAttempts, as a real sensor can report.
                string answer = await DeviceScreen.Choose($"{config.Title}: {config.Reason}", new[] { "Scan", "Cancel" });
                return new FingerprintAuthenticationResult
                {
                    Status = answer == "Scan" ? FingerprintAuthenticationResultStatus.Succeeded : FingerprintAuthenticationResultStatus.Canceled
                };
            }
        }
    }
}
