// Stands in for the phone: starts the Xamarin.Forms platform on a main-thread loop, drives the
// page lifecycle, shows the current screen as text and takes taps and typing by number or text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObteMex.Devices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObteMex.Phone
{
    public partial class Phone
    {
        const int ListWindow = 10;
        public MainLoop Loop { get; } = new MainLoop();
        public TimeSpan Timeout = TimeSpan.FromSeconds(30);

        readonly List<object> openPrompts = new List<object>();
        readonly List<string> deviceLines = new List<string>();
        readonly Dictionary<ListView, int> listOffsets = new Dictionary<ListView, int>();
        List<Page> shownPages = new List<Page>();
        List<Item> items = new List<Item>();
        Page overlay;

        class Item
        {
            public string Kind, Caption;
            public Action<string> Act;
        }

        class DevicePrompt
        {
            public string Title;
            public string[] Choices;
            public TaskCompletionSource<string> Answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        /// <summary>Initialises the platform on the main loop; the data folder keeps the phone's files.</summary>
        public Phone(string dataFolder)
        {
            System.IO.Directory.CreateDirectory(dataFolder);
            DeviceScreen.DataFolder = dataFolder;
            Loop.WaitingForPerson = () => openPrompts.Count > 0;
            Loop.AfterWork = DriveLifecycle;
            Loop.Start();
            Run(() =>
            {
                Device.PlatformServices = new PlatformServices(Loop);
                Device.Info = new PhoneDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
                DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile());
                // MessagingCenter holds its callbacks' targets weakly: they are this phone's own methods.
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlert);
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, OnActionSheet);
            });
            DeviceScreen.Choose = (title, choices) => Ask(title, choices);
            DeviceScreen.AskText = title => Ask(title, null);
            DeviceScreen.Show = text => { lock (deviceLines) deviceLines.Add(text); };
        }

        void OnAlert(Page page, AlertArguments args) => openPrompts.Add(args);
        void OnActionSheet(Page page, ActionSheetArguments args) => openPrompts.Add(args);

        Task<string> Ask(string title, string[] choices)
        {
            var prompt = new DevicePrompt { Title = title, Choices = choices };
            Loop.Enqueue(() => openPrompts.Add(prompt));
            return prompt.Answer.Task;
        }

        /// <summary>Runs the action on the main thread and waits until the app is idle again.</summary>
        public void Run(Action action)
        {
            // What the devices printed belongs to the screen of the last action.
            lock (deviceLines) deviceLines.Clear();
            Loop.Send(_ => action(), null);
            Loop.WaitIdle(Timeout);
            var error = Loop.TakeError();
            if (error != null) throw new InvalidOperationException($"the app stopped: {error.Message}", error);
        }

        public T Get<T>(Func<T> read)
        {
            T value = default(T);
            Loop.Send(_ => value = read(), null);
            return value;
        }

        /// <summary>Starts the app as the platform does: MainPage shows, then Application.SendStart.</summary>
        public void Start(Func<Application> createApp)
        {
            Run(() =>
            {
                openPrompts.Clear();
                overlay = null;
                shownCells.Clear();
                createApp().SendStart();
            });
        }

        /// <summary>Moves the phone's files to another folder, as for another phone.</summary>
        public void UseDataFolder(string dataFolder)
        {
            System.IO.Directory.CreateDirectory(dataFolder);
            DeviceScreen.DataFolder = dataFolder;
        }

        /// <summary>Sends the app to sleep, which saves Application.Properties.</summary>
        public void Quit()
        {
            Run(() =>
            {
                // The open alerts and prompts close unanswered, as when the app's window goes.
                foreach (var prompt in openPrompts.ToList())
                {
                    if (prompt is AlertArguments alert) alert.SetResult(false);
                    else if (prompt is ActionSheetArguments sheet) sheet.SetResult(null);
                    else if (prompt is DevicePrompt device) device.Answer.TrySetResult(null);
                }
                openPrompts.Clear();
            });
            Run(() => Application.Current?.SendSleep());
        }

        public void ShowOverlay(Page page) => overlay = page;
        public void HideOverlay() => overlay = null;

        #region lifecycle
        List<Page> VisibleChain()
        {
            var chain = new List<Page>();
            Page page = Application.Current?.MainPage;
            if (page == null) return chain;
            var modal = page.Navigation.ModalStack;
            if (modal.Count > 0)
            {
                chain.Add(page);
                page = modal[modal.Count - 1];
            }
            while (page != null)
            {
                chain.Add(page);
                page = page is NavigationPage nav ? nav.CurrentPage : page is TabbedPage tabs ? tabs.CurrentPage : null;
            }
            return chain;
        }

        void DriveLifecycle()
        {
            for (int pass = 0; pass < 5; pass++)
            {
                var chain = VisibleChain();
                if (chain.SequenceEqual(shownPages)) return;
                var gone = shownPages.Where(p => !chain.Contains(p)).Reverse().ToList();
                var added = chain.Where(p => !shownPages.Contains(p)).ToList();
                shownPages = chain;
                foreach (var page in gone) page.SendDisappearing();
                foreach (var page in added)
                {
                    page.IsPlatformEnabled = true;
                    HandleScrolling(page);
                    page.SendAppearing();
                }
            }
        }
        readonly HashSet<ScrollView> scrollViews = new HashSet<ScrollView>();

        /// <summary>Scrolls a ScrollView when the app asks, and tells it the scroll has finished.</summary>
        void HandleScrolling(Element e)
        {
            if (e is ScrollView sv && scrollViews.Add(sv))
                sv.ScrollToRequested += (sender, args) => Loop.Enqueue(() =>
                {
                    ((IScrollViewController)sv).SetScrolledPosition(args.ScrollX, args.ScrollY);
                    ((IScrollViewController)sv).SendScrollFinished();
                });
            foreach (var child in ((IElementController)e).LogicalChildren) HandleScrolling(child);
        }
        #endregion
    }
}
