using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Core.Encodings
{
    /// <summary>
    /// A list of encodings, e.g. the custom encodings a content extractor uses for fonts whose /Encoding names one of them.
    /// </summary>
    public class PdfEncodingCollection : Collection<PdfEncoding>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public PdfEncodingCollection()
        {
        }
    }
}
