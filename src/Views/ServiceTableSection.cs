/*
 * Builds a TableSection row by row from pets, title/detail labels and switches. Every switch it
 * creates is stored under a string key so callers can read its state later through GetToggleValue.
 * Pet switches are keyed by the pet's id as text, and service switches by a key the caller gives.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ObteMex.Views
{
    public class ServiceTableSection
    {
        public TableSection tableSection;

        /// <summary>
        /// Keys share one namespace across both kinds of switch. Dictionary.Add throws
        /// ArgumentException on a repeated key, so a service key "5" would collide with a pet whose
        /// id is 5.
        /// </summary>
        Dictionary<string, Switch> indexedToggles = new Dictionary<string, Switch>();
        public ServiceTableSection()
        {
            tableSection = new TableSection();
        }

        public void AddPet(PetInfo pet)
        {
            tableSection.Add(InfoView_Pet.GetViewCell(pet));
        }

        public void AddPetToggle(PetInfo pet)
        {
            var cell = new ViewCell();
            var infoView = new InfoViewToggle_Pet(pet);
            cell.View = infoView;

            indexedToggles.Add(pet.id.ToString(), infoView.Toggle);


            tableSection.Add(cell);
        }

        public void AddLabel(string title, string detail)
        {
            var cell = new ViewCell();
            cell.View = new TitleDetailView { Title = title, Detail = detail };
            tableSection.Add(cell);
        }

        public void AddServiceToggleLabel(string title, string detail, string toggleKey)
        {
            var cell = new ViewCell();
            var stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            var titleView = new TitleDetailView { Title = title, Detail = detail };
            titleView.HorizontalOptions = LayoutOptions.StartAndExpand;
            var toggle = new Switch();
            toggle.HorizontalOptions = LayoutOptions.End;
            // Service switches start on, so a row the user never touches reads as true.
            toggle.IsToggled = true;
            stackLayout.Children.Add(titleView);
            stackLayout.Children.Add(toggle);

            indexedToggles.Add(toggleKey, toggle);

            cell.View = stackLayout;
            tableSection.Add(cell);
        }

        public bool GetToggleValue(string toggleKey)
        {
            if (indexedToggles.ContainsKey(toggleKey))
                return indexedToggles[toggleKey].IsToggled;
            // An unknown key reads as off instead of throwing.
            return false;
        }

        public void AddSeperator()
        {
            tableSection.Add(UsefulFunctions.GetSeperator());
        }

    }
}
