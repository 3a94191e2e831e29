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
        public static Phone.Phone SetUp(string dataFolder)
        {
            var phone = new Phone.Phone(dataFolder);
            phone.Run(() => DependencyService.RegisterSingleton<ILoadingPageService>(new LoadingPageService(phone)));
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
