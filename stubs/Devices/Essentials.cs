// Stands in for the members of Xamarin.Essentials that the app calls: SecureStorage keeps its
// values in a file in the data folder; the dialer, mail and maps print what the app asked of them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ObteMex.Devices;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly object fileLock = new object();
        static string FilePath => Path.Combine(DeviceScreen.DataFolder, "securestorage.json");

        static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        static void Change(Action<Dictionary<string, string>> change)
        {
            lock (fileLock)
            {
                var values = Load();
                change(values);
                Directory.CreateDirectory(DeviceScreen.DataFolder);
                // Values are written here as plain JSON text, unlike Xamarin.Essentials, which
                // keeps them encrypted in the platform's key store.
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        }

        public static Task<string> GetAsync(string key)
        {
            lock (fileLock)
            {
                return Task.FromResult(Load().TryGetValue(key, out string value) ? value : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            Change(values => values[key] = value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            bool removed = false;
            Change(values => removed = values.Remove(key));
            return removed;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number) => DeviceScreen.Show($"[dialer] calling {number}");
    }

    public static class Email
    {
        public static Task ComposeAsync(string subject, string body, params string[] to)
        {
            // Only the recipients are printed. The subject and body are ignored, where
            // Xamarin.Essentials opens a mail composer filled with them.
            DeviceScreen.Show($"[mail] new mail to {string.Join(", ", to)}");
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task<bool> OpenAsync(Uri uri)
        {
            DeviceScreen.Show($"[launcher] opening {uri}");
            return Task.FromResult(true);
        }
    }
}
