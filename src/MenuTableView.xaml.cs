/*
 * Declares a TableView subclass that adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace ObteMex
{
    public class MenuTableView: TableView
    {
        public MenuTableView()
        {

        }
    }
}
