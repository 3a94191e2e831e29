/*
 * Renders form data into a TableView. Each FormDataCollection becomes a TableSection titled with
 * its Title, holding one cell per label/value pair. Each cell shows a bold blue " Q " tag and the
 * label, a line break, then a bold red " A " tag and the value. Sections are appended to the
 * table's existing root, so each call adds more sections.
 */
using System;
using Xamarin.Forms;

namespace ObteMex
{
    public class FormDataController
    {
        private const int formDataFontSize = 14;
        public static void DisplayFormData(TableView table, FormDataCollection[] data)
        {
            // A null array, or a collection whose Data is null, throws.
            foreach (FormDataCollection dataCollection in data)
            {
                FormDataObject thisObj = dataCollection.Data;
                TableSection s = new TableSection(thisObj.Title);

                foreach (LabelValueObject field in thisObj.Data)
                {
                    s.Add(getFormDataCell(field.label, field.value));
                }
                table.Root.Add(s);

            }
        }

        private static ViewCell getFormDataCell(string label, string value)
        {
            ViewCell retVal = new ViewCell();
            Label dataLabel = getDataLabel(label, value);
            // The label is placed inside a StackLayout set to fill and expand vertically.
            StackLayout content = new StackLayout();
            content.Children.Add(dataLabel);
            content.VerticalOptions = LayoutOptions.FillAndExpand;
            retVal.View = content;

            return retVal;
        }

        /// <summary>
        /// For example, label "Name" and value "Rex" give " Q ", "  Name  " with a newline, " A ",
        /// "  Rex  ", so the answer starts on a second line.
        /// </summary>
        private static Label getDataLabel(string label, string value)
        {
            Label retVal = new Label();
            retVal.Margin = new Thickness(18,5);
            FormattedString str = new FormattedString();
            Span QSpan = new Span
            {
                FontSize = formDataFontSize,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = ObraToranionColors.pp_Blue,
                Text = " Q "
            };
            Span ASpan = new Span
            {
                FontSize = formDataFontSize,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = ObraToranionColors.pp_Red,
                Text = " A "
            };
            Span LabelSpan = new Span
            {
                FontSize = formDataFontSize,
                Text = $"  {label}  \n",
            };

            Span valueSpan = new Span
            {
                FontSize = formDataFontSize,
                Text = $"  {value}  ",
            };

            str.Spans.Add(QSpan);
            str.Spans.Add(LabelSpan);
            str.Spans.Add(ASpan);
            str.Spans.Add(valueSpan);

            retVal.FormattedText = str;

            return retVal;
        }
    }
}
