/*
 * Two-label view that pairs a title with its detail. The title setter appends Delimiter, so
 * setting Title to "Name" shows "Name:", and the getter returns that suffixed text. Delimiter is
 * read only at the moment Title is assigned.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TitleDetailView : ContentView
    {
        public string Title { get => TitleLabel.Text; set => TitleLabel.Text = $"{value}{Delimiter}"; }

        public string Detail { get => DetailLabel.Text; set => DetailLabel.Text = value; }

        public char Delimiter { get; set; } = ':';

        public TitleDetailView()
        {
            InitializeComponent();
        }
    }
}
