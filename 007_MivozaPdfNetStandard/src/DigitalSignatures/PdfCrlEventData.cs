namespace Mivoza.Pdf.DigitalSignatures
{
    /// <summary>
    /// Represents event data containing Certificate revocation list url and Certificate revocation list response holder.
    /// </summary>
    public class PdfCrlEventData
    {
        string crlUrl;
        private byte[] crlResponse;

        /// <summary>
        /// Only this assembly creates instances. The URL is kept as passed and cannot change
        /// afterwards.
        /// </summary>
        internal PdfCrlEventData(string crlUrl)
        {
            this.crlUrl = crlUrl;
        }

        /// <summary>
        /// Gets Certificate revocation list url.
        /// </summary>
        public string CrlUrl { get { return crlUrl; } }

        /// <summary>
        /// Gets or sets Certificate revocation list response holder.
        /// </summary>
        public byte[] CrlResponse
        {
            // Null until a handler sets it.
            set { crlResponse = value; }
            get { return crlResponse; }
        }
    }
}
