using System;
using System.Text;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// UPC-E barcode. This class does not inherit any information from <see cref="T:Mivoza.Pdf.Graphics.PdfUpcaBarcode" />.
    /// </summary>
    public class PdfUpceBarcode : PdfEanBarcode
    {
        /// <summary>
        /// Pattern array.
        /// </summary>
        private byte[][] parityPatterns;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Graphics.PdfUpceBarcode" /> class.
        /// </summary>
        public PdfUpceBarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Graphics.PdfUpceBarcode" /> class.
        /// </summary>
        /// <param name="data">Barcode data.</param>
        public PdfUpceBarcode(string data) : base(data)
        {
        }

        /// <summary>
        /// Initiazes barcode object.
        /// </summary>
        protected override void Initialize()
        {
            // Base setup runs first so that the UPC-E values set below take effect over its
            // defaults.
            base.Initialize();
            this.separateCheckDigit = true;
            this.splitData = false;
            // Seven characters: the number-system digit followed by the six digits that are drawn
            // as symbols.
            this.requiredLength = new int[]
            {
                7
            };
            // Rows 0–9 serve number system 0 and rows 10–19 number system 1, indexed by the check
            // digit. Each of the six entries adds 0 or 16 to the symbol code of the digit at that
            // position.
            this.parityPatterns = new byte[20][];
            this.parityPatterns[0] = new byte[] { 16, 16, 16, 0, 0, 0 };
            this.parityPatterns[1] = new byte[] { 16, 16, 0, 16, 0, 0 };
            this.parityPatterns[2] = new byte[] { 16, 16, 0, 0, 16, 0 };
            this.parityPatterns[3] = new byte[] { 16, 16, 0, 0, 0, 16 };
            this.parityPatterns[4] = new byte[] { 16, 0, 16, 16, 0, 0 };
            this.parityPatterns[5] = new byte[] { 16, 0, 0, 16, 16, 0 };
            this.parityPatterns[6] = new byte[] { 16, 0, 0, 0, 16, 16 };
            this.parityPatterns[7] = new byte[] { 16, 0, 16, 0, 16, 0 };
            this.parityPatterns[8] = new byte[] { 16, 0, 16, 0, 0, 16 };
            this.parityPatterns[9] = new byte[] { 16, 0, 0, 16, 0, 16 };
            this.parityPatterns[10] = new byte[] { 0, 0, 0, 16, 16, 16 };
            this.parityPatterns[11] = new byte[] { 0, 0, 16, 0, 16, 16 };
            this.parityPatterns[12] = new byte[] { 0, 0, 16, 16, 0, 16 };
            this.parityPatterns[13] = new byte[] { 0, 0, 16, 16, 16, 0 };
            this.parityPatterns[14] = new byte[] { 0, 16, 0, 0, 16, 16 };
            this.parityPatterns[15] = new byte[] { 0, 16, 16, 0, 0, 16 };
            this.parityPatterns[16] = new byte[] { 0, 16, 16, 16, 0, 0 };
            this.parityPatterns[17] = new byte[] { 0, 16, 0, 16, 0, 16 };
            this.parityPatterns[18] = new byte[] { 0, 16, 0, 16, 16, 0 };
            this.parityPatterns[19] = new byte[] { 0, 16, 16, 0, 16, 0 };
            this.previousGenerator['\u00FF'] = new FileCollection('\u00FF', 0, new byte[]
            {
                0,
                1,
                1,
                1,
                1,
                1,
                1
            });
        }

        /// <summary>
        /// Gets barcode text
        /// </summary>
        /// <returns>Returns barcode text</returns>
        protected override string GetBarcodeText()
        {
            // The check symbol is computed from the 11-digit UPC-A expansion. For example,
            // "0123456" expands to "01234500006". The text is the seven input characters plus that
            // symbol.
            string data = this.ExpandToUpca(this.data);
            string s = new string(this.GetCheckSumSymbols(data));
            return this.data + s;
        }

        /// <summary>
        /// Gets barcode symbols
        /// </summary>
        /// <returns>Returns barcode symbols</returns>
        protected override string GetBarcodeSymbols()
        {
            string text = (this.startSymbol != '\0' && this.showStartStopCharacters) ? new string(this.startSymbol, 1) : "";
            string text2 = (this.stopSymbol != '\0' && this.showStartStopCharacters) ? new string(this.stopSymbol, 1) : "";
            // The first character is skipped because the number system is carried only by the
            // parity row, not by a symbol of its own.
            return text + this.GetDataToEncode(this.data.Substring(1)) + text2;
        }

        /// <summary>
        /// Converts the specified data to a form that can be used by the barcode generator.
        /// </summary>
        /// <param name="originalData">Specified data.</param>
        /// <returns>Generator compatible data.</returns>
        protected override string GetDataToEncode(string originalData)
        {
            StringBuilder stringBuilder = new StringBuilder();
            string data = this.ExpandToUpca(this.data);
            // Parity is taken from this.data, not from originalData, so originalData must be the
            // six digits after the number system. A seventh digit would index past the six-entry
            // pattern row.
            int checkDigit = this.GetCheckSumSymbols(data)[0] - '0';
            // Number system '0' picks rows 0–9 and anything else picks rows 10–19. For example,
            // system 1 with check digit 5 uses row 15.
            checkDigit = (this.data[0] == '0') ? checkDigit : (checkDigit + 10);
            byte[] array = this.parityPatterns[checkDigit];
            for (int i = 0; i < originalData.Length; i++)
            {
                // 48 is '0', so digit d becomes symbol code d or d+16.
                int num = (int)(originalData[i] - 48);
                stringBuilder.Append((char)(num + array[i]));
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Gets a string that should be used to calculate a checksum for the current barcode.
        /// </summary>
        /// <param name="upceData">Barcode text.</param>
        /// <returns>String that should be used to calculate a checksum for the current barcode.</returns>
        private string ExpandToUpca(string upceData)
        {
            string text = "";
            // The seventh character picks the expansion rule. Every branch yields ten digits,
            // eleven with the prefix. If the seventh character is not a digit, only the first
            // character is returned.
            if (upceData[6] == '0' || upceData[6] == '1' || upceData[6] == '2')
            {
                text = upceData.Substring(1, 2) + upceData.Substring(6, 1) + "0000" + upceData.Substring(3, 3);
            }
            if (upceData[6] == '3')
            {
                // For example, "0123453" gives "01230000045".
                text = upceData.Substring(1, 3) + "00000" + upceData.Substring(4, 2);
            }
            if (upceData[6] == '4')
            {
                text = upceData.Substring(1, 4) + "00000" + upceData.Substring(5, 1);
            }
            if (upceData[6] == '5' || upceData[6] == '6' || upceData[6] == '7' || upceData[6] == '8' || upceData[6] == '9')
            {
                text = upceData.Substring(1, 5) + "0000" + upceData.Substring(6, 1);
            }
            return upceData.Substring(0, 1) + text;
        }

        /// <summary>
        /// Validates barcode text.
        /// </summary>
        /// <param name="rawData">Raw data.</param>
        /// <returns>True if barcode text is valid, false if barcode text is not valid.</returns>
        protected internal override bool ValidateData(string rawData)
        {
            bool flag = base.ValidateData(rawData);
            if (flag)
            {
                // Only number systems 0 and 1 have parity rows. rawData[0] is read only after base
                // validation succeeds.
                if (rawData[0] != '0' && rawData[0] != '1')
                {
                    flag = false;
                }
            }
            return flag;
        }
    }
}
