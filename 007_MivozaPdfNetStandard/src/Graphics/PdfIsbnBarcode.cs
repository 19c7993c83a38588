namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents ISBN barcode.
    /// </summary>
    public class PdfIsbnBarcode : PdfEanBarcode
    {
        /// <summary>
        /// Initializes a new instance of the PdfIsbnBarcode class.
        /// </summary>
        public PdfIsbnBarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfIsbnBarcode class.
        /// </summary>
        public PdfIsbnBarcode(string data)
            : base(data)
        {
        }

        /// <summary>
        /// Initializes new instance of the PdfIsbnBarcode class.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            this.separateCheckDigit = false;
            this.splitData = true;
            // With the "978" prefix, nine digits make twelve.
            this.requiredLength = new int[] { 9 };
            this.groupEncodeCount = 6;
            this.groupDisplayCount = 6;
        }

        /// <summary>
        /// Gets data prefix.
        /// </summary>
        /// <returns>Data prefix.</returns>
        protected override string GetDataPrefix()
        {
            // PdfIsmnBarcode has identical settings and differs only by returning "979" here.
            return "978";
        }
    }
}
