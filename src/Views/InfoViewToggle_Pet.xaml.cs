/*
 * Shows a pet's image and name beside a switch; a tap anywhere except the switch fades the view
 * briefly, then opens that pet's profile through App.ViewPetProfile.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoViewToggle_Pet : ContentView
    {
        private PetInfo _pet;

        public Switch Toggle { get { return toggle; } }

        public InfoViewToggle_Pet(PetInfo pet)
        {
            InitializeComponent();

            _pet = pet;

            image.Source = _pet.imageUrl;
            nameLabel.Text = _pet.name;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // A tap whose sender is the switch is ignored, so flipping it does not navigate.
            if (sender != Toggle)
            {
                NavToProfile();
            }
        }

        async void NavToProfile()
        {
            if (_pet != null)
            {
                // The fade finishes before navigation: opacity drops to 0.3 over 100 ms, then
                // returns over 100 ms.
                await TappAnimation();
                App.ViewPetProfile(_pet.id, false);
            }
        }

        async Task TappAnimation()
        {
            await this.FadeTo(0.3, 100);
            await this.FadeTo(1, 100);
        }

        public static ViewCell GetViewCell(PetInfo pet)
        {
            return new ViewCell { View = new InfoViewToggle_Pet(pet) };
        }
    }
}
