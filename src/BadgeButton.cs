/*
 * Builds a button with a count badge on its top-right corner by putting the button, a badge image
 * and a label into a RelativeLayout it owns. Callers place the layout property in their page, not
 * the button, because the button is already a child of that layout. setBadgeValue updates the
 * label and, while autoShowBadge is true, shows the badge only for counts above zero.
 */
using Xamarin.Forms;

namespace ObteMex
{
    class BadgeButton: Button
    {
        const int buttonHeight = 40;
        const int badgeSize = 30;
        /// <summary>
        /// The badge's left edge sits 22.5 from the layout's right edge and 7.5 above its top, so
        /// with a layout width of 200 the 30-unit badge spans x 177.5 to 207.5 and overhangs both
        /// edges by 7.5.
        /// </summary>
        const float badgeOffsetX = 22.5f;
        const float badgeOffsetY = -7.5f;

        RelativeLayout _layout;
        public RelativeLayout layout {
            get { return _layout; }
        }

        private Image badgeImage;
        private Label badgeLabel;
        private int badgeCount;
        public bool autoShowBadge = true;
        public string Name = "BadgeButton";

        public BadgeButton()
        {
            badgeImage = new Image();
            badgeImage.Source = ImageSource.FromFile("BadgeIcon.png");
            badgeImage.HeightRequest = badgeSize;

            badgeLabel = new Label();
            badgeLabel.TextColor = Color.White;
            badgeLabel.FontSize = 11;
            badgeLabel.FontAttributes = FontAttributes.Bold;
            badgeLabel.HorizontalTextAlignment = TextAlignment.Center;
            badgeLabel.VerticalTextAlignment = TextAlignment.Center;

            _layout = new RelativeLayout();
            layout.HorizontalOptions = LayoutOptions.CenterAndExpand;
            layout.Children.Add(this,
                xConstraint: Constraint.Constant(0),
                yConstraint: Constraint.Constant(0),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.Constant(buttonHeight)
            );
            layout.Children.Add(badgeImage,
                xConstraint: Constraint.RelativeToParent(parent => parent.Width - badgeOffsetX),
                yConstraint: Constraint.Constant(badgeOffsetY),
                widthConstraint: Constraint.Constant(badgeSize),
                heightConstraint: Constraint.Constant(badgeSize)
            );
            // Added after the image with the same constraints, so the count is drawn on top of the
            // badge icon.
            layout.Children.Add(badgeLabel,
                xConstraint: Constraint.RelativeToParent(parent => parent.Width - badgeOffsetX),
                yConstraint: Constraint.Constant(badgeOffsetY),
                widthConstraint: Constraint.Constant(badgeSize),
                heightConstraint: Constraint.Constant(badgeSize)
            );
            // Hides the badge at start, since autoShowBadge is already true when the constructor
            // body runs.
            setBadgeValue(0);
        }

        public void setBadgeValue(int val)
        {
            badgeCount = val;
            // A count of 150 shows as 99+; zero and negative counts still get their number as text
            // but are hidden when autoShowBadge is on.
            if (badgeCount > 99)
                badgeLabel.Text = "99+";
            else
                badgeLabel.Text = badgeCount.ToString();

            if (autoShowBadge) this.ShowBadge(badgeCount > 0) ;
        }

        public void ShowBadge(bool show)
        {
            badgeImage.IsVisible = show;
            badgeLabel.IsVisible = show;
        }
    }
}
