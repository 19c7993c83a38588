// Stand-in for Plugin.Media (Xam.Plugin.Media): the phone's camera and gallery. There is no camera here:
// a "photo" is the newest image file a user drops into <data>/camera/ (jpg or png); none there = cancelled.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<bool> Initialize();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync();
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
        public void Dispose() { }
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new FolderCamera();
    }

    internal class FolderCamera : IMedia
    {
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;
        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            string photo = Newest();
            if (photo == null)
                return Task.FromResult<MediaFile>(null);
            string folder = Plugins.DataFolder.Sub(System.IO.Path.Combine("Pictures", options?.Directory ?? ""));
            string target = System.IO.Path.Combine(folder, options?.Name ?? System.IO.Path.GetFileName(photo));
            File.Copy(photo, target, true);
            return Task.FromResult(new MediaFile(target));
        }

        public Task<MediaFile> PickPhotoAsync()
        {
            string photo = Newest();
            return Task.FromResult(photo == null ? null : new MediaFile(photo));
        }

        private static string Newest() =>
            Directory.GetFiles(Plugins.DataFolder.Sub("camera"))
                .Where(f => f.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault();
    }
}
