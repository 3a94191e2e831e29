/*
 * Shows one check-in card built from either check-in data or ghost data. Each constructor copies
 * that data's colors, image and texts into the named XAML elements. A tap calls back whoever
 * created the card, and TappAnimation gives brief visual feedback.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckinInfoView : ContentView
    {
        public delegate void CheckinInfoViewTappedDelegate(CheckinInfoView ciView);
        /// <summary>
        /// May be null, since both constructors default it to null; the tap handler then does
        /// nothing.
        /// </summary>
        public CheckinInfoViewTappedDelegate OnTapped;

        public CheckinDashBoardData checkInData;
        public ObteMex.models.dashboard.CheckinDashBoardGhostData checkInGhostData;

        public CheckinInfoView(CheckinDashBoardData data, CheckinInfoViewTappedDelegate tapDel = null)
        {
            // Must run before the named elements are used, because it creates them.
            InitializeComponent();

            checkInData = data;
            OnTapped = tapDel;

            bgStack.BackgroundColor = checkInData.bgColor;
            tagView.BackgroundColor = checkInData.TagColor;
            imageView.Source = checkInData.image;
            customerLabel.Text = checkInData.CustomerText;
            colorCodeLabel.FormattedText = checkInData.ColorCodeText;
            bookingDateLabel.Text = checkInData.bookingDateDisplay;
        }


        public CheckinInfoView(ObteMex.models.dashboard.CheckinDashBoardGhostData data, CheckinInfoViewTappedDelegate tapDel = null)
        {
            InitializeComponent();

            // Only the ghost field is set on this path, so checkInData stays null.
            checkInGhostData = data;
            OnTapped = tapDel;

            bgStack.BackgroundColor = checkInGhostData.bgColor;
            tagView.BackgroundColor = checkInGhostData.TagColor;
            // Ghost cards show no image.
            imageView.Source = null;
            customerLabel.Text = checkInGhostData.CustomerText;
            colorCodeLabel.FormattedText = checkInGhostData.ColorCodeText;
            bookingDateLabel.Text = checkInGhostData.bookingDateDisplay;
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            OnTapped?.Invoke(this);
        }

        public async Task TappAnimation()
        {
            // Dims to 30% over 100 ms, then restores over 100 ms, so awaiting callers wait about
            // 200 ms.
            await this.FadeTo(.3, 100);
            await this.FadeTo(1, 100);
        }
    }
}
