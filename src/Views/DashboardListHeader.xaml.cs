/*
 * Collapses or expands a linked StackLayout when the header is tapped, animating its vertical
 * scale and offset and swapping the chevron image; InitCollapseControls must link the stack first,
 * or taps do nothing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardListHeader : ContentView
    {

        private StackLayout myStack; // stoes a link to the stack this header is associated with - so that stack may be collapsed or expanded on demand
        public string Text { get { return TitleLabel.Text; } set { TitleLabel.Text = value; } }
        /// <summary>
        /// Toggling needs a linked stack with at least one child and no running animation, so taps
        /// during the animation are ignored.
        /// </summary>
        private bool canToggleStack { get { return myStack != null && myStack.Children.Count > 0 && !animating; } }
        private bool stackVisible = true;
        private bool animating = false;
        private uint animTime = 100;

        public DashboardListHeader()
        {
            InitializeComponent();
        }

        public void InitCollapseControls(StackLayout stack)
        {
            myStack = stack;
            // Checked only here, so the chevron's visibility is not updated if children are added
            // later.
            chevronImage.IsVisible = canToggleStack;
        }


        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            if (canToggleStack)
            {
                animating = true;
                if (stackVisible)
                {
                    // The scale is not awaited; it runs alongside the awaited translate for the
                    // same time, so hiding follows both.
                    myStack.ScaleYTo(0, animTime);
                    await myStack.TranslateTo(0, -(myStack.Height / 2), animTime);
                    myStack.IsVisible = false;
                    chevronImage.Source = "Chevron_right.png";
                }
                else
                {
                    // Made visible before animating back so the scale and slide can be seen.
                    myStack.IsVisible = true;
                    myStack.ScaleYTo(1,animTime);
                    await myStack.TranslateTo(0, 0, animTime);
                    chevronImage.Source = "Chevron_down.png";
                }
                stackVisible = !stackVisible;
                animating = false;
            }
        }

    }
}
