// Stand-in for Plugin.CurrentActivity and Plugin.Media on the phone stand-in: a picked photo is the console's `photo` file.
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using AndroidStandIn;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        void Init (Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation ();
    }

    sealed class CurrentActivityImplementation : ICurrentActivity
    {
        /// <summary>The phone always knows its current activity.</summary>
        public void Init (Activity activity, Bundle bundle) { }
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small = 0, Medium = 1, Large = 2, Full = 3, MaxWidthHeight = 4, Custom = 5 }

    public class PickMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    public sealed class MediaFile : System.IDisposable
    {
        internal MediaFile (string path) { Path = path; }
        public string Path { get; }
        public Stream GetStream () => File.OpenRead (Path);
        /// <summary>Holds nothing open: each GetStream is the caller's to dispose.</summary>
        public void Dispose () { }
    }

    public interface IMedia
    {
        bool IsPickPhotoSupported { get; }
        Task<bool> Initialize ();
        Task<MediaFile> PickPhotoAsync (PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    using Plugin.Media.Abstractions;

    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation ();
    }

    /// <summary>No resizing or recompression: the file comes as it is.</summary>
    sealed class MediaImplementation : IMedia
    {
        public bool IsPickPhotoSupported => true;
        public Task<bool> Initialize () => Task.FromResult (true);
        public Task<MediaFile> PickPhotoAsync (PickMediaOptions options = null)
            => Task.FromResult (Device.Current.TakePhoto () is string p ? new MediaFile (p) : null);
    }
}
