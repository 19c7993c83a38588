namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Encodes the barcode according to KIX 4CB specification.
    /// </summary>
    public class PdfKixBarcode : PdfRm4sccBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfKixBarcode"/> class.
        /// </summary>
        public PdfKixBarcode()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfKixBarcode"/> class.
        /// </summary>
        /// <param name="data">The text to encode.</param>
        public PdfKixBarcode(string data)
            : base(data)
        {

        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // '\0' is this library's marker for no start or stop symbol, so KIX output carries
            // neither frame character.
            startSymbol = '\0';
            stopSymbol = '\0';
        }

        /// <summary>
        /// Gets the check sum symbols.
        /// </summary>
        /// <returns>The check sum symbols.</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            // Null means KIX adds no check symbols, so callers must test for null before reading
            // index 0.
            return null;
        }
    }
}
