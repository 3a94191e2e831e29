/*
 * Code-behind for a hub tile whose background button, icon, caption and count label come from
 * XAML; SetButton styles it and SetButtonCount updates the count.
 */
using static ObteMex.App;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HubButtonView : ContentView
    {
        private int buttonCount = 0;
        public Button ButtonElement { get { return BackgroundButton; } }

        public HubButtonView()
        {
            InitializeComponent();
            SetButtonCount(0);
        }

        public void SetButton(string btnText, Color btnColor, Color textColor, string icon)
        {
            BackgroundButton.BackgroundColor = btnColor;
            Icon.Source = icon;
            ButtonLabel.Text = btnText;
            ButtonLabel.TextColor = textColor;
        }

        public void SetButtonCount(int val)
        {
            buttonCount = val;
            // Counts over 99 display as 99+, and the label is hidden for zero or negative counts,
            // including the zero set at construction.
            if (buttonCount > 99)
                CountLabel.Text = "99+";
            else
                CountLabel.Text = buttonCount.ToString();

            CountLabel.IsVisible = buttonCount > 0;
        }
    }
}
