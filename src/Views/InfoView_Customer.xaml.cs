/*
 * Shows a customer's image and name, and on tap fades briefly, then either pops navigation or
 * opens that customer's profile. The customer comes from the constructor or from InitInfoView.
 * Until one is set, taps do nothing. GetViewCell wraps the view for list use.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoView_Customer : ContentView
    {
        CustomerContactInfo _customer;
        /// <summary>
        /// When true, a tap goes back instead of opening the profile.
        /// </summary>
        bool _popNav;

        public InfoView_Customer(CustomerContactInfo customer, bool usePopNav=false)
        {
            InitializeComponent();
            _popNav = usePopNav;
            _customer = customer;
            image.Source = _customer.imageUrl;
            nameLabel.Text = _customer.Name;
        }

        /// <summary>
        /// Leaves the customer unset until InitInfoView is called.
        /// </summary>
        public InfoView_Customer()
        {
            InitializeComponent();
        }

        public void InitInfoView(CustomerContactInfo customer, bool usePopNav = false)
        {
            _popNav = usePopNav;
            _customer = customer;
            image.Source = _customer.imageUrl;
            nameLabel.Text = _customer.Name;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            NavToProfile();
        }

        async void NavToProfile ()
        {
            if (_customer != null)
            {
                // Navigation waits for the fade to finish.
                await TappAnimation();

                if (_popNav)
                    App.PopNav();
                else
                    App.ViewCustomerProfile(_customer.id, false);
            }
        }    
        
        async Task TappAnimation()
        {
            // Dims to 30% opacity over 100 ms, then restores it over another 100 ms.
            await this.FadeTo(.3, 100);
            await this.FadeTo(1, 100);
        }

        public ViewCell GetViewCell()
        {
            var cell = new ViewCell();
            cell.View = this;
            return cell;
        }

        /// <summary>
        /// Always builds a fresh view with _popNav false.
        /// </summary>
        public static ViewCell GetViewCell (CustomerContactInfo customer)
        {
            var cell = new ViewCell();
            cell.View = new InfoView_Customer(customer);
            return cell;
        }
    }
}
