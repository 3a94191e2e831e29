using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex {
    /// <summary>
    /// A page that allows logging retained on the device
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage {
        public SettingsPage() {
            InitializeComponent();

            // Set before subscribing so loading the stored value does not write it back.
            AutoLoginSwitch.IsToggled = AppDataAndSettings.autoLoginEnabled;
            AutoLoginSwitch.Toggled += AutoLoginSwitch_Toggled;
        }

        protected override void OnAppearing() {
            base.OnAppearing();

            // Rechecked on every appearance, since enrollment can change while the page is hidden.
            BioAuthenticator.UpdateAvailability();

            //bioswitch first to prevent switch side effects
            if (BioAuthenticator.BioAuthAvilable) {
                // Still attached when the page shows again without a trip through setup (after
                // turning it off, or on resume), so it is taken off before the switch is set.
                BioSwitch.Toggled -= BiometricSwitch_Toggled;
                //just typed it in, so for sure the want to use it.
                if (AppDataAndSettings.UserActivatedBiometrics) {
                    //we don't trigger the switch event so it doesnt nav away
                    BioSwitch.IsToggled = true;

                    AppDataAndSettings.biometricsEnabled = true;
                    // Cleared so the setup result is applied only once.
                    AppDataAndSettings.UserActivatedBiometrics = false;
                }
                else {
                    BioSwitch.IsToggled = AppDataAndSettings.biometricsEnabledAndValid;
                }

                // Subscribing only after IsToggled is set keeps the programmatic value from firing
                // the handler and navigating away.
                BioSwitch.Toggled += BiometricSwitch_Toggled;
            }
            else {

                ErrorLabel.IsVisible = true;
                BioSwitch.IsEnabled = false;
                ErrorLabel.Text = BioAuthenticator.Availabilityreason;
            }
        }


        private void AutoLoginSwitch_Toggled(object sender, ToggledEventArgs e) {
            AppDataAndSettings.autoLoginEnabled = AutoLoginSwitch.IsToggled;
        }

        void BiometricSwitch_Toggled(object sender, ToggledEventArgs e) {
            //if biometric is off
            if (BioSwitch.IsToggled) {  //negation occurred when fired
                                        //this ensures biometrics is not turned on without the user password saved
                BioSwitch.Toggled -= BiometricSwitch_Toggled; //prevent from re-firing from page nav from toggle
                // The handler was just removed, so OnAppearing re-subscribes when this page shows
                // again after setup.
                RenmeRenNavController.PushPage(new EnableBitometricLoginPage());
            }
            else {
                // Turning off also drops the stored credentials, so re-enabling must go through
                // the setup page again.
                AppDataAndSettings.biometricsEnabled = false;
                AppDataAndSettings.BioAuthPass = null;
                AppDataAndSettings.BioAuthUserName = null;
            }
        }
    }
}
