namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents Bookland ISMN barcode.
    /// </summary>
    public class PdfIsmnBarcode : PdfEanBarcode
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PdfIsmnBarcode class.
        /// </summary>
        public PdfIsmnBarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfIsmnBarcode class.
        /// </summary>
        public PdfIsmnBarcode(string data)
            : base(data)
        { }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Initializes new instance of the PdfIsmnBarcode class.
        /// </summary>
        protected override void Initialize()
        {
            // Base defaults are set first so the values below override them.
            base.Initialize();

            this.separateCheckDigit = false;
            this.splitData = true;
            // With the "979" prefix, nine digits make twelve.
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
            // PdfIsbnBarcode has identical settings and differs only by returning "978" here.
            return "979";
        }

        #endregion Methods
    }
}
