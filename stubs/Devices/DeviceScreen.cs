// Stands in for the phone's own device screens (fingerprint prompt, photo picker, dialer, mail,
// maps) and its secure key store: the phone stand-in in stubs/Phone answers through these hooks.
using System;
using System.Threading.Tasks;

namespace ObteMex.Devices
{
    public static class DeviceScreen
    {
        /// <summary>Shows a device prompt with its choices; the answer is one of them.</summary>
        public static Func<string, string[], Task<string>> Choose = (title, choices) => Task.FromResult(choices[choices.Length - 1]);

        /// <summary>Asks for a line of text (a file's path); null when cancelled.</summary>
        public static Func<string, Task<string>> AskText = title => Task.FromResult<string>(null);

        /// <summary>Prints what the app asked of a device (dialer, mail, maps).</summary>
        public static Action<string> Show = text => Console.WriteLine(text);

        /// <summary>The folder where the device keeps its files (secure storage).</summary>
        public static string DataFolder = Environment.GetEnvironmentVariable("OBTEMEX_DATA") ?? ".";

        /// <summary>True when the phone has no fingerprint sensor (setting OBTEMEX_NO_SENSOR=1).</summary>
        public static bool NoSensor = Environment.GetEnvironmentVariable("OBTEMEX_NO_SENSOR") == "1";
    }
}
