/*
 * Builds a tabbed page of task lists. Each tab is a RenmeRenTasksPage made from a title, a type
 * filter, an icon and an optional user-id filter. The first tab gets the current profile's id as
 * its filter. Users who may create tasks also get a new-task toolbar button and a tab with no user
 * filter. A tab for completed tasks comes last.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;




namespace ObteMex
{
    public class MultiLineLabel : Label
    {
        /// <summary>
        /// Default value for Lines when none is set.
        /// </summary>
        private static int _defaultLineSetting = -1;
        public int Lines
        {
            get => (int)GetValue(LinesProperty);
            set => SetValue(LinesProperty, value);
        }

        public MultiLineLabel() : base()
        {

        }
        /// <summary>
        /// Static initializers run in textual order, so _defaultLineSetting is already -1 here;
        /// declared below this line, the default would be 0.
        /// </summary>
        public static readonly BindableProperty LinesProperty =
           BindableProperty.Create("Lines", typeof(int), typeof(MultiLineLabel), _defaultLineSetting);
    }
}
