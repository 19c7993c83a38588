namespace Mivoza.Pdf.DigitalSignatures
{
    /// <summary>
    /// Represents event data containing content hash, signed signature and signature holder. Hold a workspace for implementing custom digital signature computation.
    /// </summary>
    public class PdfComputeSignatureEventData
    {
        private byte[] contentHash;
        private byte[] signedDigest;
        private byte[] signature;


        /// <summary>
        /// Only this assembly can create instances. Both arrays are stored as passed, without a
        /// copy.
        /// </summary>
        internal PdfComputeSignatureEventData(byte[] contentHash, byte[] signedDigest)
        {
            this.contentHash = contentHash;
            this.signedDigest = signedDigest;
            
        }

        public byte[] ContentHash
        {
            get { return contentHash; }
        }

        public byte[] SignedDigest
        {
            get { return signedDigest; }
        }

        /// <summary>
        /// Gets or sets the PKCS #7 Signature.
        /// </summary>
        /// <value>
        /// The PKCS #7 Signature.
        /// </value>
        public byte[] Signature
        {
            get { return signature; }
            // Stays null until a handler assigns it. Nothing else in this class sets it.
            set { signature = value; }
        }
    }
}
