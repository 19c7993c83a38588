/*
 * Defines a Code 93 style one-dimensional barcode on top of Pdf1DBarcode. Initialize sets the
 * start and stop symbols, the allowed input characters and the checksum flag, and fills
 * previousGenerator with one entry per character. Each entry pairs a character with a numeric
 * value and a byte pattern. GetCheckSumSymbols reads those numeric values back to compute two
 * check characters, each a weighted sum modulo 47, where the second sum also covers the first
 * check character.
 */
using Mivoza.Pdf.NetStandard;


namespace Mivoza.Pdf.Graphics
{
    public class PdfCode93Barcode : Pdf1DBarcode
    {
        public PdfCode93Barcode() : base() { }

        /// <summary>
        /// Chains to the parameterless constructor so base-class setup runs before Data is
        /// assigned.
        /// </summary>
        public PdfCode93Barcode(string data) : this() { Data = data; }

        #region Protected Methods

        protected override void Initialize()
        {
            startSymbol = '*';
            stopSymbol = 'ÿ';

            allowedSymbols = "0123456789" +
                             "ABCDEFGHIJKLMNOPQRSTUVWXYZ" +
                             "-. $/+%";

            // GetCheckSumSymbols returns null unless this flag is true, so turning it off removes
            // both check characters.
            enableCheckSum = true;
            intercharacterGapSize = 0;


            // The second argument is the value used in the checksum sums: '0'–'9' are 0–9, 'A'–'Z'
            // are 10–35 and the punctuation below runs 36–42. Changing a value changes every check
            // character computed from it.
            previousGenerator['0'] = new FileCollection('0', 0, new byte[] { 1, 3, 1, 1, 1, 2 });
            previousGenerator['1'] = new FileCollection('1', 1, new byte[] { 1, 1, 1, 2, 1, 3 });
            previousGenerator['2'] = new FileCollection('2', 2, new byte[] { 1, 1, 1, 3, 1, 2 });
            previousGenerator['3'] = new FileCollection('3', 3, new byte[] { 1, 1, 1, 4, 1, 1 });
            previousGenerator['4'] = new FileCollection('4', 4, new byte[] { 1, 2, 1, 1, 1, 3 });
            previousGenerator['5'] = new FileCollection('5', 5, new byte[] { 1, 2, 1, 2, 1, 2 });
            previousGenerator['6'] = new FileCollection('6', 6, new byte[] { 1, 2, 1, 3, 1, 1 });
            previousGenerator['7'] = new FileCollection('7', 7, new byte[] { 1, 1, 1, 1, 1, 4 });
            previousGenerator['8'] = new FileCollection('8', 8, new byte[] { 1, 3, 1, 2, 1, 1 });
            previousGenerator['9'] = new FileCollection('9', 9, new byte[] { 1, 4, 1, 1, 1, 1 });
            previousGenerator['A'] = new FileCollection('A', 10, new byte[] { 2, 1, 1, 1, 1, 3 });
            previousGenerator['B'] = new FileCollection('B', 11, new byte[] { 2, 1, 1, 2, 1, 2 });
            previousGenerator['C'] = new FileCollection('C', 12, new byte[] { 2, 1, 1, 3, 1, 1 });
            previousGenerator['D'] = new FileCollection('D', 13, new byte[] { 2, 2, 1, 1, 1, 2 });
            previousGenerator['E'] = new FileCollection('E', 14, new byte[] { 2, 2, 1, 2, 1, 1 });
            previousGenerator['F'] = new FileCollection('F', 15, new byte[] { 2, 3, 1, 1, 1, 1 });
            previousGenerator['G'] = new FileCollection('G', 16, new byte[] { 1, 1, 2, 1, 1, 3 });
            previousGenerator['H'] = new FileCollection('H', 17, new byte[] { 1, 1, 2, 2, 1, 2 });
            previousGenerator['I'] = new FileCollection('I', 18, new byte[] { 1, 1, 2, 3, 1, 1 });
            previousGenerator['J'] = new FileCollection('J', 19, new byte[] { 1, 2, 2, 1, 1, 2 });
            previousGenerator['K'] = new FileCollection('K', 20, new byte[] { 1, 3, 2, 1, 1, 1 });
            previousGenerator['L'] = new FileCollection('L', 21, new byte[] { 1, 1, 1, 1, 2, 3 });
            previousGenerator['M'] = new FileCollection('M', 22, new byte[] { 1, 1, 1, 2, 2, 2 });
            previousGenerator['N'] = new FileCollection('N', 23, new byte[] { 1, 1, 1, 3, 2, 1 });
            previousGenerator['O'] = new FileCollection('O', 24, new byte[] { 1, 2, 1, 1, 2, 2 });
            previousGenerator['P'] = new FileCollection('P', 25, new byte[] { 1, 3, 1, 1, 2, 1 });
            previousGenerator['Q'] = new FileCollection('Q', 26, new byte[] { 2, 1, 2, 1, 1, 2 });
            previousGenerator['R'] = new FileCollection('R', 27, new byte[] { 2, 1, 2, 2, 1, 1 });
            previousGenerator['S'] = new FileCollection('S', 28, new byte[] { 2, 1, 1, 1, 2, 2 });
            previousGenerator['T'] = new FileCollection('T', 29, new byte[] { 2, 1, 1, 2, 2, 1 });
            previousGenerator['U'] = new FileCollection('U', 30, new byte[] { 2, 2, 1, 1, 2, 1 });
            previousGenerator['V'] = new FileCollection('V', 31, new byte[] { 2, 2, 2, 1, 1, 1 });
            previousGenerator['W'] = new FileCollection('W', 32, new byte[] { 1, 1, 2, 1, 2, 2 });
            previousGenerator['X'] = new FileCollection('X', 33, new byte[] { 1, 1, 2, 2, 2, 1 });
            previousGenerator['Y'] = new FileCollection('Y', 34, new byte[] { 1, 2, 2, 1, 2, 1 });
            previousGenerator['Z'] = new FileCollection('Z', 35, new byte[] { 1, 2, 3, 1, 1, 1 });

            previousGenerator['-'] = new FileCollection('-', 36, new byte[] { 1, 2, 1, 1, 3, 1 });
            previousGenerator['.'] = new FileCollection('.', 37, new byte[] { 3, 1, 1, 1, 1, 2 });
            previousGenerator[' '] = new FileCollection(' ', 38, new byte[] { 3, 1, 1, 2, 1, 1 });
            previousGenerator['$'] = new FileCollection('$', 39, new byte[] { 3, 2, 1, 1, 1, 1 });
            previousGenerator['/'] = new FileCollection('/', 40, new byte[] { 1, 1, 2, 1, 3, 1 });
            previousGenerator['+'] = new FileCollection('+', 41, new byte[] { 1, 1, 3, 1, 2, 1 });
            previousGenerator['%'] = new FileCollection('%', 42, new byte[] { 2, 1, 1, 1, 3, 1 });

            // Start and stop entries carry value 0, so they add nothing to a checksum even if they
            // reach the summing loops.
            previousGenerator['*'] = new FileCollection('*', 0, new byte[] { 1, 1, 1, 1, 4, 1 });
            previousGenerator['ÿ'] = new FileCollection('ÿ', 0, new byte[] { 1, 1, 1, 1, 4, 1, 1 });
            // These characters are not in allowedSymbols but hold values 43–46, so every remainder
            // from 0 to 46 has at least one table entry with that value.
            previousGenerator['û'] = new FileCollection('û', 43, new byte[] { 1, 2, 1, 2, 2, 1 });
            previousGenerator['ü'] = new FileCollection('ü', 44, new byte[] { 3, 1, 2, 1, 1, 1 });
            previousGenerator['ý'] = new FileCollection('ý', 45, new byte[] { 3, 1, 1, 1, 2, 1 });
            previousGenerator['þ'] = new FileCollection('þ', 46, new byte[] { 1, 2, 2, 2, 1, 1 });
        }

        /// <summary>
        /// Returns a two-element array of check characters, or null when checksums are disabled.
        /// The second character depends on the first.
        /// </summary>
        protected internal override char[] GetCheckSumSymbols()
        {
            if (enableCheckSum)
            {
                char[] result = new char[2];

                int intValue = 0;
                // Both passes work on the string produced by GetDataToEncode, not on the raw data
                // field.
                string dataToEncode = GetDataToEncode(data);

                int length = dataToEncode.Length;

                for (int i = 0; i < length; i++)
                {
                    // Weights count up from the rightmost character, starting at 1 and wrapping
                    // after 20. For "AB", A gets weight 2 and B gets weight 1, giving 10*2 + 11*1
                    // = 31.
                    int position = ((length - i) % 20);
                    if (position == 0)
                    {
                        position = 20;
                    }
                    FileCollection codeSymbol = previousGenerator[dataToEncode[i]];
                    // A character whose lookup yields null contributes nothing to the sum, and no
                    // error is raised.
                    if (codeSymbol != null)
                    {
                        intValue += codeSymbol.Value * position;
                    }
                }

                // Keeps the result in the 0–46 range covered by the table values, so 31 stays 31
                // and 94 becomes 0.
                intValue %= 47;

                char symbol = GetSymbolByValue(intValue);

                // A zero char means no symbol was found. The slot then stays '\0' and the second
                // pass runs without a first check character.
                if (symbol != 0)
                {
                    result[0] = symbol;
                    // Appending the first check character makes it part of the second weighted
                    // sum.
                    dataToEncode = dataToEncode + symbol;
                }

                // Resets the sum and length before the second pass, which now covers one more
                // character.
                intValue = 0;
                length = dataToEncode.Length;

                for (int i = 0; i < length; i++)
                {
                    // Same weighting scheme, but it wraps after 15. Continuing "AB" with a first
                    // check character of value 31, the weights are 3, 2 and 1: 30 + 22 + 31 = 83,
                    // and 83 % 47 = 36.
                    int position = ((length - i) % 15);
                    if (position == 0)
                    {
                        position = 15;
                    }
                    FileCollection codeSymbol = previousGenerator[dataToEncode[i]];
                    if (codeSymbol != null)
                    {
                        intValue += codeSymbol.Value * position;
                    }
                }

                intValue %= 47;

                symbol = GetSymbolByValue(intValue);

                if (symbol != 0)
                {
                    result[1] = symbol;
                }

                return result;
            }

            // Disabled checksums yield null rather than an empty array, so callers must handle
            // null.
            return null;
        }
        #endregion Protected Methods
    }
}
