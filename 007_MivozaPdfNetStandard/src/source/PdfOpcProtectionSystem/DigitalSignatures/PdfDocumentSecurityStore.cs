using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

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
        internal PdfCosDictionary ExtractAddin
        {
            get { return this.dictionary; }
        }

        /// <summary>
        /// Adds a certificate (/Certs).
        /// </summary>
        public void AddCertificate(X509Certificate2 certificate)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }
            this.Add("/Certs", certificate.RawData);
        }

        /// <summary>
        /// Adds a DER encoded certificate revocation list (/CRLs).
        /// </summary>
        public void AddCrl(byte[] crl)
        {
            if (crl == null)
            {
                throw new ArgumentNullException("crl");
            }
            this.Add("/CRLs", crl);
        }

        /// <summary>
        /// Adds a DER encoded OCSP response (/OCSPs).
        /// </summary>
        public void AddOcspResponse(byte[] ocspResponse)
        {
            if (ocspResponse == null)
            {
                throw new ArgumentNullException("ocspResponse");
            }
            this.Add("/OCSPs", ocspResponse);
        }

        private void Add(string key, byte[] data)
        {
            PdfCosArray items = this.dictionary[key] as PdfCosArray;
            if (items == null)
            {
                items = new PdfCosArray();
                this.dictionary[key] = items;
            }
            PdfCosStream stream = new PdfCosStream();
            stream.InternalStream = LineType.OrderQueue(new MemoryStream(data));
            stream[PdfNames.Filter] = PdfNames.FlateDecode;
            items.Add(stream);
        }
    }
}
