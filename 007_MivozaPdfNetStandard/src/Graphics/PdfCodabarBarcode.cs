/*
 * Defines the Codabar symbology for the shared one-dimensional renderer: the base constructor
 * calls Initialize, which sets the start and stop symbols, the characters Data may contain, and
 * the table of bar and gap widths for each character. Rendering, sizing and validation all come
 * from the base class, which wraps the data between the start and stop symbols and draws each
 * character from its table entry. No check sum is added, because GetCheckSumSymbols is not
 * overridden and the base version returns null.
 */
namespace Mivoza.Pdf.Graphics {

    /// <summary>
    /// This class represents Codabar barcode.
    /// </summary>
    public class PdfCodabarBarcode : Pdf1DBarcode {

        /// <summary>
        /// This constructor initializes a new instance of PdfCodabarBarcode class.
        /// </summary>
        public PdfCodabarBarcode() {
        }

        /// <summary>
        /// This constructor initializes a new instance of PdfCodabarBarcode class.
        /// </summary>
        /// <param name="data">String to be rendered as barcode.</param>
        public PdfCodabarBarcode(string data) {
            // The implicit base constructor has already run Initialize, so this assignment is
            // checked against the Codabar character set. 'A' and 'B' are not in that set and throw
            // ArgumentOutOfRangeException, while null or empty data passes.
            Data = data;
        }


        /// <summary>
        /// This method is intended to initialize variables for specific barcode type.
        /// </summary>
        protected override void Initialize() {
            // These are placed around the data only while showStartStopCharacters stays true,
            // which is its base default.
            startSymbol = 'A';
            stopSymbol = 'B';
            allowedSymbols = "0123456789-$:/.+";

            // Each entry lists alternating bar and gap widths in X-dimension units:
            // RenderCharacter fills the even indexes and steps over the odd ones, and
            // GetCharacterSize adds them all up.
            previousGenerator['0'] = new Mivoza.Pdf.NetStandard.FileCollection('0', 0, new byte[] { 1, 1, 1, 1, 1, 2, 2 });
            previousGenerator['1'] = new Mivoza.Pdf.NetStandard.FileCollection('1', 0, new byte[] { 1, 1, 1, 1, 2, 2, 1 });
            previousGenerator['2'] = new Mivoza.Pdf.NetStandard.FileCollection('2', 0, new byte[] { 1, 1, 1, 2, 1, 1, 2 });
            previousGenerator['3'] = new Mivoza.Pdf.NetStandard.FileCollection('3', 0, new byte[] { 2, 2, 1, 1, 1, 1, 1 });
            previousGenerator['4'] = new Mivoza.Pdf.NetStandard.FileCollection('4', 0, new byte[] { 1, 1, 2, 1, 1, 2, 1 });
            previousGenerator['5'] = new Mivoza.Pdf.NetStandard.FileCollection('5', 0, new byte[] { 2, 1, 1, 1, 1, 2, 1 });
            previousGenerator['6'] = new Mivoza.Pdf.NetStandard.FileCollection('6', 0, new byte[] { 1, 2, 1, 1, 1, 1, 2 });
            previousGenerator['7'] = new Mivoza.Pdf.NetStandard.FileCollection('7', 0, new byte[] { 1, 2, 1, 1, 2, 1, 1 });
            previousGenerator['8'] = new Mivoza.Pdf.NetStandard.FileCollection('8', 0, new byte[] { 1, 2, 2, 1, 1, 1, 1 });
            previousGenerator['9'] = new Mivoza.Pdf.NetStandard.FileCollection('9', 0, new byte[] { 2, 1, 1, 2, 1, 1, 1 });
            previousGenerator['-'] = new Mivoza.Pdf.NetStandard.FileCollection('-', 0, new byte[] { 1, 1, 1, 2, 2, 1, 1 });
            previousGenerator['$'] = new Mivoza.Pdf.NetStandard.FileCollection('$', 0, new byte[] { 1, 1, 2, 2, 1, 1, 1 });
            previousGenerator[':'] = new Mivoza.Pdf.NetStandard.FileCollection(':', 0, new byte[] { 2, 1, 1, 1, 2, 1, 2 });
            previousGenerator['/'] = new Mivoza.Pdf.NetStandard.FileCollection('/', 0, new byte[] { 2, 1, 2, 1, 1, 1, 2 });
            previousGenerator['.'] = new Mivoza.Pdf.NetStandard.FileCollection('.', 0, new byte[] { 2, 1, 2, 1, 2, 1, 1 });
            previousGenerator['+'] = new Mivoza.Pdf.NetStandard.FileCollection('+', 0, new byte[] { 1, 1, 2, 1, 2, 1, 2 });
            previousGenerator['A'] = new Mivoza.Pdf.NetStandard.FileCollection('A', 0, new byte[] { 1, 1, 2, 2, 1, 2, 1 });
            previousGenerator['B'] = new Mivoza.Pdf.NetStandard.FileCollection('B', 0, new byte[] { 1, 2, 1, 2, 1, 1, 2 });
        }
    }
}
