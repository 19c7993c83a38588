/*
 * Turns arbitrary 7-bit text into a string made only of base Code 39 symbols, so that the
 * inherited barcode drawing can render it. Initialize widens the allowed input set and builds a
 * table from each of the 128 ASCII characters to one or two base symbols. It follows the Code 39
 * Full ASCII scheme, using $, %, / and + as shift prefixes. GetDataToEncode then expands the input
 * character by character through that table. It reads the table filled in Initialize, so
 * Initialize must run before any encoding.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace Mivoza.Pdf.Graphics
{
    public class PdfCode39ExtendedBarcode : PdfCode39Barcode
    {
        /// <summary>
        /// Maps each input character to its replacement sequence of base symbols. Every entry holds
        /// one or two characters. It is null until Initialize runs.
        /// </summary>
        private Dictionary<char, char[]> extendedSymbols;

        public PdfCode39ExtendedBarcode() : base() { }

        public PdfCode39ExtendedBarcode(string data) : base(data) { }

        #region Protected methods

        /// <summary>
        /// Calls the base setup first and then overwrites allowedSymbols, so the wider extended set
        /// replaces whatever the base assigned. Swapping the two steps would let the base value
        /// win.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            allowedSymbols =

                "\0\u0001\u0002\u0003\u0004\u0005\u0006\u0007\u0008\t\n\u000B\u000C\u000D\u000E\u000F\u0010\u0011"
                + "\u0012\u0013\u0014\u0015\u0016\u0017\u0018\u0019\u001A\u001B\u001C\u001D\u001E\u001F !\"#$%&'()*+,-./"
                + "0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\u007F";

            // A fresh dictionary is created on every call, so calling Initialize again rebuilds
            // the table rather than adding to it.
            extendedSymbols = new Dictionary<char, char[]>();
            extendedSymbols['\0'] = new char[] { '%', 'U' };
            // Control characters 0x01 to 0x1A map to '$' followed by the letter at the same
            // position. For example, 0x01 becomes "$A" and 0x1A becomes "$Z".
            extendedSymbols['\x01'] = new char[] { '$', 'A' };
            extendedSymbols['\x02'] = new char[] { '$', 'B' };
            extendedSymbols['\x03'] = new char[] { '$', 'C' };
            extendedSymbols['\x04'] = new char[] { '$', 'D' };
            extendedSymbols['\x05'] = new char[] { '$', 'E' };
            extendedSymbols['\x06'] = new char[] { '$', 'F' };
            extendedSymbols['\x07'] = new char[] { '$', 'G' };
            extendedSymbols['\x08'] = new char[] { '$', 'H' };
            extendedSymbols['\x09'] = new char[] { '$', 'I' };
            extendedSymbols['\x0A'] = new char[] { '$', 'J' };
            extendedSymbols['\x0B'] = new char[] { '$', 'K' };
            extendedSymbols['\x0C'] = new char[] { '$', 'L' };
            extendedSymbols['\x0D'] = new char[] { '$', 'M' };
            extendedSymbols['\x0E'] = new char[] { '$', 'N' };
            extendedSymbols['\x0F'] = new char[] { '$', 'O' };
            extendedSymbols['\x10'] = new char[] { '$', 'P' };
            extendedSymbols['\x11'] = new char[] { '$', 'Q' };
            extendedSymbols['\x12'] = new char[] { '$', 'R' };
            extendedSymbols['\x13'] = new char[] { '$', 'S' };
            extendedSymbols['\x14'] = new char[] { '$', 'T' };
            extendedSymbols['\x15'] = new char[] { '$', 'U' };
            extendedSymbols['\x16'] = new char[] { '$', 'V' };
            extendedSymbols['\x17'] = new char[] { '$', 'W' };
            extendedSymbols['\x18'] = new char[] { '$', 'X' };
            extendedSymbols['\x19'] = new char[] { '$', 'Y' };
            extendedSymbols['\x1A'] = new char[] { '$', 'Z' };
            // The remaining control characters 0x1B to 0x1F use the '%' prefix with the letters A
            // to E.
            extendedSymbols['\x1B'] = new char[] { '%', 'A' };
            extendedSymbols['\x1C'] = new char[] { '%', 'B' };
            extendedSymbols['\x1D'] = new char[] { '%', 'C' };
            extendedSymbols['\x1E'] = new char[] { '%', 'D' };
            extendedSymbols['\x1F'] = new char[] { '%', 'E' };
            // Space, the digits and the uppercase letters are base Code 39 symbols, so they map to
            // themselves as single-character arrays.
            extendedSymbols[' '] = new char[] { ' ' };
            // Punctuation from '!' to '/' uses the '/' prefix with the letters A to O in order.
            // This includes '$', '%', '/' and '+', which are themselves used as prefixes, so a
            // literal '$' becomes "/D" rather than passing through unchanged.
            extendedSymbols['!'] = new char[] { '/', 'A' };
            extendedSymbols['"'] = new char[] { '/', 'B' };
            extendedSymbols['#'] = new char[] { '/', 'C' };
            extendedSymbols['$'] = new char[] { '/', 'D' };
            extendedSymbols['%'] = new char[] { '/', 'E' };
            extendedSymbols['&'] = new char[] { '/', 'F' };
            extendedSymbols['\''] = new char[] { '/', 'G' };
            extendedSymbols['('] = new char[] { '/', 'H' };
            extendedSymbols[')'] = new char[] { '/', 'I' };
            extendedSymbols['*'] = new char[] { '/', 'J' };
            extendedSymbols['+'] = new char[] { '/', 'K' };
            extendedSymbols[','] = new char[] { '/', 'L' };
            extendedSymbols['-'] = new char[] { '/', 'M' };
            extendedSymbols['.'] = new char[] { '/', 'N' };
            extendedSymbols['/'] = new char[] { '/', 'O' };
            extendedSymbols['0'] = new char[] { '0' };
            extendedSymbols['1'] = new char[] { '1' };
            extendedSymbols['2'] = new char[] { '2' };
            extendedSymbols['3'] = new char[] { '3' };
            extendedSymbols['4'] = new char[] { '4' };
            extendedSymbols['5'] = new char[] { '5' };
            extendedSymbols['6'] = new char[] { '6' };
            extendedSymbols['7'] = new char[] { '7' };
            extendedSymbols['8'] = new char[] { '8' };
            extendedSymbols['9'] = new char[] { '9' };
            // ':' does not continue the '/' run alphabetically. It takes "/Z", while the following
            // punctuation switches to the '%' prefix.
            extendedSymbols[':'] = new char[] { '/', 'Z' };
            extendedSymbols[';'] = new char[] { '%', 'F' };
            extendedSymbols['<'] = new char[] { '%', 'G' };
            extendedSymbols['='] = new char[] { '%', 'H' };
            extendedSymbols['>'] = new char[] { '%', 'I' };
            extendedSymbols['?'] = new char[] { '%', 'J' };
            // '@' and '`' are placed outside the F-to-T run of '%' codes, taking "%V" and "%W".
            extendedSymbols['@'] = new char[] { '%', 'V' };
            extendedSymbols['A'] = new char[] { 'A' };
            extendedSymbols['B'] = new char[] { 'B' };
            extendedSymbols['C'] = new char[] { 'C' };
            extendedSymbols['D'] = new char[] { 'D' };
            extendedSymbols['E'] = new char[] { 'E' };
            extendedSymbols['F'] = new char[] { 'F' };
            extendedSymbols['G'] = new char[] { 'G' };
            extendedSymbols['H'] = new char[] { 'H' };
            extendedSymbols['I'] = new char[] { 'I' };
            extendedSymbols['J'] = new char[] { 'J' };
            extendedSymbols['K'] = new char[] { 'K' };
            extendedSymbols['L'] = new char[] { 'L' };
            extendedSymbols['M'] = new char[] { 'M' };
            extendedSymbols['N'] = new char[] { 'N' };
            extendedSymbols['O'] = new char[] { 'O' };
            extendedSymbols['P'] = new char[] { 'P' };
            extendedSymbols['Q'] = new char[] { 'Q' };
            extendedSymbols['R'] = new char[] { 'R' };
            extendedSymbols['S'] = new char[] { 'S' };
            extendedSymbols['T'] = new char[] { 'T' };
            extendedSymbols['U'] = new char[] { 'U' };
            extendedSymbols['V'] = new char[] { 'V' };
            extendedSymbols['W'] = new char[] { 'W' };
            extendedSymbols['X'] = new char[] { 'X' };
            extendedSymbols['Y'] = new char[] { 'Y' };
            extendedSymbols['Z'] = new char[] { 'Z' };
            extendedSymbols['['] = new char[] { '%', 'K' };
            extendedSymbols['\\'] = new char[] { '%', 'L' };
            extendedSymbols[']'] = new char[] { '%', 'M' };
            extendedSymbols['^'] = new char[] { '%', 'N' };
            extendedSymbols['_'] = new char[] { '%', 'O' };
            extendedSymbols['`'] = new char[] { '%', 'W' };
            // Lowercase letters are shifted with '+'. For example, 'a' becomes "+A" and 'z'
            // becomes "+Z".
            extendedSymbols['a'] = new char[] { '+', 'A' };
            extendedSymbols['b'] = new char[] { '+', 'B' };
            extendedSymbols['c'] = new char[] { '+', 'C' };
            extendedSymbols['d'] = new char[] { '+', 'D' };
            extendedSymbols['e'] = new char[] { '+', 'E' };
            extendedSymbols['f'] = new char[] { '+', 'F' };
            extendedSymbols['g'] = new char[] { '+', 'G' };
            extendedSymbols['h'] = new char[] { '+', 'H' };
            extendedSymbols['i'] = new char[] { '+', 'I' };
            extendedSymbols['j'] = new char[] { '+', 'J' };
            extendedSymbols['k'] = new char[] { '+', 'K' };
            extendedSymbols['l'] = new char[] { '+', 'L' };
            extendedSymbols['m'] = new char[] { '+', 'M' };
            extendedSymbols['n'] = new char[] { '+', 'N' };
            extendedSymbols['o'] = new char[] { '+', 'O' };
            extendedSymbols['p'] = new char[] { '+', 'P' };
            extendedSymbols['q'] = new char[] { '+', 'Q' };
            extendedSymbols['r'] = new char[] { '+', 'R' };
            extendedSymbols['s'] = new char[] { '+', 'S' };
            extendedSymbols['t'] = new char[] { '+', 'T' };
            extendedSymbols['u'] = new char[] { '+', 'U' };
            extendedSymbols['v'] = new char[] { '+', 'V' };
            extendedSymbols['w'] = new char[] { '+', 'W' };
            extendedSymbols['x'] = new char[] { '+', 'X' };
            extendedSymbols['y'] = new char[] { '+', 'Y' };
            extendedSymbols['z'] = new char[] { '+', 'Z' };
            // The last characters, from '{' through 0x7F, continue the '%' prefix with the letters
            // P to T.
            extendedSymbols['{'] = new char[] { '%', 'P' };
            extendedSymbols['|'] = new char[] { '%', 'Q' };
            extendedSymbols['}'] = new char[] { '%', 'R' };
            extendedSymbols['~'] = new char[] { '%', 'S' };
            extendedSymbols['\x7F'] = new char[] { '%', 'T' };
        }

        /// <summary>
        /// Builds the encoded string by concatenating each character's table sequence in input
        /// order. An empty input returns an empty string. For example, "Hi!" expands as 'H' to "H",
        /// 'i' to "+I" and '!' to "/A", giving "H+I/A". The output can therefore be up to twice the
        /// input length.
        /// </summary>
        protected override string GetDataToEncode(string originalData)
        {
            StringBuilder resultBuilder = new StringBuilder();

            for (int i = 0; i < originalData.Length; i++)
            {
                // The dictionary indexer throws KeyNotFoundException for any character outside \0
                // to \x7F. A character such as 'é' stops the whole encoding rather than being
                // dropped. If Initialize has not run, the table is null and this line throws
                // instead.
                char[] symbols = extendedSymbols[originalData[i]];

                if (symbols != null)
                {
                    // Copies the one or two mapped characters one at a time, keeping the shift
                    // prefix ahead of its letter.
                    for (int j = 0; j < symbols.Length; j++)
                    {
                        resultBuilder.Append(symbols[j]);
                    }
                }
            }

            // The result contains only digits, uppercase letters, space and the characters $ % /
            // +, which the base class then encodes.
            return resultBuilder.ToString();
        }

        #endregion Protected methods
    }
}
