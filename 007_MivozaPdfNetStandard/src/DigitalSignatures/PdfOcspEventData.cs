namespace Mivoza.Pdf.DigitalSignatures
{
    /// <summary>
    /// Data of an OCSP request: the handler sends <see cref="OcspRequest"/> to <see cref="OcspUrl"/>
    /// and stores the responder's answer in <see cref="OcspResponse"/>.
    /// </summary>
    public class PdfOcspEventData
    {
        private string ocspUrl;
        private byte[] ocspRequest;
        private byte[] ocspResponse;

        internal PdfOcspEventData(string ocspUrl, byte[] ocspRequest)
        {
            this.ocspUrl = ocspUrl;
            this.ocspRequest = ocspRequest;
        }

        /// <summary>
        /// Gets the address of the OCSP responder.
        /// </summary>
        public string OcspUrl
        {
            get { return this.ocspUrl; }
        }

        /// <summary>
        /// Gets the DER encoded OCSP request.
        /// </summary>
        public byte[] OcspRequest
        {
            get { return this.ocspRequest; }
        }

        /// <summary>
        /// Gets or sets the DER encoded OCSP response.
        /// </summary>
        public byte[] OcspResponse
        {
            get { return this.ocspResponse; }
            set { this.ocspResponse = value; }
        }
    }
}
