/*
 * Runs the login screen, which logs in with a typed username and password, a saved token or a
 * biometric scan. All three paths call NetworkCom.Login with LoginComplete and
 * LoginFailCallbackAsync. Success stores the token and starts a callback chain: profile, then
 * account info, then permissions and a staff index in the shared AppDataAndSettings. The chain
 * ends by swapping the app's main page for the hub. Failure shows an alert and hides the loading
 * screen. The static firstLoad flag allows at most one token auto-login per process.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex  {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class LoginPage : ContentPage {
      private static LoginPage _instance;
      private static bool firstLoad = true;
     

      /// <summary>
      /// True only until the first token auto-login is tried, and only while the autologin setting
      /// is on.
      /// </summary>
      static bool CanAutoLogin => firstLoad && AppDataAndSettings.autoLoginEnabled;
     
      
    public LoginPage() {
      InitializeComponent();
      _instance = this;
      Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
      LoginForm.IsVisible = true;
      LogoImage.Source = ImageSource.FromFile("logo.png");
      versionLabel.Text = App.buildID;
    }

    protected override void OnAppearing() {
      base.OnAppearing();
      RefreshDisplays();
      if (AppDataAndSettings.loginToken != null && CanAutoLogin == true) {
        // Cleared before the login call, so showing this page again after a failed token login
        // does not retry it.
        firstLoad = false;
        DoTokenLogin();

      }
    }

    public void RefreshDisplays() {
      BioAuthLabel.IsVisible = AppDataAndSettings.biometricsEnabled;
      BioAuthLabel.Text = string.Format("Tap here to Login using {0} scanner.", BioAuthenticator.DeviceAuthenticationType);
      if(App.LiveBuild == false) {
          ConnectionStatusLabel.IsVisible = true;
          // Placeholder {1} comes before {0}, so with autologin on and target X the text reads
          // "Debug Mode Build - Autologin enabled - Api Target: X".
          ConnectionStatusLabel.Text = String.Format("Debug Mode Build {1}- Api Target: {0}", App.CurrentBuildTarget, AppDataAndSettings.autoLoginEnabled?"- Autologin enabled ":"");
      }
      if(AppDataAndSettings.userName != null) {
        userNameEntry.Text = AppDataAndSettings.userName;
      }
    }

    public void DoTokenLogin() {
      App.ShowLoadingScreen();
      NetworkCom.Login(AppDataAndSettings.loginToken, LoginComplete, LoginFailCallbackAsync);
    }

    public void OnLogIn(Object sender, EventArgs evta) {
      App.ShowLoadingScreen();

      NetworkCom.Login(userNameEntry.Text, passwordEntry.Text, LoginComplete, LoginFailCallbackAsync);
    }

    public void LoginComplete(String response) {
      // The server response is kept as the token that DoTokenLogin sends on a later auto-login.
      AppDataAndSettings.loginToken = response;
      NetworkCom.LoginComplete(response);
      LoadData();
    }

    /// <summary>
    /// Loading screen is hidden only after the user dismisses the alerts.
    /// </summary>
    public async void LoginFailCallbackAsync(ExceptionEnvelope response) {
      if(response.exception != null) {
        // True means the user picked "more info", which shows the full exception text.
        if(await DisplayAlert("Login Fail", response.simpleMessage, "more info", "Ok")){
          await DisplayAlert("Login Fail", response.exception.ToString(), "Ok");
        }
      } else {
        await DisplayAlert("Login Fail", response.simpleMessage, "Ok");
      }
      App.HideLoadingScreen();
    }

    public void LoadData() {
      // First link of the chain: profile, then account info, then LoadDataComplete, each step
      // started from the previous callback.
      NetworkCom.GetUserProfile(UserProfileCallBack);
    }

    private void UserProfileCallBack(UserProfile myProfile) {
      AppDataAndSettings.InitProfile(myProfile);
      NetworkCom.GetAccountInfo(AccountIndoCallback);
    }

    private void AccountIndoCallback(AccountInformation accountInfo) {
      AppDataAndSettings.StaffList = new List<StaffInfo>( accountInfo.staff );
      foreach (ColorCodeData x in accountInfo.customerCodes) {
        ColorCodeController.AddCustomerCode(x);
      }
      foreach (ColorCodeData x in accountInfo.petCodes) {
        ColorCodeController.AddPetCode(x);
      }

      LoadDataComplete();
    }

    void LoadDataComplete() {
      // Cleared first so permissions from an earlier login are not kept.
      PermissionsController.resetPermissions();
      foreach(String p in AppDataAndSettings.myProfile.permissions) {
        PermissionsController.addPermission(p);
      }
      // Rebuilt from this login's staff list, so no entry from an earlier login stays.
      AppDataAndSettings.IndexedStaffInfo.Clear();
      foreach(StaffInfo x in AppDataAndSettings.StaffList) {
        // The check skips a repeated id, because Dictionary.Add throws on a duplicate key.
        if (!AppDataAndSettings.IndexedStaffInfo.ContainsKey(x.id)) {
          AppDataAndSettings.IndexedStaffInfo.Add(x.id, x);
        }
      }
      App.HideLoadingScreen();

      // A new NavigationPage root takes this login page out of navigation.
      App._instance.MainPage = new NavigationPage( new HubPage() );
    }

    private void OnStartBioAuth(object sender, EventArgs e) {
      BioAuthenticator.BioAuthenticateUserAsync(BioAuthComplete);
    }

    private void BioAuthComplete(Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResult result) {
      if (result.Authenticated == true) {
        App.ShowLoadingScreen();
        NetworkCom.Login(AppDataAndSettings.BioAuthUserName, AppDataAndSettings.BioAuthPass, LoginComplete, LoginFailCallbackAsync);
      } else {
        App.DisplayErrorAlert("Authentication Failed", string.Format("{0}, or use your username and password.", BioAuthenticator.FailPhrase(result.Status)));
      }
    }
  }
}
