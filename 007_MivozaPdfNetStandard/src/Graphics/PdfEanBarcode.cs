/*
 * Draws digit-only linear barcodes into PDF output. GetBarcodeText builds the visible text from
 * the prefix, the data and a check digit weighted 3 and 1. GetDataToEncode turns that text into
 * pattern keys, using a parity row chosen by its first character, and GetBarcodeSymbols wraps the
 * keys in start and stop keys. Each key is looked up in previousGenerator and painted as
 * alternating bars and spaces by RenderCharacter. Render either hands off to the base renderer,
 * or, for embedded text positions, draws the bars itself and places the first digit, the digit
 * groups and the check digit around them. An optional 2- or 5-digit supplement is encoded, sized
 * and drawn to the right of the main symbol; all of this relies on the tables that Initialize
 * fills.
 */
using System.Text;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents EAN barcode.
    /// </summary>
    public abstract class PdfEanBarcode : Pdf1DBarcode
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PdfEanBarcode class.
        /// </summary>
        public PdfEanBarcode()
        {
            // Both constructors reset only these two private fields; the symbol tables and
            // defaults come from Initialize.
            barWidthAdjustment = 0;
            firstDigitOnSameBaseline = false;

        }

        /// <summary>
        /// Initializes a new instance of the PdfEanBarcode class.
        /// </summary>
        public PdfEanBarcode(string data)
            : base(data)
        {
            barWidthAdjustment = 0;
            firstDigitOnSameBaseline = false;
        }

        #endregion

        // Fields
        private bool firstDigitOnSameBaseline;
        /// <summary>
        /// Extra width, in X-dimension units, that RenderCharacter adds to or removes from the bars
        /// of a fixed set of symbols. It is only ever assigned 0 here.
        /// </summary>
        private double barWidthAdjustment;
        /// <summary>
        /// Module count per encoded digit; Render multiplies it by xDimension and a digit count to
        /// size the boxes for the digit text.
        /// </summary>
        private int symbolModules;
        /// <summary>
        /// Blank space between the main symbol and the supplement, in X-dimension units.
        /// </summary>
        private double supplementGap;
        /// <summary>
        /// Ten rows indexed by the first digit of the text. Each entry is 0 or 16 and is added to
        /// the char code of one following digit, so that digit selects between the key families
        /// '\0'..'\t' and '\x0010'..'\x0019'.
        /// </summary>
        private byte[][] parityPatterns;
        /// <summary>
        /// Four rows indexed by the 2-digit supplement value modulo 4; each entry offsets one
        /// supplement digit by 0 or 16.
        /// </summary>
        private byte[][] supplement2Parity;
        /// <summary>
        /// Ten rows indexed by the 5-digit supplement checksum computed in GetSupplementParity.
        /// </summary>
        private byte[][] supplement5Parity;
        /// <summary>
        /// When true, the check digit is measured and drawn as its own text to the right of the
        /// bars, and is cut from the grouped text.
        /// </summary>
        protected bool separateCheckDigit;
        /// <summary>
        /// When true, the embedded text is drawn as two groups, and the symbol at index Length / 2
        /// is drawn at full height like the guards.
        /// </summary>
        protected bool splitData;
        /// <summary>
        /// Number of encoded digits per text group; it sets each group box to symbolModules *
        /// groupEncodeCount modules.
        /// </summary>
        protected int groupEncodeCount;
        /// <summary>
        /// Number of text characters placed in the left group; the right group takes everything
        /// after it.
        /// </summary>
        protected int groupDisplayCount;
        protected char middleSymbol;
        protected string supplement;
        protected double supplementYDimension;
        protected PdfBarcodeTextPosition supplementTextPosition;



        #region Properties

        /// <summary>
        /// Gets or sets indicator that first digit of barcode should be on same baseline as rest of barcode.
        /// </summary>
        public bool FirstDigitOnSameBaseline
        {
            get
            {
                return firstDigitOnSameBaseline;
            }
            set
            {
                this.firstDigitOnSameBaseline = value;
            }
        }

        /// <summary>
        /// Gets or sets supplement string.
        /// </summary>
        public string Supplement
        {
            get { return this.supplement; }
            set
            {
                // Null or empty clears the supplement, and then no supplement is measured or
                // drawn.
                if (value != null)
                {
                    if (value.Length > 0)
                    {
                        // Characters are checked before the length, so a 3-character value with a
                        // letter in it reports invalid characters rather than a wrong length.
                        for (int i = 0; i < value.Length; i++)
                        {
                            if (this.allowedSymbols.IndexOf(value[i]) == -1)
                            {
                                throw new System.ArgumentOutOfRangeException("Supplement", "Invalid characters in data supplement");
                            }
                        }

                        // Only 2 or 5 digits are accepted, because GetSupplementSymbols picks its
                        // parity table from exactly these two lengths.
                        if (value.Length != 2 && value.Length != 5)
                        {
                            throw new System.ArgumentOutOfRangeException("Supplement", "Supplement allows only 2 or 5 digits.");
                        }
                    }
                }

                supplement = value;
            }
        }


        /// <summary>
        /// Gets or sets the supplement text position.
        /// </summary>
        public PdfBarcodeTextPosition SupplementTextPosition
        {
            get { return supplementTextPosition; }
            set { this.supplementTextPosition = value; }
        }

        /// <summary>
        /// Gets or sets the supplement height (using Y dimension property).
        /// </summary>
        public double SupplementYDimension
        {
            get
            {
                return this.supplementYDimension;
            }
            set
            {
                // Zero or negative heights are rejected; this value is used directly as the height
                // of the supplement bars.
                if (value <= 0)
                {
                    throw new System.ArgumentOutOfRangeException("SupplementYDimension",
                        "SupplementYDimension can not be less than or equal to zero.");
                }

                this.supplementYDimension = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes new instance of the PdfEanBarcode class.
        /// </summary>
        protected override void Initialize()
        {
            // Sets the class defaults: a check digit that is computed and shown, text embedded at
            // the bottom, supplement text on top, and no gap between characters.
            this.symbolModules = 7;
            this.supplementGap = 10;
            this.font.Size = 8;
            // These three chars are not digits, so they cannot collide with data; they exist only
            // as keys for the start, middle and stop patterns registered below.
            this.startSymbol = 'ý';
            this.middleSymbol = 'þ';
            this.stopSymbol = 'ÿ';
            this.allowedSymbols = "0123456789";
            this.intercharacterGapSize = 0;
            this.enableCheckSum = true;
            this.showCheckSum = true;
            this.barcodeTextPosition = PdfBarcodeTextPosition.BottomEmbedded;
            this.supplementTextPosition = PdfBarcodeTextPosition.Top;

            // First digit parity patterns
            this.parityPatterns = new byte[][]
            {
                new byte[]{0,0,0,      0,0,0},	//O
			    new byte[]{0,0,16,     0,16,16},//1
			    new byte[]{0,0,16,     16,0,16},//2
			    new byte[]{0,0,16,     16,16,0},//3
			    new byte[]{0,16,0,     0,16,16},//4
			    new byte[]{0,16,16,     0,0,16},//5
			    new byte[]{0,16,16,     16,0,0},//6
			    new byte[]{0,16,0,     16,0,16},//7
			    new byte[]{0,16,0,     16,16,0},//8
			    new byte[]{0,16,16,     0,16,0}//9
            };

            // Supplement 2
            this.supplement2Parity = new byte[][]
            {
                new byte[]{0,0},		//0
			    new byte[]{0,16},			//1
			    new byte[]{16,0},			//2
			    new byte[]{16,16}			//3
            };

            // Supplement 5
            this.supplement5Parity = new byte[][]
            {
                new byte[]{16,16,0,0,0},     //0
			    new byte[]{16,0,16,0,0},     //1
			    new byte[]{16,0,0,16,0},     //2
			    new byte[]{16,0,0,0,16},     //3
			    new byte[]{0,16,16,0,0},     //4
			    new byte[]{0,0,16,16,0},     //5
			    new byte[]{0,0,0,16,16},     //6
			    new byte[]{0,16,0,16,0},     //7
			    new byte[]{0,16,0,0,16},     //8
			    new byte[]{0,0,16,0,16}      //9
            };


            // Keys '\0'..'\t' and '\x0010'..'\x0019' are digits offset by 0 or 16 through a parity
            // row; each carries its digit value as the second argument.
            this.previousGenerator['\0'] = new FileCollection('\0', 0, new byte[] { 0, 3, 2, 1, 1 });
            this.previousGenerator['\x0001'] = new FileCollection('\x0001', 1, new byte[] { 0, 2, 2, 2, 1 });
            this.previousGenerator['\x0002'] = new FileCollection('\x0002', 2, new byte[] { 0, 2, 1, 2, 2 });
            this.previousGenerator['\x0003'] = new FileCollection('\x0003', 3, new byte[] { 0, 1, 4, 1, 1 });
            this.previousGenerator['\x0004'] = new FileCollection('\x0004', 4, new byte[] { 0, 1, 1, 3, 2 });
            this.previousGenerator['\x0005'] = new FileCollection('\x0005', 5, new byte[] { 0, 1, 2, 3, 1 });
            this.previousGenerator['\x0006'] = new FileCollection('\x0006', 6, new byte[] { 0, 1, 1, 1, 4 });
            this.previousGenerator['\a'] = new FileCollection('\a', 7, new byte[] { 0, 1, 3, 1, 2 });
            this.previousGenerator['\b'] = new FileCollection('\b', 8, new byte[] { 0, 1, 2, 1, 3 });
            this.previousGenerator['\t'] = new FileCollection('\t', 9, new byte[] { 0, 3, 1, 1, 2 });
            this.previousGenerator['\x0010'] = new FileCollection('\x0010', 0, new byte[] { 0, 1, 1, 2, 3 });
            this.previousGenerator['\x0011'] = new FileCollection('\x0011', 1, new byte[] { 0, 1, 2, 2, 2 });
            this.previousGenerator['\x0012'] = new FileCollection('\x0012', 2, new byte[] { 0, 2, 2, 1, 2 });
            this.previousGenerator['\x0013'] = new FileCollection('\x0013', 3, new byte[] { 0, 1, 1, 4, 1 });
            this.previousGenerator['\x0014'] = new FileCollection('\x0014', 4, new byte[] { 0, 2, 3, 1, 1 });
            this.previousGenerator['\x0015'] = new FileCollection('\x0015', 5, new byte[] { 0, 1, 3, 2, 1 });
            this.previousGenerator['\x0016'] = new FileCollection('\x0016', 6, new byte[] { 0, 4, 1, 1, 1 });
            this.previousGenerator['\x0017'] = new FileCollection('\x0017', 7, new byte[] { 0, 2, 1, 3, 1 });
            this.previousGenerator['\x0018'] = new FileCollection('\x0018', 8, new byte[] { 0, 3, 1, 2, 1 });
            this.previousGenerator['\x0019'] = new FileCollection('\x0019', 9, new byte[] { 0, 2, 1, 1, 3 });
            // Plain digit keys '0'..'9' are used for every character after the middle symbol,
            // which GetDataToEncode appends without an offset.
            this.previousGenerator['0'] = new FileCollection('0', 0, new byte[] { 3, 2, 1, 1 });
            this.previousGenerator['1'] = new FileCollection('1', 1, new byte[] { 2, 2, 2, 1 });
            this.previousGenerator['2'] = new FileCollection('2', 2, new byte[] { 2, 1, 2, 2 });
            this.previousGenerator['3'] = new FileCollection('3', 3, new byte[] { 1, 4, 1, 1 });
            this.previousGenerator['4'] = new FileCollection('4', 4, new byte[] { 1, 1, 3, 2 });
            this.previousGenerator['5'] = new FileCollection('5', 5, new byte[] { 1, 2, 3, 1 });
            this.previousGenerator['6'] = new FileCollection('6', 6, new byte[] { 1, 1, 1, 4 });
            this.previousGenerator['7'] = new FileCollection('7', 7, new byte[] { 1, 3, 1, 2 });
            this.previousGenerator['8'] = new FileCollection('8', 8, new byte[] { 1, 2, 1, 3 });
            this.previousGenerator['9'] = new FileCollection('9', 9, new byte[] { 3, 1, 1, 2 });
            // 'ð' opens the supplement and 'ñ' separates its digits, as emitted by
            // GetSupplementSymbols.
            this.previousGenerator['ð'] = new FileCollection('ð', 0, new byte[] { 1, 1, 2 });
            this.previousGenerator['ñ'] = new FileCollection('ñ', 1, new byte[] { 0, 1, 1 });
            // Start, middle and stop patterns for the keys set above. The middle pattern begins
            // with a 0 entry, so RenderCharacter starts it with a space.
            this.previousGenerator['ý'] = new FileCollection('ý', 0, new byte[] { 1, 1, 1 });
            this.previousGenerator['þ'] = new FileCollection('þ', 0, new byte[] { 0, 1, 1, 1, 1, 1 });
            this.previousGenerator['ÿ'] = new FileCollection('ÿ', 0, new byte[] { 1, 1, 1 });
        }







        /// <summary>
        /// Gets first digit.
        /// </summary>
        /// <returns>First digit.</returns>
        protected virtual string GetFirstDigit()
        {
            // The first character of the full text, including any prefix, is drawn outside the
            // bars in embedded mode; subclasses may override this and return an empty string to
            // suppress it.
            return GetBarcodeText().Substring(0, 1);
        }

        /// <summary>
        /// Calculates actual barcode width.
        /// </summary>
        /// <returns>Actual barcode width.</returns>
        protected override double GetActualWidth()
        {
            // The base width covers only the bars. Embedded text and the supplement need extra
            // room, which is added below.
            double actualWidth = base.GetActualWidth();

            // Only the embedded positions put digits beside the bars; Top and Bottom text stays
            // within the bar width.
            if ((barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded) ||
                (barcodeTextPosition == PdfBarcodeTextPosition.BottomEmbedded))
            {
                string firstDigit = GetFirstDigit();

                if (firstDigit.Length > 0)
                {
                    actualWidth += this.font.GetTextWidth(firstDigit);
                }

                // The right side gets room either for the separately drawn check digit, or for a
                // second first-digit width when the check digit is not drawn separately.
                if (separateCheckDigit == true)
                {
                    char[] checkSumSymbols = GetCheckSumSymbols();

                    StringBuilder checkSumString = new StringBuilder();
                    for (int i = 0; i < checkSumSymbols.Length; i++)
                    {
                        checkSumString.Append(checkSumSymbols[i]);
                    }

                    actualWidth += this.font.GetTextWidth(checkSumString.ToString());
                }
                else
                {
                    if (firstDigit.Length > 0)
                    {
                        actualWidth += this.font.GetTextWidth(firstDigit);
                    }
                }
            }

            // Adds 0 when there is no supplement.
            actualWidth += GetSupplementWidth();

            return actualWidth;
        }

        /// <summary>
        /// Calculate actual height.
        /// </summary>
        /// <returns>Actual height.</returns>
        protected override double GetActualHeight()
        {
            // Starts from the bar height plus the EnableLine and ViewBookmark margins, both
            // counted in X-dimension units.
            double actualHeight = this.yDimension + (EnableLine + ViewBookmark) * this.xDimension;
            if (this.barcodeTextPosition != PdfBarcodeTextPosition.None)
            {
                double fontHeight = this.font.Size;

                // Top and Bottom text sits outside the bars and adds the full font size; embedded
                // text overlaps the shortened bars and adds only half. For example, a bar height
                // of 50, a font size of 8 and BottomEmbedded give 54 plus the margins.
                if ((this.barcodeTextPosition == PdfBarcodeTextPosition.Top) ||
                    (this.barcodeTextPosition == PdfBarcodeTextPosition.Bottom))
                {
                    actualHeight += fontHeight;
                }

                if ((this.barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded) ||
                (this.barcodeTextPosition == PdfBarcodeTextPosition.BottomEmbedded))
                {
                    actualHeight += fontHeight / 2;
                }
            }

            return actualHeight;
        }

        /// <summary>
        /// Gets checksum symbols.
        /// </summary>
        /// <returns>Array with symbols.</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            return GetCheckSumSymbols(data);
        }

        /// <summary>
        /// Calculates checksum symbols.
        /// </summary>
        /// <param name="data">Barcode data.</param>
        /// <returns>Array of symbols.</returns>
        protected char[] GetCheckSumSymbols(string data)
        {
            char[] checkCharacters = new char[1];

            // The weights run from the rightmost character: 3, 1, 3, and so on. For "12345": 5*3 +
            // 4*1 + 3*3 + 2*1 + 1*3 = 33.
            int total = 0;
            bool even = true;
            // The prefix takes part in the weighting, so the same data can yield a different digit
            // once a subclass adds a prefix.
            string toProcess = GetDataPrefix() + data;
            for (int i = toProcess.Length - 1; i >= 0; i--)
            {
                // The subtraction assumes digit characters; the Supplement setter checks them, but
                // this data is not checked here.
                int digit = toProcess[i] - '0';
                int multiplier = even ? 3 : 1;
                total += digit * multiplier;
                even = !even;
            }

            // A total that is already a multiple of 10 gives '0' rather than 10 - 0 = 10, which is
            // not a single digit.
            if (total % 10 == 0)
            {
                checkCharacters[0] = '0';
            }
            else
            {
                // Continuing the "12345" example: 33 % 10 = 3 and 10 - 3 = 7, so the check digit
                // is '7'.
                checkCharacters[0] = (char)('0' + (10 - (total % 10)));
            }

            return checkCharacters;
        }

        /// <summary>
        /// Returns complete text representation of barcode.
        /// </summary>
        /// <returns>Barcode text.</returns>
        protected override string GetBarcodeText()
        {
            char[] checkSumSymbols = null;
            string checkSumText = "";

            // With the checksum disabled, the text is just the prefix plus the data.
            if (this.enableCheckSum == true)
            {
                checkSumSymbols = GetCheckSumSymbols();

                for (int i = 0; i < checkSumSymbols.Length; i++)
                {
                    checkSumText = checkSumText + checkSumSymbols[i];
                }
            }
            // This full text feeds GetDataToEncode, the first-digit lookup and every text draw in
            // Render.
            return GetDataPrefix() + data + checkSumText;
        }

        /// <summary>
        /// Gets data prefix.
        /// </summary>
        /// <returns>Data prefix.</returns>
        protected virtual string GetDataPrefix()
        {
            return "";
        }

        /// <summary>
        /// Constructs barcode symbols.
        /// </summary>
        /// <returns>Barcode symbols.</returns>
        protected override string GetBarcodeSymbols()
        {
            // A null char or a hidden start/stop setting drops the guard key, so no pattern is
            // looked up or drawn for it.
            string startSymbol = (this.startSymbol == '\0' || this.showStartStopCharacters == false) ? "" : new string(this.startSymbol, 1);
            string stopSymbol = (this.stopSymbol == '\0' || this.showStartStopCharacters == false) ? "" : new string(this.stopSymbol, 1);

            // Actual complete data to encode
            string dataString = GetBarcodeText();
            // The full text, check digit included, is converted to pattern keys; the prefix and
            // check digit are encoded along with the data.
            string encodeData = GetDataToEncode(dataString);

            return startSymbol + encodeData + stopSymbol;
        }

        /// <summary>
        /// Gets data to encode.
        /// </summary>
        /// <param name="originalData">Original data.</param>
        /// <returns>Data, that will be rendered.</returns>
        protected override string GetDataToEncode(string originalData)
        {
            var data = new StringBuilder();

            // The first character is not encoded as bars; it only selects the parity row, and it
            // must be a digit to index the ten rows.
            int version = originalData[0] - '0';
            var guardRow = this.parityPatterns[version];

            // Splits the remaining characters into two halves. With 13 characters, length = 6, so
            // characters 1..6 go before the middle symbol and 7..12 after it. With 8 characters,
            // length = 3, and only the first three entries of the row are used.
            int length = (originalData.Length - 1) / 2;

            // Encode data
            for (int i = 1; i <= length; i++)
            {
                // The offset digit becomes a control char code between 0 and 25. For example, '3'
                // with an entry of 16 becomes '\x0013', a key registered in Initialize.
                int value = originalData[i] - '0';
                value += guardRow[i - 1];

                data.Append((char)value);
            }

            // Append middle symbol
            data.Append(this.middleSymbol);

            // Add reminder
            data.Append(originalData.Substring(length + 1));

            // The right half stays as plain '0'..'9' chars, which are themselves keys in
            // previousGenerator.
            return data.ToString();
        }

        /// <summary>
        /// Calculates supplement parity index.
        /// </summary>
        /// <returns>Supplement parity index.</returns>
        private int GetSupplementParity()
        {
            int value = 0;

            // Two digits are reduced modulo 4. For example, "34" gives 34 % 4 = 2 and picks the
            // row {16,0}.
            if (supplement.Length == 2)
            {
                value = int.Parse(supplement) % 4;
            }

            // Five digits use the weighted sum from the comment below. For "52495": (5+4+5)*3 = 42
            // and (2+9)*9 = 99, so 141 % 10 = 1.
            if (supplement.Length == 5)
            {
                // checksum = ((D1 + D3 + D5) * 3) + ((D2 + D4) * 9)
                int digit1 = supplement[0] - '0';
                int digit2 = supplement[1] - '0';
                int digit3 = supplement[2] - '0';
                int digit4 = supplement[3] - '0';
                int digit5 = supplement[4] - '0';

                int a = (digit1 + digit3 + digit5) * 3;
                int b = (digit2 + digit4) * 9;

                value = (a + b) % 10;
            }

            return value;
        }

        /// <summary>
        /// Gets supplement symbols.
        /// </summary>
        /// <returns>Supplement symbols.</returns>
        private string GetSupplementSymbols()
        {
            StringBuilder code = new StringBuilder();

            // The supplement always starts with the 'ð' pattern before its first digit.
            code.Append('ð');

            int parity = GetSupplementParity();

            // The length was limited to 2 or 5 by the setter, so anything other than 2 falls to
            // the 5-digit table.
            var guardRow = supplement.Length == 2 ? this.supplement2Parity[parity] : this.supplement5Parity[parity];
            for (int i = 0; i < supplement.Length; i++)
            {
                int data = supplement[i] - '0';
                // The row entry of 0 or 16 picks the key family. "34" with row {16,0} yields 'ð',
                // '\x0013', 'ñ', '\x0004'.
                data += guardRow[i];

                code.Append((char)data);

                // 'ñ' goes only between digits, never after the last one, so n digits produce n -
                // 1 separators.
                if (i != supplement.Length - 1)
                {
                    code.Append('ñ');
                }
            }

            return code.ToString();
        }

        /// <summary>
        /// Calculates supplement width.
        /// </summary>
        /// <returns>The supplement width.</returns>
        private double GetSupplementWidth()
        {
            double result = 0;

            // Returns 0 when there is no supplement, so callers can add the result
            // unconditionally.
            if ((this.supplement != null) && (this.supplement.Length > 0))
            {
                string barcode = GetSupplementSymbols();
                for (int i = 0; i < barcode.Length; i++)
                {
                    // Each key's pattern size at scale 1 is converted to points with xDimension.
                    FileCollection pattern = this.previousGenerator[barcode[i]];
                    result += pattern.GetTotalSize(1) * this.xDimension;
                }

                // Adds the gap before the supplement and the ExtractGroup margin after it;
                // DrawSupplement later subtracts the gap again to get the drawn width.
                result += this.supplementGap * this.xDimension + ExtractGroup * this.xDimension;
            }

            return result;
        }

        /// <summary>
        /// Performs component specific render operations.
        /// </summary>
        protected internal override void Render()
        {
            double xDim = xDimension;
            double yDim = yDimension;
            double actualHeight = GetActualHeight();
            double width = Width;
            double keywords = 0;

            // The full text is measured here; in embedded mode this width is replaced later, per
            // text group.
            string value = GetBarcodeText();
            keywords = this.font.GetTextWidth(value);
            double fontHeight = this.font.Size;

            // Non-embedded text positions use the base renderer unchanged; only the supplement is
            // added on top of it.
            if ((barcodeTextPosition != PdfBarcodeTextPosition.TopEmbedded) &&
                (barcodeTextPosition != PdfBarcodeTextPosition.BottomEmbedded))
            {
                // Draw barcode
                base.Render();

                DrawSupplement(actualHeight - (EnableLine + ViewBookmark) * xDim, fontHeight);

                return;
            }

            // The symbols are built before the width check, so an empty barcode returns before the
            // background is filled.
            string barcodeSymbols = GetBarcodeSymbols();
            if (GetBarcodeWidth() == 0)
            {
                return;
            }
            // The bars start below the top margin, which is EnableLine modules of X dimension.
            double top = previousHandler + EnableLine * xDim;

            if (backgroundColor != null)
            {
                outputAvailable.FillRectangle(left, previousHandler, width, actualHeight,
                    backgroundColor);
            }

            // From here on, actualHeight excludes both margins and is the box used for text
            // placement.
            actualHeight -= (EnableLine + ViewBookmark) * xDim;

            double firstDigitWidth = this.font.GetTextWidth(GetFirstDigit());

            double checkSummWidth = 0;
            if (separateCheckDigit == true)
            {
                char[] checkSumSymbols = GetCheckSumSymbols();

                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < checkSumSymbols.Length; i++)
                {
                    builder.Append(checkSumSymbols[i]);
                }
                checkSummWidth = this.font.GetTextWidth(builder.ToString());
            }

            // The position is relative to this.left, because RenderCharacter adds this.left
            // itself. The first digit's text width is reserved before the bars.
            double actualLeft = firstDigitWidth + AllocateQueue * xDim;
            double symbolWidth = 0;
            double embeddedFont = 0;
            double embeddedTop = 0;

            for (int i = 0; i < barcodeSymbols.Length; i++)
            {
                // Guards and, when splitData is set, the middle symbol keep their full height.
                // With 15 symbols (start, 6 digits, middle, 6 digits, stop), index 15 / 2 = 7 is
                // the middle symbol.
                if ((i == 0) || (i == barcodeSymbols.Length - 1) ||
                    ((splitData == true) && (i == barcodeSymbols.Length / 2)))
                {
                    embeddedTop = 0;
                }
                else
                {
                    embeddedTop = fontHeight / 2;
                }

                // With TopEmbedded text, every bar is pushed down by half the font height, and the
                // data bars by a further half, so the text fits above them. BottomEmbedded leaves
                // this at 0, and the shortening shows at the bottom instead.
                if (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded)
                {
                    embeddedFont = (fontHeight / 2) + embeddedTop;
                }

                // Each call returns the width it painted, which advances the next symbol so that
                // the patterns abut without gaps.
                symbolWidth = RenderCharacter(barcodeSymbols[i], actualLeft,
                    top + embeddedFont, yDim - embeddedTop, xDim);
                actualLeft += symbolWidth;
            }

            PdfStringVerticalAlign verticalAlignment = (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded) ?
                PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;

            if (firstDigitWidth > 0)
            {
                // By default the first digit is lowered by half the font height to sit beside the
                // shortened bars; FirstDigitOnSameBaseline aligns it with the full bar box
                // instead.
                double textTop = FirstDigitOnSameBaseline ? top : top + (fontHeight / 2);
                double textHeight = FirstDigitOnSameBaseline ? actualHeight : actualHeight - fontHeight;
                // Draw first digit
                outputAvailable.DrawText(GetFirstDigit(), this.font,
                           left + AllocateQueue * xDim, textTop,
                           firstDigitWidth, textHeight,
                           firstDigitWidth,
                           PdfStringHorizontalAlign.Left, verticalAlignment, textColor, null);
            }

            // An offset of three modules puts the digit text past the start pattern.
            double a3 = 3 * xDim;

            if (splitData == true)
            {
                // When the first digit is drawn outside the bars, the text groups start from the
                // second character.
                int textStart = firstDigitWidth > 0 ? 1 : 0;
                // Each group box spans the bars of its digits. For example, 6 digits * 7 modules =
                // 42 modules.
                double groupTextWidth = symbolModules * xDim * groupEncodeCount;
                string value1 = value.Substring(textStart, groupDisplayCount);
                keywords = this.font.GetTextWidth(value1);

                // Draw left grouped datastring
                outputAvailable.DrawText(value1, this.font,
                    left + AllocateQueue * xDim + firstDigitWidth + a3, top,
                    groupTextWidth, actualHeight,
                    keywords,
                    verticalAlignment,
                    textColor, null);

                // The right group starts after the left group's characters. The right box is
                // placed after the left box plus two three-module offsets and one module for the
                // middle pattern.
                string value2 = value.Substring(groupDisplayCount + textStart);
                if (separateCheckDigit == true)
                {
                    // A check digit drawn separately is removed from the grouped text so that it
                    // is not drawn twice.
                    value2 = value2.Substring(0, value2.Length - 1);
                }
                keywords = this.font.GetTextWidth(value2);

                // Draw right grouped datastring
                outputAvailable.DrawText(value2, this.font,
                    left + AllocateQueue * xDim + firstDigitWidth + a3 + groupTextWidth +
                    a3 + xDim, top,
                    groupTextWidth, actualHeight,
                    keywords,
                    verticalAlignment,
                    textColor, null);
            }
            else
            {
                // Without grouping, the box spans symbolModules modules for each of
                // requiredLength[0] digits, plus three modules.
                keywords = symbolModules * xDim * requiredLength[0] + a3;
                string text = value;
                if (firstDigitWidth > 0)
                {
                    text = text.Substring(1);
                }
                if (separateCheckDigit == true)
                {
                    text = text.Substring(0, text.Length - 1);
                }
                // Draw datastring
                outputAvailable.DrawText(text, this.font,
                    left + AllocateQueue * xDim + firstDigitWidth + 1 + a3,
                    top, keywords,
                    actualHeight, keywords,
                    verticalAlignment, textColor, null);
            }

            if (separateCheckDigit == true)
            {
                PdfStringVerticalAlign checkVerticalAlignment = (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded) ?
                   PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;

                // The check digit goes just past the bar area, which is the base width minus both
                // side margins.
                double checkDigitLeft = (base.GetActualWidth() - (AllocateQueue + ExtractGroup) * xDim);

                string checkDigits = value.Substring(value.Length - 1);

                // Draw check digit
                outputAvailable.DrawText(checkDigits, this.font,
                    left + AllocateQueue * xDim + firstDigitWidth + checkDigitLeft,
                    top + fontHeight / 2, checkSummWidth,
                    actualHeight - fontHeight, checkSummWidth,
                    PdfStringHorizontalAlign.Right, checkVerticalAlignment, textColor, null);
            }

            // The supplement is vertically centred against the height given here and drawn after
            // the main text.
            DrawSupplement(actualHeight - (EnableLine + ViewBookmark) * xDim, fontHeight);
        }

        /// <summary>
        /// Draws barcode symbol.
        /// </summary>
        /// <param name="symbol">Symbol to draw.</param>
        /// <param name="left">X coordinate.</param>
        /// <param name="top">Y Coordinate.</param>
        /// <param name="height">Symbol height.</param>
        /// <param name="xDimension">X dimension.</param>
        /// <returns>Returns symbol width.</returns>
        internal override double RenderCharacter(char symbol, double left, double top,
            double height, double xDimension)
        {
            // lastColor alternates the sign of the adjustment between bar and space edges. The
            // listed symbols start with an opposite sign or a negative adjustment, so their bars
            // change width while the total advance stays balanced.
            int lastColor = 1;
            double widthAdjustment = 0;
            if (symbol == '\x0001')
            {
                widthAdjustment = this.barWidthAdjustment;
                lastColor = -1;
            }
            else if (symbol == '\x0002')
            {
                widthAdjustment = this.barWidthAdjustment;
                lastColor = -1;
            }
            else if (symbol == '\a')
            {
                widthAdjustment = -this.barWidthAdjustment;
                lastColor = 1;
            }
            else if (symbol == '\b')
            {
                widthAdjustment = -this.barWidthAdjustment;
                lastColor = 1;
            }
            else if (symbol == '1')
            {
                widthAdjustment = -this.barWidthAdjustment;
                lastColor = 1;
            }
            else if (symbol == '2')
            {
                widthAdjustment = -this.barWidthAdjustment;
                lastColor = 1;
            }
            else if (symbol == '\x0011')
            {
                widthAdjustment = -this.barWidthAdjustment;
                lastColor = 1;
            }
            else if (symbol == '\x0012')
            {
                widthAdjustment = -this.barWidthAdjustment;
                lastColor = 1;
            }
            else if (symbol == '\x0017')
            {
                widthAdjustment = this.barWidthAdjustment;
                lastColor = -1;
            }
            else if (symbol == '\x0018')
            {
                widthAdjustment = this.barWidthAdjustment;
                lastColor = -1;
            }
            else if (symbol == '7')
            {
                widthAdjustment = this.barWidthAdjustment;
                lastColor = -1;
            }
            else if (symbol == '8')
            {
                widthAdjustment = this.barWidthAdjustment;
                lastColor = -1;
            }


            // A char with no registered pattern draws nothing and returns a width of 0.
            FileCollection item = (FileCollection)this.previousGenerator[symbol];
            double startLeft = left;
            // Converts the relative position to page coordinates; startLeft keeps the relative
            // start for the return value.
            left = this.left + left;
            if (item != null)
            {
                // Converts the adjustment from modules to points. While barWidthAdjustment is 0,
                // this is 0 and leaves all widths as listed.
                double adjustment = xDimension * widthAdjustment;
                for (int i = 0; i < item.Bars.Length; i++)
                {
                    // Even indices are bars and odd indices are spaces. A leading 0 entry draws
                    // nothing and does not advance, so the next entry acts as a space.
                    if ((i % 2) == 0)
                    {
                        // barWidthReduction trims each bar, and half of it is added to the left so
                        // the bar stays centred in its module; bars that shrink to zero or below
                        // are skipped.
                        double barWidth = xDimension * item.Bars[i] - this.barWidthReduction;
                        if (barWidth > 0)
                        {
                            outputAvailable.FillRectangle(left + (this.barWidthReduction / 2), top, barWidth - adjustment,
                                height, barColor);
                        }
                    }
                    // Zero-width entries neither advance nor flip lastColor, which keeps the bar
                    // and space alternation in step for padded patterns.
                    if (item.Bars[i] > 0)
                    {
                        left += item.Bars[i] * xDimension + (lastColor * adjustment);
                        lastColor = -lastColor;
                    }
                }
            }
            // Returns only the distance advanced, independent of the page offset and the starting
            // position.
            return (left - this.left - startLeft);
        }
        #endregion

        /// <summary>
        /// Draws supplement.
        /// </summary>
        /// <param name="top">Symbol top coordinate.</param>
        /// <param name="fontHeight">Font height.</param>
        private void DrawSupplement(double top, double fontHeight)
        {
            if ((supplement != null) && (supplement.Length > 0))
            {
                double xDim = xDimension;
                double ySupplementDim = supplementYDimension;

                // The supplement text adds a full font height on top of the supplement bar height.
                double supplementHeight = ySupplementDim;
                if (supplementTextPosition != PdfBarcodeTextPosition.None)
                {
                    supplementHeight += fontHeight;
                }

                // GetSupplementWidth includes the gap, so removing it gives the drawn width. The
                // supplement is then right-aligned at Width minus that width, which leaves the gap
                // to its left.
                double supplementWidth = GetSupplementWidth() - this.supplementGap * xDim;
                double actualWidth = Width - supplementWidth;
                double symbolWidth = 0;

                // Centres the supplement vertically within the height passed in, below the top
                // margin.
                double supplementTop = previousHandler + EnableLine * xDim + (top - supplementHeight) / 2;

                double supplementTopMod = supplementTop;

                // Top text pushes the supplement bars down by one font height so that the text
                // sits above them.
                if ((supplementTextPosition == PdfBarcodeTextPosition.Top) ||
                    (supplementTextPosition == PdfBarcodeTextPosition.TopEmbedded))
                {
                    supplementTopMod = supplementTop + fontHeight;
                }

                // Each supplement key is painted in turn, and the returned widths advance the
                // position just as for the main symbol.
                string barcodeSymbols = GetSupplementSymbols();
                for (int i = 0; i < barcodeSymbols.Length; i++)
                {
                    symbolWidth = RenderCharacter(barcodeSymbols[i], actualWidth, supplementTopMod,
                        ySupplementDim, xDim);
                    actualWidth += symbolWidth;
                }

                if (supplementTextPosition != PdfBarcodeTextPosition.None)
                {
                    PdfStringVerticalAlign alignment =
                        (supplementTextPosition == PdfBarcodeTextPosition.TopEmbedded ||
                         supplementTextPosition == PdfBarcodeTextPosition.Top)
                            ? PdfStringVerticalAlign.Top
                            : PdfStringVerticalAlign.Bottom;

                    // The text is measured so it can be placed in a box as wide as the supplement
                    // bars.
                    double supplementSize = this.font.GetTextWidth(supplement);

                    // Draw supplement text
                    outputAvailable.DrawText(supplement, this.font, left + Width - supplementWidth,
                        supplementTop, supplementWidth, supplementHeight, supplementSize,
                        alignment, textColor, null);
                }
            }
        }
    }
}
