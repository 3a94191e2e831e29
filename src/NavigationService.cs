/*
 * Declares the contract for a loading-page service, a parameterless toolbar callback type, and the
 * toolbar buttons that can be named.
 */
using Xamarin.Forms;

namespace ObteMex
{
    public interface ILoadingPageService
    {
        /// <summary>
        /// The page argument is optional and defaults to null.
        /// </summary>
        void InitLoadingPage(ContentPage loadingIndicatorPage = null);
        void ShowLoadingPage();
        void HideLoadingPage();
    }

    public delegate void ToolBarButtonDelegate();
    public enum ToolBarButtons
    {
        Home,
        NewMessage,
        Send,
        Reply,
        Save,
        Delete,
        Edit,
        NewTask,
        CompleteTask,
        InCompleteTask,
        CheckIn,
        CheckOut,
        NewNote,
        ImportPhoto,
        NewAlbum,
    }
}
