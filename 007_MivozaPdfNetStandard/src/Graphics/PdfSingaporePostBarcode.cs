namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Encodes barcode according to Singapore Post specification.
	/// </summary>
	/// <seealso cref="PdfRm4sccBarcode"/>
    /// <remarks>
    /// Specification of this barcode is not available, only guesstimated algorithm
    /// based on similar patterns of original RM4SCC (Royal Mail software codes) based 
    /// barcode symbologies is implemented.
    /// </remarks>
    public class PdfSingaporePostBarcode : PdfRm4sccBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSingaporePostBarcode"/> class.
        /// </summary>
        public PdfSingaporePostBarcode()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSingaporePostBarcode"/> class.
        /// </summary>
        /// <param name="data">The text to encode.</param>
        public PdfSingaporePostBarcode(string data)
            :base(data)
        {

        }
    }
}
