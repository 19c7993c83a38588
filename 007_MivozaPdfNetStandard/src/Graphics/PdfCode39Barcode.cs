using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Code 39 barcode: digits, upper-case letters and "-. $/+%", framed by '*', with an optional modulo 43 check character.
    /// Each character has 5 bars and 4 spaces, 3 of them wide.
    /// </summary>
    public class PdfCode39Barcode : Pdf1DBarcode
    {
        /// <summary>
        /// Width of a wide bar or space, in narrow ones.
        /// </summary>
        protected double wideToNarrowRatio = 3;

        /// <summary>
        /// Creates a Code 39 barcode.
        /// </summary>
        public PdfCode39Barcode() : base() { }

        /// <summary>
        /// Creates a Code 39 barcode for the given data.
        /// </summary>
        /// <param name="data">The data to encode.</param>
        public PdfCode39Barcode(string data) : base(data) { }

        /// <summary>
        /// Gets or sets the width of the wide elements, in narrow ones (2 to 3; default 3).
        /// </summary>
        public double WideToNarrowRatio
        {
            get { return wideToNarrowRatio; }
            set { wideToNarrowRatio = value; }
        }

        protected override void Initialize()
        {
            startSymbol = '*';
            stopSymbol = '*';
            wideToNarrowRatio = 3;
            allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

            // bars and spaces: 1 = narrow, 3 = wide (drawn wideToNarrowRatio wide)
            previousGenerator['0'] = new FileCollection('0', 0, new byte[] { 1, 1, 1, 3, 3, 1, 3, 1, 1 });
            previousGenerator['1'] = new FileCollection('1', 1, new byte[] { 3, 1, 1, 3, 1, 1, 1, 1, 3 });
            previousGenerator['2'] = new FileCollection('2', 2, new byte[] { 1, 1, 3, 3, 1, 1, 1, 1, 3 });
            previousGenerator['3'] = new FileCollection('3', 3, new byte[] { 3, 1, 3, 3, 1, 1, 1, 1, 1 });
            previousGenerator['4'] = new FileCollection('4', 4, new byte[] { 1, 1, 1, 3, 3, 1, 1, 1, 3 });
            previousGenerator['5'] = new FileCollection('5', 5, new byte[] { 3, 1, 1, 3, 3, 1, 1, 1, 1 });
            previousGenerator['6'] = new FileCollection('6', 6, new byte[] { 1, 1, 3, 3, 3, 1, 1, 1, 1 });
            previousGenerator['7'] = new FileCollection('7', 7, new byte[] { 1, 1, 1, 3, 1, 1, 3, 1, 3 });
            previousGenerator['8'] = new FileCollection('8', 8, new byte[] { 3, 1, 1, 3, 1, 1, 3, 1, 1 });
            previousGenerator['9'] = new FileCollection('9', 9, new byte[] { 1, 1, 3, 3, 1, 1, 3, 1, 1 });
            previousGenerator['A'] = new FileCollection('A', 10, new byte[] { 3, 1, 1, 1, 1, 3, 1, 1, 3 });
            previousGenerator['B'] = new FileCollection('B', 11, new byte[] { 1, 1, 3, 1, 1, 3, 1, 1, 3 });
            previousGenerator['C'] = new FileCollection('C', 12, new byte[] { 3, 1, 3, 1, 1, 3, 1, 1, 1 });
            previousGenerator['D'] = new FileCollection('D', 13, new byte[] { 1, 1, 1, 1, 3, 3, 1, 1, 3 });
            previousGenerator['E'] = new FileCollection('E', 14, new byte[] { 3, 1, 1, 1, 3, 3, 1, 1, 1 });
            previousGenerator['F'] = new FileCollection('F', 15, new byte[] { 1, 1, 3, 1, 3, 3, 1, 1, 1 });
            previousGenerator['G'] = new FileCollection('G', 16, new byte[] { 1, 1, 1, 1, 1, 3, 3, 1, 3 });
            previousGenerator['H'] = new FileCollection('H', 17, new byte[] { 3, 1, 1, 1, 1, 3, 3, 1, 1 });
            previousGenerator['I'] = new FileCollection('I', 18, new byte[] { 1, 1, 3, 1, 1, 3, 3, 1, 1 });
            previousGenerator['J'] = new FileCollection('J', 19, new byte[] { 1, 1, 1, 1, 3, 3, 3, 1, 1 });
            previousGenerator['K'] = new FileCollection('K', 20, new byte[] { 3, 1, 1, 1, 1, 1, 1, 3, 3 });
            previousGenerator['L'] = new FileCollection('L', 21, new byte[] { 1, 1, 3, 1, 1, 1, 1, 3, 3 });
            previousGenerator['M'] = new FileCollection('M', 22, new byte[] { 3, 1, 3, 1, 1, 1, 1, 3, 1 });
            previousGenerator['N'] = new FileCollection('N', 23, new byte[] { 1, 1, 1, 1, 3, 1, 1, 3, 3 });
            previousGenerator['O'] = new FileCollection('O', 24, new byte[] { 3, 1, 1, 1, 3, 1, 1, 3, 1 });
            previousGenerator['P'] = new FileCollection('P', 25, new byte[] { 1, 1, 3, 1, 3, 1, 1, 3, 1 });
            previousGenerator['Q'] = new FileCollection('Q', 26, new byte[] { 1, 1, 1, 1, 1, 1, 3, 3, 3 });
            previousGenerator['R'] = new FileCollection('R', 27, new byte[] { 3, 1, 1, 1, 1, 1, 3, 3, 1 });
            previousGenerator['S'] = new FileCollection('S', 28, new byte[] { 1, 1, 3, 1, 1, 1, 3, 3, 1 });
            previousGenerator['T'] = new FileCollection('T', 29, new byte[] { 1, 1, 1, 1, 3, 1, 3, 3, 1 });
            previousGenerator['U'] = new FileCollection('U', 30, new byte[] { 3, 3, 1, 1, 1, 1, 1, 1, 3 });
            previousGenerator['V'] = new FileCollection('V', 31, new byte[] { 1, 3, 3, 1, 1, 1, 1, 1, 3 });
            previousGenerator['W'] = new FileCollection('W', 32, new byte[] { 3, 3, 3, 1, 1, 1, 1, 1, 1 });
            previousGenerator['X'] = new FileCollection('X', 33, new byte[] { 1, 3, 1, 1, 3, 1, 1, 1, 3 });
            previousGenerator['Y'] = new FileCollection('Y', 34, new byte[] { 3, 3, 1, 1, 3, 1, 1, 1, 1 });
            previousGenerator['Z'] = new FileCollection('Z', 35, new byte[] { 1, 3, 3, 1, 3, 1, 1, 1, 1 });
            previousGenerator['-'] = new FileCollection('-', 36, new byte[] { 1, 3, 1, 1, 1, 1, 3, 1, 3 });
            previousGenerator['.'] = new FileCollection('.', 37, new byte[] { 3, 3, 1, 1, 1, 1, 3, 1, 1 });
            previousGenerator[' '] = new FileCollection(' ', 38, new byte[] { 1, 3, 3, 1, 1, 1, 3, 1, 1 });
            previousGenerator['$'] = new FileCollection('$', 39, new byte[] { 1, 3, 1, 3, 1, 3, 1, 1, 1 });
            previousGenerator['/'] = new FileCollection('/', 40, new byte[] { 1, 3, 1, 3, 1, 1, 1, 3, 1 });
            previousGenerator['+'] = new FileCollection('+', 41, new byte[] { 1, 3, 1, 1, 1, 3, 1, 3, 1 });
            previousGenerator['%'] = new FileCollection('%', 42, new byte[] { 1, 1, 1, 3, 1, 3, 1, 3, 1 });
            previousGenerator['*'] = new FileCollection('*', 0, new byte[] { 1, 3, 1, 1, 3, 1, 3, 1, 1 });
        }

        /// <summary>
        /// Returns the modulo 43 check character when check sums are enabled.
        /// </summary>
        protected internal override char[] GetCheckSumSymbols()
        {
            if (!enableCheckSum || data == null)
            {
                return null;
            }

            string dataToEncode = GetDataToEncode(data);
            int sum = 0;
            for (int i = 0; i < dataToEncode.Length; i++)
            {
                FileCollection character;
                if (previousGenerator.TryGetValue(dataToEncode[i], out character))
                {
                    sum += character.Value;
                }
            }

            char symbol = GetSymbolByValue(sum % 43);
            return symbol == '\0' ? null : new char[] { symbol };
        }

        internal override double GetCharacterSize(char symbol)
        {
            FileCollection character;
            if (!previousGenerator.TryGetValue(symbol, out character) || character == null)
            {
                return 0;
            }

            return character.GetTotalSize(wideToNarrowRatio);
        }

        internal override double RenderCharacter(char symbol, double offset, double barTop, double barHeight, double barWidth)
        {
            FileCollection character;
            previousGenerator.TryGetValue(symbol, out character);

            double startOffset = offset;
            offset = left + offset;

            if (character != null)
            {
                for (int index = 0; index < character.Bars.Length; index++)
                {
                    double elementWidth = (character.Bars[index] > 1 ? wideToNarrowRatio : 1) * barWidth;
                    if (index % 2 == 0 && elementWidth - barWidthReduction > 0)
                    {
                        outputAvailable.FillRectangle(offset + barWidthReduction / 2, barTop, elementWidth - barWidthReduction, barHeight, barColor);
                    }

                    offset += elementWidth;
                }
            }

            return offset - left - startOffset;
        }
    }
}
