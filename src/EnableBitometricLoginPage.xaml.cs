/*
 * Walks the user through turning on biometric login: it fetches the terms of use, shows them, and
 * after agreement asks for the password and re-authenticates. A successful re-auth stores the
 * current user name and the entered password in app settings and sets the biometric flag before
 * the page is popped. Each network call is preceded by the loading screen, which its callbacks
 * hide.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnableBitometricLoginPage : ContentPage
    {
        public EnableBitometricLoginPage()
        {
            InitializeComponent();
            // Terms stay hidden until the fetch succeeds, so nothing can be agreed to before text
            // arrives.
            TermsStack.IsVisible = false;
            App.ShowLoadingScreen();
            NetworkCom.GetBioAuthTermsAsync(OnTermsLoaded);
        }

        private void OnTermsLoaded(string terms, bool responseGood)
        {
            App.HideLoadingScreen();
            if (responseGood)
            {
                BioTerms.Text = terms;
                TermsStack.IsVisible = true;
            }
            else
            {
                App.DisplayErrorAlert("Error loading terms", "There was an error loading the terms of use. Please try again later.");
                // On failure the page closes itself rather than staying blank.
                RenmeRenNavController.PopPage();
            }
        }



        private void Agree_Pressed(object sender, EventArgs e)
        {
            TermsStack.IsVisible = false;
            passwordStack.IsVisible = true;
        }

        private void OnPasswordEntered(object sender, EventArgs e)
        {
            App.ShowLoadingScreen();
            NetworkCom.ReAuth(passwordEntry.Text, ReauthValid, ReauthFailedAsync);
           
        }

        private void ReauthValid(string token)
        {
            App.HideLoadingScreen();
            AppDataAndSettings.BioAuthUserName = AppDataAndSettings.userName;
            // The password is read from the entry when the callback runs, not when it was
            // submitted.
            AppDataAndSettings.BioAuthPass = passwordEntry.Text;
            AppDataAndSettings.UserActivatedBiometrics = true;
            ActionsComplete();
        }

        private async void ReauthFailedAsync(ExceptionEnvelope response)
        {
            if (response.exception != null)
            {
                // DisplayAlert returns true for the first button, "more info", which then shows
                // the full exception text.
                if (await this.DisplayAlert("Authentication Fail", response.simpleMessage, "more info", "Ok"))
                {
                    await this.DisplayAlert("Authentication Fail", response.exception.ToString(), "Ok");
                }
            }
            else
            {
                await this.DisplayAlert("Authentication Fail", response.simpleMessage, "Ok");
            }
            // The loading screen stays up until the user dismisses the alerts.
            App.HideLoadingScreen();
        }

        private void ActionsComplete()
        {
            RenmeRenNavController.PopPage();
        }

    }
}
