using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.DigitalSignatures
{
    /// <summary>
    /// Document security store (/DSS in the catalog): certificates, CRLs and OCSP responses kept for
    /// long-term validation of the document's signatures.
    /// </summary>
    public class PdfDocumentSecurityStore
    {
        private PdfCosDictionary dictionary;

        /// <summary>
        /// Initializes an empty document security store.
        /// </summary>
        public PdfDocumentSecurityStore()
        {
            this.dictionary = new PdfCosDictionaryContainer();
            this.dictionary[PdfNames.Type] = new PdfCosName("/DSS");
        }

        /// <summary>
        /// Initializes the store read from a document.
        /// </summary>
        internal PdfDocumentSecurityStore(PdfCosDictionary dssDictionary)
        {
            this.dictionary = dssDictionary;
        }

        /// <summary>
        /// Gets the /DSS dictionary.
        /// </summary>
        internal PdfCosDictionary Dictionary
        {
            get { return this.dictionary; }
        }
    }
}
