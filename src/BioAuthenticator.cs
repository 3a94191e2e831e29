/*
 * Wraps Plugin.Fingerprint for biometric login. UpdateAvailability reads the device's availability
 * and authentication type into static fields. BioAuthAvilable, Availabilityreason and ActionString
 * all read those fields, so they reflect the device only once that update has finished.
 * BioAuthenticateUserAsync shows the system prompt and passes the raw result to a callback.
 * FailPhrase turns a failure status into user-facing text.
 */
using System;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Forms;

namespace ObteMex
{
    public class BioAuthenticator
    {
        public delegate void BioAuthenticationDelegate(FingerprintAuthenticationResult authResult);

        /// <summary>
        /// Both fields hold their enum default until UpdateAvailability completes.
        /// </summary>
        public static FingerprintAvailability DeviceFingerprintAvailability;
        public static AuthenticationType DeviceAuthenticationType;

        public static bool BioAuthAvilable => DeviceFingerprintAvailability == FingerprintAvailability.Available;


        public static string Availabilityreason
        {
            get
            {
                switch (DeviceFingerprintAvailability)
                {
                    case FingerprintAvailability.NoPermission:
                        return "Renmeren Companion needs your permission";
                    case FingerprintAvailability.NoSensor:
                        return "Your device has no Biometric sensors";
                    case FingerprintAvailability.NoFingerprint:
                        // The authentication type is shown by its enum name.
                        return $"You need to add a {DeviceAuthenticationType} to your device";
                    default:
                        return $"Unavilable:{DeviceFingerprintAvailability}";
                }
            }
        }

        /// <summary>
        /// Builds reason + "please try again" + suffix. For example, TooManyAttempts gives "To many
        /// attempts: please try again later", and Canceled gives "User Canceled: please try again".
        /// Any status not listed gives just "please try again".
        /// </summary>
        public static string FailPhrase(FingerprintAuthenticationResultStatus failcode)
        {
            string reason = "";
            string retry = "please try again";
            string suffix = "";

            switch (failcode)
            {
                case FingerprintAuthenticationResultStatus.Canceled:
                    reason = "User Canceled: ";
                    suffix = "";
                    break;
                case FingerprintAuthenticationResultStatus.NotAvailable:
                    reason = "Service unavilable: ";
                    suffix = " later";
                    break;
                case FingerprintAuthenticationResultStatus.TooManyAttempts:
                    reason = "To many attempts: ";
                    suffix = " later";
                    break;
                case FingerprintAuthenticationResultStatus.Denied:
                    reason = "Access Denied: ";
                    suffix = " later";
                    break;
            }
            return $"{reason}{retry}{suffix}";
        }

        public static string ActionString => $"Please scan your {DeviceAuthenticationType} to login to your account";

        /// <summary>
        /// async void: it returns before either field is set. The two reads run one after the
        /// other.
        /// </summary>
        public static async void UpdateAvailability()
        {
            DeviceFingerprintAvailability = await CrossFingerprint.Current.GetAvailabilityAsync();
            DeviceAuthenticationType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();
        }

        /// <summary>
        /// The callback gets every result, failed or not, so it must check the status itself. A
        /// null callback throws only after the prompt closes.
        /// </summary>
        public static async void BioAuthenticateUserAsync(BioAuthenticationDelegate callback)
        {
            var dialogConfig = new AuthenticationRequestConfiguration(
                "Renmeren Login",
                "Please authenticate your login");

            var result = await CrossFingerprint.Current.AuthenticateAsync(dialogConfig);

            callback.Invoke(result);
        }
    }
}
