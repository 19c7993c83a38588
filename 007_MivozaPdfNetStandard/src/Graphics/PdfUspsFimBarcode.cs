/*
 * Sets up a one-dimensional barcode that holds a single character from A to D. It has no start or
 * stop symbol, no checksum, no printed text and no gap between characters. Initialize assigns
 * these settings to the base class fields. It then registers one previousGenerator entry for each
 * allowed character.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// USPS FIM barcode.
    /// </summary>
    public class PdfUspsFimBarcode : Pdf1DBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Graphics.PdfUspsFimBarcode" /> class.
        /// </summary>
        public PdfUspsFimBarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Graphics.PdfUspsFimBarcode" /> class.
        /// </summary>
        /// <param name="data">Barcode data.</param>
        public PdfUspsFimBarcode(string data) : base(data)
        {
        }

        /// <summary>
        /// Initiazes barcode object.
        /// </summary>
        protected override void Initialize()
        {
            // A null character means no start or stop symbol; the GetBarcodeSymbols overrides in
            // this document test for '\0' before adding one.
            this.startSymbol = '\0';
            this.stopSymbol = '\0';
            this.enableCheckSum = false;
            this.showCheckSum = false;
            // Only these four characters are accepted.
            this.allowedSymbols = "ABCD";
            this.intercharacterGapSize = 0.0;
            // With a single allowed length of 1, data such as "B" fits, while "AB" or an empty
            // string does not.
            this.requiredLength = new int[]
            {
                1
            };
            this.barcodeTextPosition = PdfBarcodeTextPosition.None;
            // Each allowed character is stored under its own key, and the second argument runs
            // from 0 to 3 in the same order as allowedSymbols. The arrays hold 9 values for A, 11
            // for B, 11 for C and 13 for D.
            this.previousGenerator['A'] = new FileCollection('A', 0, new byte[]
            {
                1,
                1,
                1,
                5,
                1,
                5,
                1,
                1,
                1
            });
            this.previousGenerator['B'] = new FileCollection('B', 1, new byte[]
            {
                1,
                3,
                1,
                1,
                1,
                3,
                1,
                1,
                1,
                3,
                1
            });
            this.previousGenerator['C'] = new FileCollection('C', 2, new byte[]
            {
                1,
                1,
                1,
                3,
                1,
                3,
                1,
                3,
                1,
                1,
                1
            });
            this.previousGenerator['D'] = new FileCollection('D', 3, new byte[]
            {
                1,
                1,
                1,
                1,
                1,
                3,
                1,
                3,
                1,
                1,
                1,
                1,
                1
            });
        }
    }
}
