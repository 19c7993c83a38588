/*
 * Asynchronous image operations on byte arrays and file paths: resizing with a quality value and
 * optional PNG output, merging a top image onto a bottom one at an offset with rotation, rotating
 * by an EXIF orientation value, reading size, deleting, loading into bytes, and reading or writing
 * EXIF orientation.
 */
using System.Threading.Tasks;

namespace com.alvitra.SmartADMS
{
    public interface IMobileImageUtils
    {
        Task<byte[]> ResizeImage(byte[] image, int width, int height, int quality, bool png = false);
        Task<bool> DeleteImage(string imagePath);
        Task<byte[]> ImageToBinary(string imagePath);
        Task<byte[]> ContentImageToBinary(string imagePath);
        Task<ImageSize> GetImageSize(byte[] image);
        Task<byte[]> MergeImages(byte[] bottomimage, byte[] topimage, int imageleft, int imagetop, float rotation);
        Task<byte[]> RotateImage(byte[] image, int exiforientation);
        Task<int> GetExifOrientation(string file);
        /// <summary>
        /// Takes no file, unlike the overload above, so which image it reads is left to the
        /// implementation.
        /// </summary>
        Task<int> GetExifOrientation();
        Task<bool> SetExifOrientation(string file, ExifData exifdata);
    }

}
