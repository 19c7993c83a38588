namespace Mivoza.Pdf.DigitalSignatures
{
    /// <summary>
    /// Data of a time-stamp request: the handler sends <see cref="TimeStampRequest"/> to a time-stamp
    /// authority (RFC 3161) and stores the authority's answer in <see cref="TimeStampResponse"/>.
    /// </summary>
    public class PdfTimeStampEventData
    {
        private byte[] messageImprint;
        private byte[] timeStampRequest;
        private byte[] timeStampResponse;

        internal PdfTimeStampEventData(byte[] messageImprint, byte[] timeStampRequest)
        {
            this.messageImprint = messageImprint;
            this.timeStampRequest = timeStampRequest;
        }

        /// <summary>
        /// Gets the digest that is time-stamped.
        /// </summary>
        public byte[] MessageImprint
        {
            get { return this.messageImprint; }
        }

        /// <summary>
        /// Gets the DER encoded TimeStampReq.
        /// </summary>
        public byte[] TimeStampRequest
        {
            get { return this.timeStampRequest; }
        }

        /// <summary>
        /// Gets or sets the DER encoded TimeStampResp returned by the time-stamp authority.
        /// </summary>
        public byte[] TimeStampResponse
        {
            get { return this.timeStampResponse; }
            set { this.timeStampResponse = value; }
        }
    }
}
