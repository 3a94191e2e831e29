/*
 * Shows a pet's image and name as a tappable view. A tap fades the view out and back in, then asks
 * App to open that pet's profile, passing along whether the view sits on a customer page. Static
 * and instance helpers wrap the view in a ViewCell so it can sit in a table.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoView_Pet : ContentView
    {

        PetInfo _pet;
        bool isOnCustomerPage;

        public InfoView_Pet(PetInfo pet, bool onCustomerPage = false)
        {
            InitializeComponent();
            isOnCustomerPage = onCustomerPage;
            _pet = pet;
            image.Source = _pet.imageUrl;
            nameLabel.Text = _pet.name;
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            NavToProfile();
        }

        async void NavToProfile()
        {
            if (_pet != null)
            {
                // Both 100 ms fades are awaited, so navigation starts only after the roughly 200
                // ms flash has finished.
                await TappAnimation();
                App.ViewPetProfile(_pet.id, isOnCustomerPage);
            }
        }

        async Task TappAnimation()
        {

            await this.FadeTo(0.3, 100);
            await this.FadeTo(1, 100);
        }

        public ViewCell GetViewCell()
        {

            return new ViewCell() { View = this };


        }
        public static ViewCell GetViewCell(PetInfo pet)
        {

            return new ViewCell() { View = new InfoView_Pet(pet) };


        }
    }
}
