// Stands in for Plugin.Media: the photo picker and the camera ask the person for a file's path
// (or cancel) and return that file.
using System.IO;
using System.Threading.Tasks;
using ObteMex.Devices;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// Empty here, unlike the plugin's options class, which carries settings such as directory and
    /// file name.
    /// </summary>
    public class StoreCameraMediaOptions
    {
    }

    public class MediaFile
    {
        public string Path { get; }

        public MediaFile(string path)
        {
            Path = path;
        }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }
    }

    public interface IMedia
    {
        Task<MediaFile> PickPhotoAsync();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new PickerStandIn();

        class PickerStandIn : IMedia
        {
            public Task<MediaFile> PickPhotoAsync() => Ask("Photo picker: path of the photo");

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Ask("Camera: path of the photo taken");

            static async Task<MediaFile> Ask(string title)
            {
                string path = await DeviceScreen.AskText(title);
                return string.IsNullOrWhiteSpace(path) || !File.Exists(path.Trim()) ? null : new MediaFile(path.Trim());
            }
        }
    }
}
