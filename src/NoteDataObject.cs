/*
 * Represents one note tied to a customer, pet, order or booking, and builds its own tappable cell.
 * High-priority notes show a warning icon, and taps go to RenmeRenNotes for editing.
 */
using System;
using Xamarin.Forms;

namespace ObteMex
{
    public class NoteDataObject
    {
        public int id { get; set; }
        public int? customerId { get; set; }
        public int? petId { get; set; }
        public int? orderId { get; set; }
        public int? bookingId { get; set; }
        public string status { get; set; }
        public string text { get; set; }
        public bool highPriority
        {
            get
            {
                // This is an exact, case-sensitive comparison. Only the status "high", which
                // matches the NoteStatus member name, marks high priority.
                return status == "high";
            }
        }

        public ImageSource image
        {
            get
            {
                if (!highPriority)
                {
                    return null;
                }
                return ImageSource.FromFile("icon_important.png");
    
            }
        }

        public string displayName { get; set; }

        /// <summary>
        /// Every cell made by GenView subscribes this handler, so a tap hands back this exact note
        /// object.
        /// </summary>
        void OnTapped(object sender, EventArgs args)
        {
            RenmeRenNotes.EditNoteTapped(this);
        }

        /// <summary>
        /// Builds a fresh cell on every call, with the icon first and then the multi-line label in
        /// a horizontal row. Sizes come from RenmeRenNotes. For a normal note the image source is
        /// null.
        /// </summary>
        public ViewCell GenView()
        {
            MultiLineLabel label = RenmeRenNotes.GenNoteLabel();
            label.Text = text;

            Image im = new Image();

            im.HorizontalOptions = LayoutOptions.Start;
            im.VerticalOptions = LayoutOptions.Center;
            im.HeightRequest = RenmeRenNotes.IconSize;
            im.WidthRequest = RenmeRenNotes.IconSize;
            im.Source = image;

            StackLayout labelWrap = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            labelWrap.Children.Add(im);
            labelWrap.Children.Add(label);


            ViewCell vc = new ViewCell
            {
                Height = RenmeRenNotes.CellSize,
                View = labelWrap
            };
            vc.Tapped += OnTapped;
            return vc;
        }
    }
}
