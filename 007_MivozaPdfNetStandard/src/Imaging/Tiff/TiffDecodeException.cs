using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.Imaging.Tiff
{
    /// <summary>
    /// This exception is thrown when a TIFF image is invalid or uses a feature the decoder does not support.
    /// </summary>
    public class TiffDecodeException : PdfException
    {
        /// <summary>
        /// Creates a new TiffDecodeException with the given message.
        /// </summary>
        /// <param name="message">Error message.</param>
        public TiffDecodeException(string message) : base(message)
        {
        }
    }
}
