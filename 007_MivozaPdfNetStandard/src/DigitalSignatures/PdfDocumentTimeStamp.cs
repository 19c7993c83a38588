using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.DigitalSignatures
{
    /// <summary>
    /// Document time-stamp (PDF 2.0, /Type /DocTimeStamp, /SubFilter /ETSI.RFC3161): /Contents holds
    /// the RFC 3161 time-stamp token obtained for the digest of the signed byte ranges.
    /// </summary>
    public class PdfDocumentTimeStamp : PdfDigitalSignature
    {
        private PdfDigitalSignatureDigestAlgorithm timestampDigestAlgorithm = PdfDigitalSignatureDigestAlgorithm.Sha256;

        /// <summary>
        /// Initializes a new instance of the PdfDocumentTimeStamp class (SHA-256 digest).
        /// </summary>
        public PdfDocumentTimeStamp()
            : base()
        {
            this.SignatureDictionary[PdfNames.Type] = new PdfCosName("/DocTimeStamp");
            this.SignatureDictionary["/SubFilter"] = new PdfCosName("/ETSI.RFC3161");
        }

        /// <summary>
        /// Gets or sets the digest algorithm of the time-stamp request.
        /// </summary>
        public PdfDigitalSignatureDigestAlgorithm TimestampDigestAlgorithm
        {
            get { return this.timestampDigestAlgorithm; }
            set { this.timestampDigestAlgorithm = value; }
        }

        /// <summary>
        /// Gets or sets the method that sends the time-stamp request to a time-stamp authority and returns its response.
        /// </summary>
        public SignatureTimestampNeeded OnSignatureTimestampNeeded { get; set; }

        internal override int EstimateSignatureSize()
        {
            return 16384;
        }

        /// <summary>
        /// Returns the time-stamp token, or null when no time-stamp was obtained.
        /// </summary>
        internal override byte[] Sign(ClientTree signedData)
        {
            ConditionManager cms = new ConditionManager(signedData);
            return cms.GetTimeStampToken(this.timestampDigestAlgorithm, this.OnSignatureTimestampNeeded);
        }
    }
}
