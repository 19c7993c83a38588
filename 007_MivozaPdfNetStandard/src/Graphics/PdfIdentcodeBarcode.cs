namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents Identcode barcode.
    /// </summary>
    public class PdfIdentcodeBarcode : PdfCode25InterleavedBarcode
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PdfIdentcodeBarcode class.
        /// </summary>
        public PdfIdentcodeBarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfIdentcodeBarcode class.
        /// </summary>
        public PdfIdentcodeBarcode(string data)
            : base(data)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Initializes new instance of the PdfIdentcodeBarcode class.
        /// </summary>
        protected override void Initialize()
        {
            // Base defaults are set first so the fixed length below overrides them.
            base.Initialize();

            // The 11 digits plus the check digit give the 12 characters that GetBarcodeText
            // slices.
            this.requiredLength = new int[] { 11 };
            this.showCheckSum = true;
        }

        /// <summary>
        /// Gets checksum symbols.
        /// </summary>
        /// <returns>Array with symbols.</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            char[] checkCharacters = new char[1];

            int sum = 0;
            // Weights alternate 4, 9, 4, … starting at the first digit.
            int[] factors = new int[] { 4, 9 };

            for (int i = 0; i < data.Length; i++)
            {
                sum += ((data[i] - '0') * factors[i % 2]);
            }

            sum %= 10;
            // For 12345678901 the weighted sum is 284, the remainder 4, so the check digit is 6.
            sum = (10 - sum) % 10;
            checkCharacters[0] = (char)(sum + '0');

            return checkCharacters;
        }

        /// <summary>
        /// Returns complete text representation of barcode.
        /// </summary>
        /// <returns>Barcode text.</returns>
        protected override string GetBarcodeText()
        {
            string retval = base.GetBarcodeText();

            // This needs at least 12 characters, giving "NN.NNN NNN.NNN C"; shorter text throws.
            retval = retval.Substring(0, 2) + "." + retval.Substring(2, 3) + " " + retval.Substring(5, 3) +
                "." + retval.Substring(8, 3) + " " + retval.Substring(11, 1);

            return retval;
        }
        #endregion Methods
    }
}
