using System;
using System.Threading.Tasks;
using ObteMex.models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace ObteMex
{
    public partial class App : Application
    {
        public static App _instance;

        //for testing purposes - enable to sign in using previously typed credentials
        public const bool DebugAutoLoginMode = false;
        public AutoLoginAuth AutoLoginUser;

#if DEBUG
		public const BuildTarget CurrentBuildTarget = BuildTarget.DotCom;
#else
        public const BuildTarget CurrentBuildTarget = BuildTarget.DotCom;
#endif

        public static bool LiveBuild
        {
            get
            {
#if DEBUG
                return true;
#else
			return true;
#endif
            }
        }

        public const string buildID = "v4.77";
        public enum BuildTarget
        {
            PrireniaCustom,
            PrireniaHome,
            PrireniaOffice,
            DotInfo,
            DotCom,
            DotNet,
            ME
        }

        public App()
        {
            InitializeComponent();
            _instance = this;

            RenmeRenNavController.Init();
            BioAuthenticator.UpdateAvailability();

            ReturnToLogin();
        }

        # region Lifecycle Methods

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        # endregion Lifecycle Methods

        public static void SetLoadingScreen(bool loading)
        {
            if (loading)
            {
                ShowLoadingScreen();
            }
            else
            {
                HideLoadingScreen();
            }
        }

        private static bool ShowingLoadScreen = false;
        public static void ShowLoadingScreen()
        {
            if (!ShowingLoadScreen)
            {
                ShowingLoadScreen = true;
                DependencyService.Get<ILoadingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILoadingPageService>().ShowLoadingPage();
            }   
        }

        public static void HideLoadingScreen()
        {
            if (ShowingLoadScreen && DependencyService.Get<ILoadingPageService>() != null)
            {
                ShowingLoadScreen = false;
                DependencyService.Get<ILoadingPageService>().HideLoadingPage();
            }
        }

        //custom error method that is applied throughout the app 
        public static void DisplayErrorAlert(string title, string message)
        {
            _instance.MainPage.DisplayAlert(title, message, "Ok");
        }

        //custom error method that is applied throughout the app, returns result of alert as Task
        public static Task DisplayErrorAlert_Tasked(string title, string message)
        {
            return _instance.MainPage.DisplayAlert(title, message, "Ok");
        }

        //general question method, uses callback method to return
        public delegate void QuestionPromptDelegate(Boolean response);
        public static void DisplayQuestionPrompt(string questionTitle, string question, QuestionPromptDelegate callback)
        {
            _instance.QuestionPrompt(questionTitle, question, callback);
        }

        async void QuestionPrompt(string questionTitle, string question, QuestionPromptDelegate callback)
        {
            var result = await MainPage.DisplayAlert(questionTitle, question, "Yes", "No");
            callback(result);
        }

        public static void ViewNotificationDetails(int noteId)
        {
            RenmeRenNavController.PushPage(new NotificationDetailsPage(noteId));
        }

        public static void ViewCustomerProfile(int customerID, Boolean fromPetProfile = false)
        {
            CustomerDetailsPage cdp = new CustomerDetailsPage(fromPetProfile);
            NetworkCom.GetCustomerProfile(
                (CustomerProfile mData) => {
                    cdp.DisplayData(mData);
                }, customerID);
            RenmeRenNavController.PushPage(cdp);
        }

        public static void ViewPetProfile(int petId, Boolean fromCustomerProfile = false)
        {
                PetProfilePage ppp = new PetProfilePage(fromCustomerProfile);
                NetworkCom.GetPetProfile(
                    (PetProfile mData) =>
                    {
                        ppp.DisplayData(mData);
                    }, petId);
                RenmeRenNavController.PushPage(ppp);
        }

        public static void GetAndViewRequestDetails(int requestId)
        {
            RequestDetailsPage rdp = new RequestDetailsPage();
            RenmeRenNavController.PushPage(rdp);
            rdp.LoadData(requestId);
        }

        public static void GetAndViewMessageDetails(int messageId)
        {
            MessageDetailsPage mdp = new MessageDetailsPage();
            RenmeRenNavController.PushPage(mdp);
            mdp.LoadData(messageId);
        }

        public static void SendNewMessage(NewMessageData data, string name)
        {
            RenmeRenNavController.PushPage(new SendMessagePage(data, name));
        }

        //Note
        //Create a new note
        public static void NewNote(NoteDataObject data)
        {
            RenmeRenNavController.PushPage(new EditNotePage(data, true));
        }
        
        //Edit an existing note
        public static void EditNote(NoteDataObject data)
        {
            RenmeRenNavController.PushPage(new EditNotePage(data, false));
        }
    //end note methods

    //Task
    //Create a new task
    public static void NewTask(RenmeRenTask data)
    {
        RenmeRenNavController.PushPage(new EditTaskPage(data, true));
    }

    //Edit an existing task
    public static void EditTask(RenmeRenTask data)
    {
        RenmeRenNavController.PushPage(new EditTaskPage(data, false));
    }

    public static void ViewTask(int taskid)
    {
        TaskDetailsPage tdPage = new TaskDetailsPage();
        NetworkCom.GetRenmeRenTask((RenmeRenTask mData) =>
        {
            tdPage.DisplayData(mData, true);
        }, taskid);
        RenmeRenNavController.PushPage(tdPage);
    }

    public static void ReturnHome()
        {
            if (ShowingLoadScreen)
            {
                HideLoadingScreen();
            }
            _instance.MainPage.Navigation.PopToRootAsync();
        }

        //although not required, we need to prevent users from interacting with the apps,
        //without authenticating - important to call them from any point in the app (i.e delete security token)
        public static void ReturnToLogin()
        {
            if (ShowingLoadScreen)
            {
                HideLoadingScreen();
            }
            _instance.MainPage = new NavigationPage(new LoginPage());
        }

        public static void PopNav()
        {
            (_instance.MainPage as NavigationPage).PopAsync();
        }

        public static void MakeCall(string phone)
        {
            if (!string.IsNullOrWhiteSpace(phone))
            {
                PhoneDialer.Open(phone);
            }
        }

        public static void SendEmail(string email)
        {
            Email.ComposeAsync("", "", email);
        }

        public static T GetStyleResource<T>(string key)
        {
            if(!Current.Resources.ContainsKey(key))
            {
                DisplayErrorAlert("GetStyleResource ERROR", string.Format("Key not present:{0}", key));
            }
            return (T)App.Current.Resources[key];
        }

        public static void SendAppLog(AppLogMessage logMessage)
        {
            NetworkCom.LogAppMessage(logMessage, LogAppMessageCallback);
        }

        private static void LogAppMessageCallback(AppLogResponse logResponse, bool sucess)
        {
            if (!logResponse.success && logResponse.displayAlert)
            {
                DisplayErrorAlert("SendAppLog Failed", logResponse.response);
            }
        }
    }
}
