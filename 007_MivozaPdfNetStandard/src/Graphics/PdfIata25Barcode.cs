/*
 * Configures an IATA 2 of 5 variant of the Code 25 barcode. Initialize sets the start and stop
 * characters, limits the data to digits, sets the wide-to-narrow ratio, and fills
 * previousGenerator with one pattern entry for each digit plus one each for the start and stop
 * characters. The constructors only forward to PdfCode25Barcode, and the class adds no other
 * members, so all other behaviour is inherited.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents IATA 2 of 5 barcode.
    /// </summary>
    public class PdfIata25Barcode : PdfCode25Barcode
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PdfIata25Barcode class.
        /// </summary>
        public PdfIata25Barcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfIata25Barcode class.
        /// </summary>
        public PdfIata25Barcode(string data)
            : base(data)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Initializes new instance of the PdfIata25Barcode class.
        /// </summary>
        protected override void Initialize()
        {
            // The start and stop characters are not in allowedSymbols, and they must match the 'þ'
            // and 'ÿ' keys used for their entries at the end of this method.
            this.startSymbol = 'þ';
            this.stopSymbol = 'ÿ';
            // Only the ten digits are accepted as data, and each has its own entry below.
            this.allowedSymbols = "0123456789";
            this.wideToNarrowRatio = 2;

            // NARROW_WIDE_PATTERNS
            this.previousGenerator['0'] = new FileCollection('0', 0, new byte[] { 1, 1, 1, 1, 2, 1, 2, 1, 1 });
            // Each digit entry passes the character, its numeric value and a nine-element pattern,
            // while the start and stop entries pass 0 and a three-element pattern.
            this.previousGenerator['1'] = new FileCollection('1', 1, new byte[] { 2, 1, 1, 1, 1, 1, 1, 1, 2 });
            this.previousGenerator['2'] = new FileCollection('2', 2, new byte[] { 1, 1, 2, 1, 1, 1, 1, 1, 2 });
            this.previousGenerator['3'] = new FileCollection('3', 3, new byte[] { 2, 1, 2, 1, 1, 1, 1, 1, 1 });
            this.previousGenerator['4'] = new FileCollection('4', 4, new byte[] { 1, 1, 1, 1, 2, 1, 1, 1, 2 });
            this.previousGenerator['5'] = new FileCollection('5', 5, new byte[] { 2, 1, 1, 1, 2, 1, 1, 1, 1 });
            this.previousGenerator['6'] = new FileCollection('6', 6, new byte[] { 1, 1, 2, 1, 2, 1, 1, 1, 1 });
            this.previousGenerator['7'] = new FileCollection('7', 7, new byte[] { 1, 1, 1, 1, 1, 1, 2, 1, 2 });
            this.previousGenerator['8'] = new FileCollection('8', 8, new byte[] { 2, 1, 1, 1, 1, 1, 2, 1, 1 });
            this.previousGenerator['9'] = new FileCollection('9', 9, new byte[] { 1, 1, 2, 1, 1, 1, 2, 1, 1 });

            // Start symbol
            this.previousGenerator['þ'] = new FileCollection('þ', 0, new byte[] { 1, 1, 1 });

            // End symbol
            this.previousGenerator['ÿ'] = new FileCollection('ÿ', 0, new byte[] { 2, 1, 1 });
        }
        #endregion Methods
    }
}
