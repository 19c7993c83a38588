/*
 * Defines Code 11 for the shared one-dimensional renderer and adds a computed check sum.
 * Initialize, called by the base constructor, sets '*' as both start and stop symbol, sets the
 * allowed characters, turns check sums on and fills the width table, whose Value field feeds the
 * check sum. GetCheckSumSymbols returns one or two check characters, which the base class places
 * between the data and the stop symbol and adds to the printed text only when ShowCheckSum is set.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics {

    /// <summary>
    /// This class represens Code 11 barcode.
    /// </summary>
    public class PdfCode11Barcode : Pdf1DBarcode {

        /// <summary>
        /// This constructor initializes a new instance of PdfCode11Barcode class.
        /// </summary>
        public PdfCode11Barcode() {
        }

        /// <summary>
        /// This constructor initializes a new instance of PdfCode11Barcode class.
        /// </summary>
        /// <param name="data">String to be rendered as barcode.</param>
        public PdfCode11Barcode(string data) : base(data) {
        }


        /// <summary>
        /// This method is intended to initialize variables for specific barcode type.
        /// </summary>
        protected override void Initialize() {
            startSymbol = '*';
            stopSymbol = '*';
            allowedSymbols = "0123456789-";
            // This runs after the base constructor has set enableCheckSum to false, so Code 11
            // defaults to true.
            enableCheckSum = true;

            // Value holds each character's check sum value, from 0 to 10, so every remainder
            // modulo 11 maps back to a symbol through GetSymbolByValue.
            previousGenerator['0'] = new Mivoza.Pdf.NetStandard.FileCollection('0', 0, new byte[] { 1, 1, 1, 1, 2 });
            previousGenerator['1'] = new Mivoza.Pdf.NetStandard.FileCollection('1', 1, new byte[] { 2, 1, 1, 1, 2 });
            previousGenerator['2'] = new Mivoza.Pdf.NetStandard.FileCollection('2', 2, new byte[] { 1, 2, 1, 1, 2 });
            previousGenerator['3'] = new Mivoza.Pdf.NetStandard.FileCollection('3', 3, new byte[] { 2, 2, 1, 1, 1 });
            previousGenerator['4'] = new Mivoza.Pdf.NetStandard.FileCollection('4', 4, new byte[] { 1, 1, 2, 1, 2 });
            previousGenerator['5'] = new Mivoza.Pdf.NetStandard.FileCollection('5', 5, new byte[] { 2, 1, 2, 1, 1 });
            previousGenerator['6'] = new Mivoza.Pdf.NetStandard.FileCollection('6', 6, new byte[] { 1, 2, 2, 1, 1 });
            previousGenerator['7'] = new Mivoza.Pdf.NetStandard.FileCollection('7', 7, new byte[] { 1, 1, 1, 2, 2 });
            previousGenerator['8'] = new Mivoza.Pdf.NetStandard.FileCollection('8', 8, new byte[] { 2, 1, 1, 2, 1 });
            previousGenerator['9'] = new Mivoza.Pdf.NetStandard.FileCollection('9', 9, new byte[] { 2, 1, 1, 1, 1 });
            previousGenerator['-'] = new Mivoza.Pdf.NetStandard.FileCollection('-', 10, new byte[] { 1, 1, 2, 1, 1 });
            previousGenerator['*'] = new Mivoza.Pdf.NetStandard.FileCollection('*', 0, new byte[] { 1, 1, 2, 2, 1 });
        }

        /// <summary>
        /// This method is intended to encode barcode check sum symbols.
        /// </summary>
        /// <returns></returns>
        protected internal override char[] GetCheckSumSymbols() {

            if (enableCheckSum) {

                char checkDigitC = '\0';
                char checkDigitK = '\0';

                int checkSum = 0;
                // This is a local copy, so appending C to it below leaves the field unchanged.
                string data = this.data;
                int length = data.Length;

                for (int i = 0; i < length; i++) {

                    // Weights run from 1 to 10 starting at the rightmost character and then
                    // repeat. For "123" they are 3, 2 and 1, giving 3+4+3 = 10, and 10 % 11 = 10
                    // yields '-'.
                    int weight = (length - i) % 10;

                    if (weight == 0) {
                        weight = 10;
                    }

                    // The key exists because Data validation admits only characters from the
                    // table.
                    FileCollection previousCharacter = previousGenerator[data[i]];

                    if (previousCharacter != null) {
                        checkSum += previousCharacter.Value * weight;
                    }
                }

                checkSum = checkSum % 11;
                checkDigitC = GetSymbolByValue(checkSum);

                if (checkDigitC != '\0') {
                    data += checkDigitC.ToString();
                }

                // The second check character K is computed only when the data plus C reaches ten
                // characters, which means nine or more data characters. For "123" it is skipped.
                if (data.Length >= 10) {
                    checkSum = 0;
                    length = data.Length;

                    for (int i = 0; i < length; i++) {

                        // The same scheme is applied over the data plus C, with weights cycling
                        // from 1 to 9.
                        int weight = (length - i) % 9;

                        if (weight == 0) {
                            weight = 9;
                        }

                        FileCollection previousCharacter = previousGenerator[data[i]];

                        if (previousCharacter != null) {
                            checkSum += previousCharacter.Value * weight;
                        }
                    }

                    checkSum = checkSum % 11;
                    checkDigitK = GetSymbolByValue(checkSum);
                }

                // C is always found, so the result holds C and, when it was computed, K after it.
                int checkSumSymbols = 1;

                if (checkDigitK != '\0') {
                    checkSumSymbols++;
                }

                char[] chars = new char[checkSumSymbols];

                chars[0] = checkDigitC;

                if (checkDigitK != '\0') {
                    chars[1] = checkDigitK;
                }

                return chars;
            }

            return null;
        }
    }
}
