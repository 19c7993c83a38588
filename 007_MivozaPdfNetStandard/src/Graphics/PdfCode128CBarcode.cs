/*
 * Encodes numeric text for a Code 128C barcode by overriding three hooks of PdfCode128Barcode.
 * Initialize fills previousGenerator with one entry per symbol key. GetDataToEncode packs the
 * digits two at a time into single characters whose codes match those keys. GetCheckSumSymbols
 * runs the same packing over the text from GetDataForChecksum, which is the data field unless
 * overridden, and folds the entries' Values into one check character. That checksum relies on
 * Initialize having run first, because it reads both startSymbol and previousGenerator, while a
 * 'ð' in the input passes through packing unchanged and counts as one position.
 */
namespace Mivoza.Pdf.Graphics
{
    using System.Text;

    /// <summary>
    /// Represents PDF Code 128C barcode.
    /// </summary>
    public class PdfCode128CBarcode : PdfCode128Barcode
    {

        /// <summary>
        /// Equals the key of the table entry that Initialize builds with 0x65.
        /// </summary>
        internal const char addressCache = 'ú';
        /// <summary>
        /// Equals the key of the table entry that Initialize builds with 0x64.
        /// </summary>
        internal const char sessionSet = 'û';

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode128CBarcode"/> class.
        /// </summary>
        public PdfCode128CBarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode128CBarcode"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfCode128CBarcode(string data)
            : base(data)
        {
        }

        /// <summary>
        /// Initialize barcode type.
        /// </summary>
        protected override void Initialize()
        {
            // Called before the assignments below, so any values the base sets for startSymbol or
            // allowedSymbols are overwritten here rather than the other way round.
            base.Initialize();
            // GetCheckSumSymbols looks this key up in previousGenerator and uses that entry's
            // Value as the starting sum, so it must stay a key that has an entry in the table
            // below.
            startSymbol = 'þ';
            // Only digits and 'ð' are listed; GetDataToEncode parses every pair that does not
            // start with 'ð' as a decimal number.
            allowedSymbols = "0123456789ð";

            previousGenerator['\0'] = new Mivoza.Pdf.NetStandard.FileCollection('\0', 0x0, new byte[] { 2, 1, 2, 2, 2, 2 });//00
            previousGenerator['\u0001'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0001', 0x1, new byte[] { 2, 2, 2, 1, 2, 2 });//01
            previousGenerator['\u0002'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0002', 0x2, new byte[] { 2, 2, 2, 2, 2, 1 });//02
            previousGenerator['\u0003'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0003', 0x3, new byte[] { 1, 2, 1, 2, 2, 3 });//03
            previousGenerator['\u0004'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0004', 0x4, new byte[] { 1, 2, 1, 3, 2, 2 });//04
            previousGenerator['\u0005'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0005', 0x5, new byte[] { 1, 3, 1, 2, 2, 2 });//05
            previousGenerator['\u0006'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0006', 0x6, new byte[] { 1, 2, 2, 2, 1, 3 });//06
            previousGenerator['\u0007'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0007', 0x7, new byte[] { 1, 2, 2, 3, 1, 2 });//07
            previousGenerator['\u0008'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0008', 0x8, new byte[] { 1, 3, 2, 2, 1, 2 });//08
            previousGenerator['\t'] = new Mivoza.Pdf.NetStandard.FileCollection('\t', 0x9, new byte[] { 2, 2, 1, 2, 1, 3 });//09
            previousGenerator['\n'] = new Mivoza.Pdf.NetStandard.FileCollection('\n', 0xa, new byte[] { 2, 2, 1, 3, 1, 2 });//10
            previousGenerator['\u000b'] = new Mivoza.Pdf.NetStandard.FileCollection('\u000b', 0xb, new byte[] { 2, 3, 1, 2, 1, 2 });//11
            previousGenerator['\u000c'] = new Mivoza.Pdf.NetStandard.FileCollection('\u000c', 0xc, new byte[] { 1, 1, 2, 2, 3, 2 });//12
            previousGenerator['\r'] = new Mivoza.Pdf.NetStandard.FileCollection('\r', 0xd, new byte[] { 1, 2, 2, 1, 3, 2 });//13
            previousGenerator['\u000e'] = new Mivoza.Pdf.NetStandard.FileCollection('\u000e', 0xe, new byte[] { 1, 2, 2, 2, 3, 1 });//14
            previousGenerator['\u000f'] = new Mivoza.Pdf.NetStandard.FileCollection('\u000f', 0xf, new byte[] { 1, 1, 3, 2, 2, 2 });//15
            previousGenerator['\u0010'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0010', 0x10, new byte[] { 1, 2, 3, 1, 2, 2 });//16
            previousGenerator['\u0011'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0011', 0x11, new byte[] { 1, 2, 3, 2, 2, 1 });//17
            previousGenerator['\u0012'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0012', 0x12, new byte[] { 2, 2, 3, 2, 1, 1 });//18
            previousGenerator['\u0013'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0013', 0x13, new byte[] { 2, 2, 1, 1, 3, 2 });//19
            previousGenerator['\u0014'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0014', 0x14, new byte[] { 2, 2, 1, 2, 3, 1 });//20
            previousGenerator['\u0015'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0015', 0x15, new byte[] { 2, 1, 3, 2, 1, 2 });//21
            previousGenerator['\u0016'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0016', 0x16, new byte[] { 2, 2, 3, 1, 1, 2 });//22
            previousGenerator['\u0017'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0017', 0x17, new byte[] { 3, 1, 2, 1, 3, 1 });//23
            previousGenerator['\u0018'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0018', 0x18, new byte[] { 3, 1, 1, 2, 2, 2 });//24
            previousGenerator['\u0019'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0019', 0x19, new byte[] { 3, 2, 1, 1, 2, 2 });//25
            previousGenerator['\u001a'] = new Mivoza.Pdf.NetStandard.FileCollection('\u001a', 0x1a, new byte[] { 3, 2, 1, 2, 2, 1 });//26
            previousGenerator['\u001b'] = new Mivoza.Pdf.NetStandard.FileCollection('\u001b', 0x1b, new byte[] { 3, 1, 2, 2, 1, 2 });//27
            previousGenerator['\u001c'] = new Mivoza.Pdf.NetStandard.FileCollection('\u001c', 0x1c, new byte[] { 3, 2, 2, 1, 1, 2 });//28
            previousGenerator['\u001d'] = new Mivoza.Pdf.NetStandard.FileCollection('\u001d', 0x1d, new byte[] { 3, 2, 2, 2, 1, 1 });//29
            previousGenerator['\u001e'] = new Mivoza.Pdf.NetStandard.FileCollection('\u001e', 0x1e, new byte[] { 2, 1, 2, 1, 2, 3 });//30
            previousGenerator['\u001f'] = new Mivoza.Pdf.NetStandard.FileCollection('\u001f', 0x1f, new byte[] { 2, 1, 2, 3, 2, 1 });//31
            previousGenerator[' '] = new Mivoza.Pdf.NetStandard.FileCollection(' ', 0x20, new byte[] { 2, 3, 2, 1, 2, 1 });//32
            previousGenerator['!'] = new Mivoza.Pdf.NetStandard.FileCollection('!', 0x21, new byte[] { 1, 1, 1, 3, 2, 3 });//33
            previousGenerator['\"'] = new Mivoza.Pdf.NetStandard.FileCollection('\"', 0x22, new byte[] { 1, 3, 1, 1, 2, 3 });//34
            previousGenerator['#'] = new Mivoza.Pdf.NetStandard.FileCollection('#', 0x23, new byte[] { 1, 3, 1, 3, 2, 1 });//35
            previousGenerator['$'] = new Mivoza.Pdf.NetStandard.FileCollection('$', 0x24, new byte[] { 1, 1, 2, 3, 1, 3 });//36
            previousGenerator['%'] = new Mivoza.Pdf.NetStandard.FileCollection('%', 0x25, new byte[] { 1, 3, 2, 1, 1, 3 });//37
            previousGenerator['&'] = new Mivoza.Pdf.NetStandard.FileCollection('&', 0x26, new byte[] { 1, 3, 2, 3, 1, 1 });//38
            previousGenerator['\''] = new Mivoza.Pdf.NetStandard.FileCollection('\'', 0x27, new byte[] { 2, 1, 1, 3, 1, 3 });//39
            previousGenerator['('] = new Mivoza.Pdf.NetStandard.FileCollection('(', 0x28, new byte[] { 2, 3, 1, 1, 1, 3 });//40
            previousGenerator[')'] = new Mivoza.Pdf.NetStandard.FileCollection(')', 0x29, new byte[] { 2, 3, 1, 3, 1, 1 });//41
            previousGenerator['*'] = new Mivoza.Pdf.NetStandard.FileCollection('*', 0x2a, new byte[] { 1, 1, 2, 1, 3, 3 });//42
            previousGenerator['+'] = new Mivoza.Pdf.NetStandard.FileCollection('+', 0x2b, new byte[] { 1, 1, 2, 3, 3, 1 });//43
            previousGenerator[','] = new Mivoza.Pdf.NetStandard.FileCollection(',', 0x2c, new byte[] { 1, 3, 2, 1, 3, 1 });//44
            previousGenerator['-'] = new Mivoza.Pdf.NetStandard.FileCollection('-', 0x2d, new byte[] { 1, 1, 3, 1, 2, 3 });//45
            previousGenerator['.'] = new Mivoza.Pdf.NetStandard.FileCollection('.', 0x2e, new byte[] { 1, 1, 3, 3, 2, 1 });//46
            previousGenerator['/'] = new Mivoza.Pdf.NetStandard.FileCollection('/', 0x2f, new byte[] { 1, 3, 3, 1, 2, 1 });//47
            previousGenerator['0'] = new Mivoza.Pdf.NetStandard.FileCollection('0', 0x30, new byte[] { 3, 1, 3, 1, 2, 1 });//48
            previousGenerator['1'] = new Mivoza.Pdf.NetStandard.FileCollection('1', 0x31, new byte[] { 2, 1, 1, 3, 3, 1 });//49
            previousGenerator['2'] = new Mivoza.Pdf.NetStandard.FileCollection('2', 0x32, new byte[] { 2, 3, 1, 1, 3, 1 });//50
            previousGenerator['3'] = new Mivoza.Pdf.NetStandard.FileCollection('3', 0x33, new byte[] { 2, 1, 3, 1, 1, 3 });//51
            previousGenerator['4'] = new Mivoza.Pdf.NetStandard.FileCollection('4', 0x34, new byte[] { 2, 1, 3, 3, 1, 1 });//52
            previousGenerator['5'] = new Mivoza.Pdf.NetStandard.FileCollection('5', 0x35, new byte[] { 2, 1, 3, 1, 3, 1 });//53
            previousGenerator['6'] = new Mivoza.Pdf.NetStandard.FileCollection('6', 0x36, new byte[] { 3, 1, 1, 1, 2, 3 });//54
            previousGenerator['7'] = new Mivoza.Pdf.NetStandard.FileCollection('7', 0x37, new byte[] { 3, 1, 1, 3, 2, 1 });//55
            previousGenerator['8'] = new Mivoza.Pdf.NetStandard.FileCollection('8', 0x38, new byte[] { 3, 3, 1, 1, 2, 1 });//56
            previousGenerator['9'] = new Mivoza.Pdf.NetStandard.FileCollection('9', 0x39, new byte[] { 3, 1, 2, 1, 1, 3 });//57
            previousGenerator[':'] = new Mivoza.Pdf.NetStandard.FileCollection(':', 0x3a, new byte[] { 3, 1, 2, 3, 1, 1 });//58
            previousGenerator[';'] = new Mivoza.Pdf.NetStandard.FileCollection(';', 0x3b, new byte[] { 3, 3, 2, 1, 1, 1 });//59
            previousGenerator['<'] = new Mivoza.Pdf.NetStandard.FileCollection('<', 0x3c, new byte[] { 3, 1, 4, 1, 1, 1 });//60
            previousGenerator['='] = new Mivoza.Pdf.NetStandard.FileCollection('=', 0x3d, new byte[] { 2, 2, 1, 4, 1, 1 });//61
            previousGenerator['>'] = new Mivoza.Pdf.NetStandard.FileCollection('>', 0x3e, new byte[] { 4, 3, 1, 1, 1, 1 });//62
            previousGenerator['?'] = new Mivoza.Pdf.NetStandard.FileCollection('?', 0x3f, new byte[] { 1, 1, 1, 2, 2, 4 });//63
            previousGenerator['@'] = new Mivoza.Pdf.NetStandard.FileCollection('@', 0x40, new byte[] { 1, 1, 1, 4, 2, 2 });//64
            previousGenerator['A'] = new Mivoza.Pdf.NetStandard.FileCollection('A', 0x41, new byte[] { 1, 2, 1, 1, 2, 4 });//65
            previousGenerator['B'] = new Mivoza.Pdf.NetStandard.FileCollection('B', 0x42, new byte[] { 1, 2, 1, 4, 2, 1 });//66
            previousGenerator['C'] = new Mivoza.Pdf.NetStandard.FileCollection('C', 0x43, new byte[] { 1, 4, 1, 1, 2, 2 });//67
            previousGenerator['D'] = new Mivoza.Pdf.NetStandard.FileCollection('D', 0x44, new byte[] { 1, 4, 1, 2, 2, 1 });//68
            previousGenerator['E'] = new Mivoza.Pdf.NetStandard.FileCollection('E', 0x45, new byte[] { 1, 1, 2, 2, 1, 4 });//69
            previousGenerator['F'] = new Mivoza.Pdf.NetStandard.FileCollection('F', 0x46, new byte[] { 1, 1, 2, 4, 1, 2 });//70
            previousGenerator['G'] = new Mivoza.Pdf.NetStandard.FileCollection('G', 0x47, new byte[] { 1, 2, 2, 1, 1, 4 });//71
            previousGenerator['H'] = new Mivoza.Pdf.NetStandard.FileCollection('H', 0x48, new byte[] { 1, 2, 2, 4, 1, 1 });//72
            previousGenerator['I'] = new Mivoza.Pdf.NetStandard.FileCollection('I', 0x49, new byte[] { 1, 4, 2, 1, 1, 2 });//73
            previousGenerator['J'] = new Mivoza.Pdf.NetStandard.FileCollection('J', 0x4a, new byte[] { 1, 4, 2, 2, 1, 1 });//74
            previousGenerator['K'] = new Mivoza.Pdf.NetStandard.FileCollection('K', 0x4b, new byte[] { 2, 4, 1, 2, 1, 1 });//75
            previousGenerator['L'] = new Mivoza.Pdf.NetStandard.FileCollection('L', 0x4c, new byte[] { 2, 2, 1, 1, 1, 4 });//76
            previousGenerator['M'] = new Mivoza.Pdf.NetStandard.FileCollection('M', 0x4d, new byte[] { 4, 1, 3, 1, 1, 1 });//77
            previousGenerator['N'] = new Mivoza.Pdf.NetStandard.FileCollection('N', 0x4e, new byte[] { 2, 4, 1, 1, 1, 2 });//78
            previousGenerator['O'] = new Mivoza.Pdf.NetStandard.FileCollection('O', 0x4f, new byte[] { 1, 3, 4, 1, 1, 1 });//79
            previousGenerator['P'] = new Mivoza.Pdf.NetStandard.FileCollection('P', 0x50, new byte[] { 1, 1, 1, 2, 4, 2 });//80
            previousGenerator['Q'] = new Mivoza.Pdf.NetStandard.FileCollection('Q', 0x51, new byte[] { 1, 2, 1, 1, 4, 2 });//81
            previousGenerator['R'] = new Mivoza.Pdf.NetStandard.FileCollection('R', 0x52, new byte[] { 1, 2, 1, 2, 4, 1 });//82
            previousGenerator['S'] = new Mivoza.Pdf.NetStandard.FileCollection('S', 0x53, new byte[] { 1, 1, 4, 2, 1, 2 });//83
            previousGenerator['T'] = new Mivoza.Pdf.NetStandard.FileCollection('T', 0x54, new byte[] { 1, 2, 4, 1, 1, 2 });//84
            previousGenerator['U'] = new Mivoza.Pdf.NetStandard.FileCollection('U', 0x55, new byte[] { 1, 2, 4, 2, 1, 1 });//85
            previousGenerator['V'] = new Mivoza.Pdf.NetStandard.FileCollection('V', 0x56, new byte[] { 4, 1, 1, 2, 1, 2 });//86
            previousGenerator['W'] = new Mivoza.Pdf.NetStandard.FileCollection('W', 0x57, new byte[] { 4, 2, 1, 1, 1, 2 });//87
            previousGenerator['X'] = new Mivoza.Pdf.NetStandard.FileCollection('X', 0x58, new byte[] { 4, 2, 1, 2, 1, 1 });//88
            previousGenerator['Y'] = new Mivoza.Pdf.NetStandard.FileCollection('Y', 0x59, new byte[] { 2, 1, 2, 1, 4, 1 });//89
            previousGenerator['Z'] = new Mivoza.Pdf.NetStandard.FileCollection('Z', 0x5a, new byte[] { 2, 1, 4, 1, 2, 1 });//90
            previousGenerator['['] = new Mivoza.Pdf.NetStandard.FileCollection('[', 0x5b, new byte[] { 4, 1, 2, 1, 2, 1 });//91
            previousGenerator['\\'] = new Mivoza.Pdf.NetStandard.FileCollection('\\', 0x5c, new byte[] { 1, 1, 1, 1, 4, 3 });//92
            previousGenerator[']'] = new Mivoza.Pdf.NetStandard.FileCollection(']', 0x5d, new byte[] { 1, 1, 1, 3, 4, 1 });//93
            previousGenerator['^'] = new Mivoza.Pdf.NetStandard.FileCollection('^', 0x5e, new byte[] { 1, 3, 1, 1, 4, 1 });//94
            previousGenerator['_'] = new Mivoza.Pdf.NetStandard.FileCollection('_', 0x5f, new byte[] { 1, 1, 4, 1, 1, 3 });//95
            previousGenerator['`'] = new Mivoza.Pdf.NetStandard.FileCollection('`', 0x60, new byte[] { 1, 1, 4, 3, 1, 1 });//96
            previousGenerator['a'] = new Mivoza.Pdf.NetStandard.FileCollection('a', 0x61, new byte[] { 4, 1, 1, 1, 1, 3 });//97
            previousGenerator['b'] = new Mivoza.Pdf.NetStandard.FileCollection('b', 0x62, new byte[] { 4, 1, 1, 3, 1, 1 });//98
            previousGenerator['c'] = new Mivoza.Pdf.NetStandard.FileCollection('c', 0x63, new byte[] { 1, 1, 3, 1, 4, 1 });//99
            // These three keys are not in numeric order of their numbers (0x66, 0x65, 0x64). A
            // lookup by key does not depend on the order of these assignments.
            previousGenerator['ð'] = new Mivoza.Pdf.NetStandard.FileCollection('ð', 0x66, new byte[] { 4, 1, 1, 1, 3, 1 });//102
            previousGenerator['ú'] = new Mivoza.Pdf.NetStandard.FileCollection('ú', 0x65, new byte[] { 3, 1, 1, 1, 4, 1 });//101
            previousGenerator['û'] = new Mivoza.Pdf.NetStandard.FileCollection('û', 0x64, new byte[] { 1, 1, 4, 1, 3, 1 });//100
            // The start key set in startSymbol above; the checksum begins from this entry's Value.
            previousGenerator['þ'] = new Mivoza.Pdf.NetStandard.FileCollection('þ', 0x69, new byte[] { 2, 1, 1, 2, 3, 2 });//105
            // The only entry built with -1 and with a seven-element array; every other entry has
            // six elements.
            previousGenerator['ÿ'] = new Mivoza.Pdf.NetStandard.FileCollection('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });//stop
        }

        /// <summary>
        /// Retrieves the checksum characters for the barcode.
        /// </summary>
        /// <returns>Checksum characters.</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            // When enableCheckSum is false, no sum is computed and the method returns null instead
            // of an empty array.
            if (this.enableCheckSum)
            {
                // Reading the start entry first makes its Value the base of the sum with weight
                // one, ahead of every data symbol.
                var fileCollection = this.previousGenerator[this.startSymbol];
                int currentPosition = fileCollection.Value;
                // the symbols as encoded (digits padded to pairs, FNC1 on its own)
                string data = this.GetDataToEncode(this.GetDataForChecksum());

                // The loop index i is zero-based, so the weight i + 1 gives the first packed
                // symbol weight 1, the second weight 2, and so on.
                for (int i = 0; i < data.Length; i++)
                {
                    fileCollection = this.previousGenerator[data[i]];

                    // A lookup that yields null adds nothing to the sum, but i still advances, so
                    // the symbols after it keep their positional weights.
                    if (fileCollection != null)
                    {
                        currentPosition += fileCollection.Value * (i + 1);
                    }
                }

                // Reduces the weighted sum to the range 0–102. In the example, 185 % 103 = 82, and
                // the sum cannot be negative, since every Value in the table except the one built
                // with -1 is non-negative.
                currentPosition %= 103;

                // get character
                char checkSumSymbol = GetSymbolByValue(currentPosition);
                return new char[] { checkSumSymbol };
            }

            // Null, not an empty array, signals that checksums are disabled.
            return null;
        }

        /// <summary>
        /// Gets the data for checksum calculation.
        /// </summary>
        /// <returns>Data for checksum calculation.</returns>
        protected internal virtual string GetDataForChecksum()
        {
            // Subclasses can override this to change which text the checksum is computed over. The
            // result still goes through GetDataToEncode, so it must be in the same digit-and-'ð'
            // form as the barcode data.
            return data;
        }

        /// <summary>
        /// Gets the data that will be encoded in the barcode.
        /// </summary>
        /// <param name="originalData"> The original data. </param>
        /// <returns>The data that will be encoded in the barcode.</returns>
        protected override string GetDataToEncode(string originalData)
        {
            // Collects one char per digit pair plus one char per 'ð'. The output is roughly half
            // the length of the input.
            StringBuilder encodeData = new StringBuilder();
            string code128CData = originalData;

            // Counts only the digits, ignoring 'ð', because pairs are formed from digits. A null
            // originalData throws here when Replace is called, while an empty string gives an even
            // count and an empty result.
            if (originalData.Replace("ð", string.Empty).Length % 2 == 1)
            {
                // A leading zero makes the digit count even without changing the numeric value.
                // For example, "123" becomes "0123", which packs into the two chars with codes 1
                // and 23.
                code128CData = "0" + code128CData;
            }

            // Steps two characters at a time for digit pairs. The 'ð' branch below takes back one
            // of those steps.
            for (int i = 0; i < code128CData.Length; i += 2)
            {
                // A 'ð' is copied through as its own symbol instead of being paired with the next
                // character.
                if (code128CData[i] == 'ð')
                {
                    // The post-decrement appends the 'ð' at index i and then lowers i by one, so
                    // after the loop's += 2 the scan resumes just past it. For "12ð34", i goes 0,
                    // 2, 3, giving the codes 12, then 'ð', then 34.
                    encodeData.Append(code128CData[i--]);
                    continue;
                }

                // Two decimal digits parse to a number from 0 to 99. Casting it to char yields the
                // key '\0' through 'c' that the table in Initialize holds for that pair.
                char encodeChar = (char)int.Parse(code128CData.Substring(i, 2));
                encodeData.Append(encodeChar);
            }

            // GetCheckSumSymbols runs this same method over the checksum text, so any change to
            // the packing here also changes which symbols are weighted and summed there.
            return encodeData.ToString();
        }
    }
}
