// Stands in for Xamarin.Forms' ImageSource family (FileImageSource, StreamImageSource, UriImageSource): what an image
// shows, and how the console names it.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public abstract class ImageSource : Element
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = _ => Task.FromResult(stream()) };
        public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };
        public static ImageSource FromResource(string resource) => new FileImageSource { File = resource };

        public static implicit operator ImageSource(string source)
            => source == null ? null : Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme != "file" ? FromUri(uri) : FromFile(source);
        public static implicit operator ImageSource(Uri uri) => uri == null ? null : FromUri(uri);

        public virtual bool IsEmpty => false;

        /// <summary>How the console shows this source.</summary>
        internal abstract string Describe();
    }

    public sealed class FileImageSource : ImageSource
    {
        public static readonly BindableProperty FileProperty = BindableProperty.Create(nameof(File), typeof(string), typeof(FileImageSource), null);
        public string File { get => (string)GetValue(FileProperty); set => SetValue(FileProperty, value); }
        public override bool IsEmpty => string.IsNullOrEmpty(File);
        public static implicit operator FileImageSource(string file) => file == null ? null : new FileImageSource { File = file };
        public static implicit operator string(FileImageSource file) => file?.File;
        internal override string Describe() => File;
        public override string ToString() => "File: " + File;
    }

    public sealed class StreamImageSource : ImageSource
    {
        public Func<CancellationToken, Task<Stream>> Stream { get; set; }
        public override bool IsEmpty => Stream == null;

        /// <summary>Reads the stream once to tell its size, as a renderer would decode it.</summary>
        internal override string Describe()
        {
            if (Stream == null) return "(no stream)";
            try
            {
                using (var s = Stream(CancellationToken.None).GetAwaiter().GetResult())
                {
                    if (s == null) return "(empty stream)";
                    var ms = new MemoryStream();
                    s.CopyTo(ms);
                    return "stream, " + ms.Length + " bytes";
                }
            }
            catch (Exception e) { return "stream error: " + e.Message; }
        }
    }

    public sealed class UriImageSource : ImageSource
    {
        public Uri Uri { get; set; }
        public bool CachingEnabled { get; set; } = true;
        public override bool IsEmpty => Uri == null;
        internal override string Describe() => Uri?.ToString();
    }
}
