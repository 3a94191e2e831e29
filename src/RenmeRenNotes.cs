using System;
using Xamarin.Forms;

namespace ObteMex
{
    public class RenmeRenNotes
    {
        public static NoteTappedDelegate OnNewNote;
        public static NoteTappedDelegate OnEditNote;

        public const int CellSize = 40;
        public const int FonstSize = 12;
        public const int IconSize = 15;

        public enum ActionOnAppear { none, delete, update, add };


        public delegate void NoteTappedDelegate(NoteDataObject obj);

        public static ActionOnAppear ToDo = ActionOnAppear.none;
        public static NoteDataObject actionObject;

        #region View Generation
        /// <summary>
        /// Tapping the cell creates a fresh NoteDataObject through NewNoteTapped.
        /// </summary>
        public static ViewCell GenNewNoteCell()
        {
            Label label = GenNoteLabel();
            label.Text = "New Note";
            Image image = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("icon_newNote.png"),
                HeightRequest = IconSize,
                WidthRequest = IconSize

            };

            StackLayout horizontalLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            // The icon is added before the label, so it sits first and the label fills the
            // remaining width.
            label.HorizontalOptions = LayoutOptions.FillAndExpand;
            horizontalLayout.Children.Add(image);
            horizontalLayout.Children.Add(label);

            ViewCell newNoteViewCell = new ViewCell
            {
                Height = 20,
                View = horizontalLayout
            };
            newNoteViewCell.Tapped += NewNoteCellTapped;

            return newNoteViewCell;
        }
        /// <summary>
        /// Wraps by word and shows at most two lines.
        /// </summary>
        public static MultiLineLabel GenNoteLabel()
        {
            MultiLineLabel newNoteLabel = new MultiLineLabel();
            newNoteLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            newNoteLabel.VerticalOptions = LayoutOptions.FillAndExpand;
            newNoteLabel.HorizontalTextAlignment = TextAlignment.Start;
            newNoteLabel.VerticalTextAlignment = TextAlignment.Center;
            newNoteLabel.LineBreakMode = LineBreakMode.WordWrap;
            newNoteLabel.Lines = 2;
            newNoteLabel.FontSize = FonstSize;
            return newNoteLabel;
        }
        #endregion


        private static void NewNoteCellTapped(object sender,EventArgs args) => RenmeRenNotes.NewNoteTapped();


        #region Notifiers
        public static void NewNoteTapped()
        {
            actionObject = new NoteDataObject();
            OnNewNote?.Invoke(actionObject);
        }
        public static void EditNoteTapped(NoteDataObject data)
        {
            actionObject = data;
            OnEditNote?.Invoke(actionObject);
        }
        /// <summary>
        /// Keeps an already pending action and records update only when nothing is pending.
        /// </summary>
        public static void NoteSaved(NoteDataObject data)
        {
            actionObject = data;
            if (ToDo == ActionOnAppear.none)
            { ToDo = ActionOnAppear.update; }
        }
        /// <summary>
        /// A delete replaces any pending action.
        /// </summary>
        public static void NoteDeleted(NoteDataObject data)
        {
            actionObject = data;
            ToDo = ActionOnAppear.delete;
        }
        public static void NotifyActionCompleted()
        {
            ToDo = ActionOnAppear.none;
            actionObject = null;
        }
        #endregion
    }
}
