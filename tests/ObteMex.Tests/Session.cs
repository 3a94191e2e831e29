using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using ObteMex.Headless;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObteMex.Tests
{
    /// <summary>
    /// A fresh API server replacement on a free port, and the app started through the head's own
    /// set-up on the phone stand-in, with the app's settings pointing at that server.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "obtemex-" + Guid.NewGuid().ToString("N"));
        public string Url { get; }
        public Phone.Phone Phone { get; private set; }
        Process server;
        readonly HttpClient http = new HttpClient();

        public Session(string user = "anna", string password = "pets4all", bool noSensor = false)
        {
            Directory.CreateDirectory(Folder);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}";
            StartServer();
            Environment.SetEnvironmentVariable("OBTEMEX_API_URL", Url);
            Environment.SetEnvironmentVariable("OBTEMEX_TERMS_URL", Url + "/bioauthtos.txt");
            Devices.DeviceScreen.NoSensor = noSensor;
            FreshProcessState();
            Phone = Head.SetUp(Path.Combine(Folder, "phone"));
            if (user != null) SignIn(user, password);
        }

        string token;

        void StartServer()
        {
            token = null;
            var start = new ProcessStartInfo("dotnet", $"\"{ServerDll()}\" --urls {Url}") { UseShellExecute = false };
            start.Environment["OBTEMEX_SERVER_DATA"] = Path.Combine(Folder, "server");
            server = Process.Start(start);
            for (int i = 0; i < 200; i++)
            {
                try { if (http.GetAsync(Url + "/bioauthtos.txt").Result.IsSuccessStatusCode) break; } catch (AggregateException) { }
                Thread.Sleep(100);
            }
        }

        /// <summary>Stops the server, as when the phone loses its connection.</summary>
        public void StopServer()
        {
            server.Kill(true);
            server.WaitForExit();
        }

        /// <summary>Stops the server and starts it again on the same address, from its data file.</summary>
        public void RestartServer()
        {
            StopServer();
            server.Dispose();
            StartServer();
        }

        public string SignIn(string user, string password)
        {
            Phone.Type("user name", user);
            Phone.Type("password", password);
            return Phone.Tap("Log In");
        }

        /// <summary>Starts the app again on the same phone (its saved files kept).</summary>
        public string Restart()
        {
            Phone.Quit();
            Phone = Head.SetUp(Path.Combine(Folder, "phone"));
            return Phone.Screen;
        }

        public string Screen => Phone.Screen;

        /// <summary>Taps Ok on each alert in turn; every screen seen, the last without an alert.</summary>
        public string TapOkOnAlerts()
        {
            string seen = Screen, screen = seen;
            while (screen.Contains("ALERT"))
            {
                screen = Phone.Tap("Ok");
                seen += screen;
            }
            return seen;
        }

        /// <summary>The page on top of the app's navigation.</summary>
        public Xamarin.Forms.Page CurrentPage => Phone.Get(() => ((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage);

        /// <summary>What the server holds, read as anna through its API.</summary>
        public JsonNode Api(string path, string method = "GET", string body = null)
        {
            // Signed in once, and again after a server restart, whose tokens a test may have removed.
            token ??= http.PostAsync(Url + "/api/auth", new StringContent("{\"userName\":\"anna\",\"password\":\"pets4all\"}", Encoding.UTF8, "application/json")).Result
                .Content.ReadAsStringAsync().Result;
            var request = new HttpRequestMessage(new HttpMethod(method), Url + "/api/" + path);
            request.Headers.Add("auth-token", token);
            if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            var response = http.SendAsync(request).Result;
            string text = response.Content.ReadAsStringAsync().Result;
            return response.IsSuccessStatusCode && text.Length > 0 ? JsonNode.Parse(text) : null;
        }

        /// <summary>The app's caches live in statics: each test starts them empty, as a new process would.</summary>
        static void FreshProcessState()
        {
            DashboardDataController._Instance = new DashboardDataController();
            typeof(CustomerBookingsPage).GetField("LoadedData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new CustomerBookingsData());
            typeof(App).GetField("ShowingLoadScreen", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            RenmeRenNotes.NotifyActionCompleted();
            MessagesPage.NeedDeleteMessage = false;
            EditTaskPage.EditComplete = null;
        }

        /// <summary>Runs the head's own program as a new process, with these lines typed into it.</summary>
        public string RunHead(params string[] lines)
        {
            var start = new ProcessStartInfo("dotnet", $"\"{typeof(Head).Assembly.Location}\"") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            start.Environment["OBTEMEX_DATA"] = Path.Combine(Folder, "head");
            start.Environment["OBTEMEX_API_URL"] = Url;
            start.Environment["OBTEMEX_TERMS_URL"] = Url + "/bioauthtos.txt";
            using var head = Process.Start(start);
            var output = head.StandardOutput.ReadToEndAsync();
            foreach (var line in lines) head.StandardInput.WriteLine(line);
            head.StandardInput.WriteLine("quit");
            Assert.True(head.WaitForExit(120000), "the head did not quit");
            return output.Result;
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "ObteMex.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        public static string ServerDll() => Directory.GetFiles(Path.Combine(Root, "stubs", "Server", "bin"), "ObteMex.Server.dll", SearchOption.AllDirectories)
            .OrderByDescending(File.GetLastWriteTimeUtc).First();

        public void Dispose()
        {
            try { Phone.Quit(); } catch (Exception) { }
            try { server.Kill(true); server.WaitForExit(); } catch (Exception) { }
            server.Dispose();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
