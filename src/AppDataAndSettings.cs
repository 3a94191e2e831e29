/*
 * Keeps app-wide static state and stores login and biometric settings. String settings go through
 * SecureStorage, and fall back to Application.Current.Properties under the same key whenever a
 * secure call throws. Bool settings use Properties directly. The string getters block on the async
 * read, but the setters start the write and return without waiting, so the caller cannot tell when
 * the value is stored or whether it went to the fallback store. myInfo needs InitProfile to have
 * run and IndexedStaffInfo to hold that profile's id.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObteMex
{
    public class AppDataAndSettings
    {
        const string UserNameKey = "UserNameKey_000";
        /// <summary>
        /// Kept apart from UserNameKey, so the name saved for biometric login stays as it is while
        /// the current user name changes.
        /// </summary>
        const string BioAuthUserNameKey = "UserNameKey_002";
        const string TokenKey = "TokenKey_000";
        const string UserPassKey = "UserPassKey_000";
        const string BiometricKey = "BiometricKey_000";
        const string AutoLoginKey = "AutoLogin_000";

        static readonly string UserNameDefault = null;
        static readonly string TokenDefault = null;
        static readonly string PassDefault = null;

        /// <summary>
        /// Returned only when Properties has no entry for the key.
        /// </summary>
        public static readonly bool BiometricDefault = false;
        public static readonly bool AutoLoginDefault = true;

        public static UserProfile myProfile;
        public static List<StaffInfo> StaffList;
        /// <summary>
        /// Staff keyed by staff id. myInfo reads from it, so it must be filled before myInfo is
        /// used.
        /// </summary>
        public static Dictionary<int, StaffInfo> IndexedStaffInfo = new Dictionary<int, StaffInfo>();
        public static bool UserActivatedBiometrics = false;

        #region properties
        public static string loginToken
        {
            // Blocks the calling thread until the storage read finishes; the read does not resume
            // on the calling thread, so blocking the UI thread cannot deadlock it.
            get => Secure_GetValueOrDefaultAsync(TokenKey, TokenDefault).Result;
            set => Secure_AddOrUpdateValueAsync(TokenKey, value);
        }
        public static string userName
        {
            get => Secure_GetValueOrDefaultAsync(UserNameKey, UserNameDefault).Result;
            set => Secure_AddOrUpdateValueAsync(UserNameKey,value);
        }
        public static string BioAuthUserName
        {
            get => Secure_GetValueOrDefaultAsync(BioAuthUserNameKey, UserNameDefault).Result;
            set => Secure_AddOrUpdateValueAsync(BioAuthUserNameKey, value);
        }
        public static string BioAuthPass
        {
            get => Secure_GetValueOrDefaultAsync(UserPassKey, PassDefault).Result;
            set => Secure_AddOrUpdateValueAsync(UserPassKey, value);
        }
        public static bool biometricsEnabled
        {
            get => GetValueOrDefault(BiometricKey, BiometricDefault);
            set => AddOrUpdateValue(BiometricKey, value);
        }
        /// <summary>
        /// True only when the biometric flag is on and the current user name equals the name saved
        /// for biometric login.
        /// </summary>
        public static bool biometricsEnabledAndValid => biometricsEnabled && userName == BioAuthUserName;
        public static bool autoLoginEnabled
        {
            get => GetValueOrDefault(AutoLoginKey, AutoLoginDefault);
            set => AddOrUpdateValue(AutoLoginKey, value);
        }

        /// <summary>
        /// Throws KeyNotFoundException when the profile id is not indexed, and
        /// NullReferenceException before InitProfile has set myProfile.
        /// </summary>
        public static StaffInfo myInfo => IndexedStaffInfo[myProfile.id];

        #endregion
        #region Functions
        public static void InitProfile(UserProfile profile)
        {
            myProfile = profile;
        }


        /// <summary>
        /// On success this returns whatever SecureStorage holds, which is null for a missing key,
        /// so defValue is used only on the fallback path.
        /// </summary>
        static async Task<string> Secure_GetValueOrDefaultAsync(string key, string defValue)
        {
            try
            {
                return await SecureStorage.GetAsync(key).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Console.WriteLine("System doesnt support secure storage - reverting to regular storage");
                return GetValueOrDefault(key, defValue);
            }
        }
        /// <summary>
        /// async void: callers cannot await or catch it. A null value removes the key instead of
        /// storing null. If Remove throws, the catch writes null into Properties instead.
        /// </summary>
        static async void Secure_AddOrUpdateValueAsync(string key, string value)
        {
            try
            {
                if (value == null)
                {
                    SecureStorage.Remove(key);
                    return;
                }
                await SecureStorage.SetAsync(key, value);
            }
            catch (Exception e)
            {
                Console.WriteLine("System doesnt support secure storage - reverting to regular storage");
                AddOrUpdateValue(key, value);
            }
        }

        /// <summary>
        /// The unchecked cast throws InvalidCastException if the stored value has a different type
        /// than T.
        /// </summary>
        static T GetValueOrDefault<T>(string key, T defValue)
        {
            if (Application.Current.Properties.ContainsKey(key))
            {
                return (T)Application.Current.Properties[key];
            }
            else
            {
                return defValue;
            }
        }


        /// <summary>
        /// Inserts or overwrites, so a repeated key never throws.
        /// </summary>
        static void AddOrUpdateValue<T>(string key, T value)
        {
            if (Application.Current.Properties.ContainsKey(key))
            {
                Application.Current.Properties[key] = value;
            }
            else
            {
                Application.Current.Properties.Add(key, value);
            }
        }
        #endregion
    }
}
