using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.Graphics {

    /// <summary>   
    /// This exception is thrown during drawing barcodes to the PDF.
    /// </summary>
    public class PdfBarcodeException : PdfException{
        
        /// <summary>
        /// Creates a new PdfBarcodeException that represents barcode error.
        /// </summary>
        /// <param name="message"></param>
        public PdfBarcodeException(string message) : base(message) {
        }
    }
}
