/*
 * Runs the app in a console: it starts the app through Head.SetUp, then hands each typed line to
 * the phone's Act and prints what Act returns. The loop ends at end of input or on "quit", and
 * Quit then sends the app to sleep.
 */
using System;
using System.IO;

namespace ObteMex.Headless
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // OBTEMEX_DATA takes precedence. Without it, the files go in a "data" folder under the
            // current directory.
            string dataFolder = Environment.GetEnvironmentVariable("OBTEMEX_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
            var phone = Head.SetUp(dataFolder);
            Console.WriteLine("Type a number to tap it, a number and text to type or pick, the text of what to tap, back, or quit.");
            Console.WriteLine(phone.Screen);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    Console.WriteLine(phone.Act(line));
                }
                catch (ArgumentException e)
                {
                    // Only the first line of the message is printed, and the screen is not printed
                    // again, unlike the InvalidOperationException case below.
                    Console.WriteLine(e.Message.Split('\n')[0]);
                }
                catch (InvalidOperationException e)
                {
                    // Phone.Run turns an exception left unhandled on the main thread into an
                    // InvalidOperationException ("the app stopped: …"). The message is shown in
                    // brackets and the current screen is printed again.
                    Console.WriteLine($"[{e.Message}]");
                    Console.WriteLine(phone.Screen);
                }
            }
            phone.Quit();
        }
    }
}
