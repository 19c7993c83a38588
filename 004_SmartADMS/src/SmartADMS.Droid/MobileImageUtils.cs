using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using com.alvitra.SmartADMS.Droid;
using SkiaSharp;

[assembly: Xamarin.Forms.Dependency(typeof(MobileImageUtils))]
namespace com.alvitra.SmartADMS.Droid
{
    /// <summary>Picture work with SkiaSharp: resizing, sizes, merging, rotating and the EXIF orientation of photos.</summary>
    public class MobileImageUtils : IMobileImageUtils
    {
        /// <summary>Scales the picture to fit width x height, keeping its proportions; JPEG at the given quality, or PNG.</summary>
        public Task<byte[]> ResizeImage(byte[] image, int width, int height, int quality, bool png = false)
        {
            return Task.Run(() =>
            {
                using (var original = Decode(image))
                {
                    float scale = Math.Min(width / (float)original.Width, height / (float)original.Height);
                    var info = new SKImageInfo(Math.Max(1, (int)(original.Width * scale)), Math.Max(1, (int)(original.Height * scale)));
                    using (var resized = original.Resize(info, new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear)))
                        return Encode(resized, png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, quality);
                }
            });
        }

        public Task<bool> DeleteImage(string imagePath)
        {
            if (!File.Exists(imagePath))
                return Task.FromResult(false);
            File.Delete(imagePath);
            return Task.FromResult(true);
        }

        public Task<byte[]> ImageToBinary(string imagePath) => File.ReadAllBytesAsync(imagePath);

        /// <summary>A picture the app ships (a drawable), by its file name.</summary>
        public Task<byte[]> ContentImageToBinary(string imagePath)
        {
            var context = global::Android.App.Application.Context;
            int id = context.Resources.GetIdentifier(Path.GetFileNameWithoutExtension(imagePath), "drawable", context.PackageName);
            using (var stream = context.Resources.OpenRawResource(id))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return Task.FromResult(memory.ToArray());
            }
        }

        public Task<ImageSize> GetImageSize(byte[] image)
        {
            using (var codec = Codec(image))
                return Task.FromResult(new ImageSize { Width = codec.Info.Width, Height = codec.Info.Height });
        }

        /// <summary>Draws the top picture, turned by rotation degrees about its centre, onto the bottom one at (left, top).</summary>
        public Task<byte[]> MergeImages(byte[] bottomimage, byte[] topimage, int imageleft, int imagetop, float rotation)
        {
            return Task.Run(() =>
            {
                using (var bottom = Decode(bottomimage))
                using (var top = Decode(topimage))
                using (var surface = SKSurface.Create(new SKImageInfo(bottom.Width, bottom.Height)))
                {
                    var canvas = surface.Canvas;
                    canvas.DrawBitmap(bottom, 0, 0);
                    canvas.Save();
                    canvas.RotateDegrees(rotation, imageleft + top.Width / 2f, imagetop + top.Height / 2f);
                    canvas.DrawBitmap(top, imageleft, imagetop);
                    canvas.Restore();
                    using (var merged = surface.Snapshot())
                    using (var data = merged.Encode(SKEncodedImageFormat.Png, 100))
                        return data.ToArray();
                }
            });
        }

        /// <summary>Turns the picture upright for its EXIF orientation (1-8); JPEG.</summary>
        public Task<byte[]> RotateImage(byte[] image, int exiforientation)
        {
            return Task.Run(() =>
            {
                using (var original = Decode(image))
                {
                    var origin = (SKEncodedOrigin)exiforientation;
                    if (exiforientation < 1 || exiforientation > 8 || origin == SKEncodedOrigin.TopLeft)
                        return Encode(original, SKEncodedImageFormat.Jpeg, 90);
                    bool swap = exiforientation >= 5;
                    int w = swap ? original.Height : original.Width, h = swap ? original.Width : original.Height;
                    using (var upright = new SKBitmap(w, h))
                    using (var canvas = new SKCanvas(upright))
                    {
                        canvas.SetMatrix(OriginMatrix(origin, original.Width, original.Height));
                        canvas.DrawBitmap(original, 0, 0);
                        canvas.Flush();
                        return Encode(upright, SKEncodedImageFormat.Jpeg, 90);
                    }
                }
            });
        }

        /// <summary>The EXIF orientation of a photo file (1-8; 0 when it says none).</summary>
        public Task<int> GetExifOrientation(string file)
        {
            using (var stream = File.OpenRead(file))
            using (var codec = SKCodec.Create(stream))
                return Task.FromResult(codec == null ? 0 : (int)codec.EncodedOrigin);
        }

        /// <summary>The EXIF orientation of the newest photo the app took.</summary>
        public Task<int> GetExifOrientation()
        {
            var newest = new DirectoryInfo(AppFolders.Sub(SaveAndLoad.PicturesFolder)).GetFiles()
                .OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault();
            return newest == null ? Task.FromResult(0) : GetExifOrientation(newest.FullName);
        }

        /// <summary>Writes the orientation and GPS position into a JPEG's EXIF block.</summary>
        public Task<bool> SetExifOrientation(string file, ExifData exifdata)
        {
            byte[] jpeg = File.ReadAllBytes(file);
            byte[] updated = Exif.WithExif(jpeg, exifdata);
            if (updated == null)
                return Task.FromResult(false);
            File.WriteAllBytes(file, updated);
            return Task.FromResult(true);
        }

        static SKCodec Codec(byte[] image)
        {
            if (image == null || image.Length == 0)
                throw new ArgumentException("No picture data", nameof(image));
            return SKCodec.Create(new MemoryStream(image)) ?? throw new ArgumentException("Not a picture SkiaSharp can read", nameof(image));
        }

        static SKBitmap Decode(byte[] image)
        {
            using (var codec = Codec(image))
                return SKBitmap.Decode(codec) ?? throw new ArgumentException("The picture could not be decoded", nameof(image));
        }

        static byte[] Encode(SKBitmap bitmap, SKEncodedImageFormat format, int quality)
        {
            using (var data = bitmap.Encode(format, quality))
                return data.ToArray();
        }

        /// <summary>The matrix that draws a picture stored with this EXIF origin upright.</summary>
        static SKMatrix OriginMatrix(SKEncodedOrigin origin, int width, int height)
        {
            switch (origin)
            {
                case SKEncodedOrigin.TopRight: return new SKMatrix(-1, 0, width, 0, 1, 0, 0, 0, 1);
                case SKEncodedOrigin.BottomRight: return new SKMatrix(-1, 0, width, 0, -1, height, 0, 0, 1);
                case SKEncodedOrigin.BottomLeft: return new SKMatrix(1, 0, 0, 0, -1, height, 0, 0, 1);
                case SKEncodedOrigin.LeftTop: return new SKMatrix(0, 1, 0, 1, 0, 0, 0, 0, 1);
                case SKEncodedOrigin.RightTop: return new SKMatrix(0, -1, height, 1, 0, 0, 0, 0, 1);
                case SKEncodedOrigin.RightBottom: return new SKMatrix(0, -1, height, -1, 0, width, 0, 0, 1);
                case SKEncodedOrigin.LeftBottom: return new SKMatrix(0, 1, 0, -1, 0, width, 0, 0, 1);
                default: return SKMatrix.Identity;
            }
        }
    }
}
