using System;
using Xamarin.Forms;

namespace ObteMex.Headless
{
    /// <summary>
    /// The app's start on this machine, as an Android head's activity does on a phone: the
    /// platform (the phone stand-in), the app's loading page service, then the app itself.
    /// </summary>
    public static class Head
    {
        static Phone.Phone phone;

        /// <summary>
        /// Starts the app on the phone stand-in with its files in dataFolder; in a process that has
        /// started it before, the same phone starts a new app.
        /// </summary>
        public static Phone.Phone SetUp(string dataFolder)
        {
            if (phone == null)
            {
                phone = new Phone.Phone(dataFolder);
                phone.Run(() => DependencyService.RegisterSingleton<ILoadingPageService>(new LoadingPageService(phone)));
            }
            else
            {
                phone.UseDataFolder(dataFolder);
            }
            phone.Start(() => new App());
            return phone;
        }
    }

    /// <summary>
    /// Shows the loading page over the current screen while the app loads.
    /// </summary>
    public class LoadingPageService : ILoadingPageService
    {
        readonly Phone.Phone phone;
        ContentPage loadingPage;

        public LoadingPageService(Phone.Phone phone)
        {
            this.phone = phone;
        }

        public void InitLoadingPage(ContentPage loadingIndicatorPage = null)
        {
            loadingPage = loadingIndicatorPage ?? loadingPage;
        }

        public void ShowLoadingPage()
        {
            if (loadingPage != null) phone.ShowOverlay(loadingPage);
        }

        public void HideLoadingPage()
        {
            phone.HideOverlay();
        }
    }
}
