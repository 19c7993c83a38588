namespace Mivoza.Pdf.Graphics {
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Core.Encodings;
    using Mivoza.Pdf.Graphics.Text;
    using Mivoza.Pdf.NetStandard;

    using System;
    using System.Globalization;

    /// <summary>
    /// Represents base class for PDFOWL fonts.
    /// </summary>
    public abstract class PdfFont {
        /// <summary>
        /// This is random 6 letters uppercase string and plus sign (/AAAAAA+)
        /// </summary>
        protected string label;
        /// <summary>
        /// Encoding object.
        /// </summary>
        protected PdfEncoding encoding;
        /// <summary>
        /// Metrics object.
        /// </summary>
        protected PdfFontMetrics fontMetrics;
        /// <summary>
        /// Font size
        /// </summary>
        double size;
        /// <summary>
        /// Determines if font is bold.
        /// </summary>
        private bool bold;
        /// <summary>
        /// Determines if font is italic.
        /// </summary>
        private bool italic;
        /// <summary>
        /// Determines if font is with underline.
        /// </summary>
        private bool underline;
        /// <summary>
        /// Determines if font is with strikethrough.
        /// </summary>
        private bool strikethrough;
        /// <summary>
        /// This is strikethrough offset fraction.
        /// </summary>
        private double strikethroughOffset;
        /// <summary>
        /// This is text rendering mode.
        /// </summary>
        PdfTextRenderingMode textRenderingMode = PdfTextRenderingMode.Default;
        /// <summary>
        /// Pdf font dictionary container.
        /// </summary>
        private PdfCosDictionary fontDictionary;

        /// <summary>
        /// Initializes new instance of pdf font.
        /// </summary>
        internal PdfFont() {
            byte[] bytes = System.Guid.NewGuid().ToByteArray();
            int seed = 0;

            for (int index = 0; index < bytes.Length; index++) {
                seed += ((int)bytes[index]) * ((int)System.Math.Pow(2, 15 - index));
            }

            Random random = new Random(System.Environment.TickCount + seed);

            int letter1 = random.Next(26) + 65;
            int letter2 = random.Next(26) + 65;
            int letter3 = random.Next(26) + 65;
            int letter4 = random.Next(26) + 65;
            int letter5 = random.Next(26) + 65;
            int letter6 = random.Next(26) + 65;

            this.label = string.Format(CultureInfo.InvariantCulture, "/{0}{1}{2}{3}{4}{5}+", (char)letter1, (char)letter2, (char)letter3, (char)letter4, (char)letter5, (char)letter6);
        }

        /// <summary>
        /// Gets or sets text rendering mode.
        /// </summary>
        public PdfTextRenderingMode TextRenderingMode {
            get {
                return this.textRenderingMode;
            }
            set {
                this.textRenderingMode = value;
            }
        }

        /// <summary>
        /// Encoding that used to draw characters that form text.
        /// </summary>
        internal PdfEncoding Encoding {
            get {
                return this.encoding;
            }
            set {
                this.encoding = value;
            }
        }

        /// <summary>
        /// Gets default metrics for this font.
        /// </summary>
        public PdfFontMetrics Metrics {
            get {
                return this.fontMetrics;
            }
        }

        /// <summary>
        /// Gets or sets PdfOwl font dictionary container.
        /// </summary>
        internal PdfCosDictionary FontDictionary {
            get {
                return this.fontDictionary;
            }
            set {
                this.fontDictionary = value;
            }
        }

        /// <summary>
        /// Gets clean font name without +BK symbols.
        /// </summary>
        internal string FontName {
            get {
                string fontName = this.BaseFont;
                int plusIndex = fontName.IndexOf("+");
                if (plusIndex >= 0) {
                    fontName = "/" + fontName.Substring(plusIndex + 1);
                }
                return fontName;
            }
        }

        /// <summary>
        /// Gets font name with +BK symbols.
        /// </summary>
        internal string BaseFont {
            get {
                return this.fontDictionary.GetKeyValueAsString("/BaseFont", "");
            }
        }

        /// <summary>
        /// This is height of normal line of text (distance between baselines of two lines of text)
        /// </summary>
        internal virtual double Ascent {
            get {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// This is height adjustable with font size.
        /// </summary>
        internal virtual double LineHeight {
            get {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets hex string from text.
        /// </summary>
        /// <param name="text">Text to encode.</param>
        /// <returns>Hex string from text (without braces).
        /// </returns>
        public virtual byte[] EncodeString(string text) {
            if (text == null)
                throw new ArgumentNullException("text");
            byte[] temp = this.EncodeText(text);
            byte[] retVal = new byte[temp.Length - 2];
            Array.Copy(temp, 1, retVal, 0, retVal.Length);
            return retVal;
        }

        /// <summary>
        /// Determines if the BaseFont or DW and W are emulated.
        /// </summary>
        internal virtual bool IsSimpleFont {
            get {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Converts normal text string to hex string.
        /// </summary>
        /// <returns>Hex string.</returns>
        internal virtual byte[] EncodeText(string text) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Correctly converts justified text line to a hex string.
        /// </summary>
        /// <returns>Justified text line.</returns>
        internal virtual byte[] EncodeJustifiedText(string text, double width) {
            // in order to achive justified text we insert extra spaces between the words
            // but other than that we need adjust 'kerning'
            // that way; we are calculating kerning needed for all (non-zero) extra spaces
            // we need

            // we will calculate how many spaces we need 
            // and what will be the extra space size
            int spaceCoount = 0;
            for (int i = 0; i < text.Length; i++) {
                if (text[i] == ' ')
                    spaceCoount++;
            }

            double textWidth = this.GetTextWidth(text);
            text = this.EscapeText(text);

            double extraSpaceSize = 0;
            if (spaceCoount > 0) {
                // calculate space width needed to achive justified text
                extraSpaceSize = ((1000 * (width - textWidth)) / spaceCoount) / this.Size;
                // create space string witn correct kerning included
                string str = string.Format(CultureInfo.InvariantCulture, ")-{0:0.######}( ", extraSpaceSize);
                text = text.Replace(" ", str);
            }

            text = "(" + text + ")";

            return NetworkToken.Instance.Encode(text);
        }

        internal virtual string EscapeText(string text) {
            System.Text.StringBuilder builder = new System.Text.StringBuilder(text);

            System.Text.StringBuilder temp = builder.Replace("\\", "\\\\");
            temp = builder.Replace("\n", "\\n");
            temp = builder.Replace("\r", "\\r");
            temp = builder.Replace("\t", "\\t");
            temp = builder.Replace("\b", "\\b");
            temp = builder.Replace("\f", "\\f");

            temp = builder.Replace("(", "\\(");
            temp = builder.Replace(")", "\\)");

            return builder.ToString();
        }

        /// <summary>
        /// Register new glyphs (widths) if needed.
        /// </summary>
        /// <param name="text">Text to register.</param>
        internal virtual void AddUsedCharacters(string text) {
        }

        /// <summary>
        /// Gets fitted portion of the text to the given width. Calculated to the string layout options.
        /// </summary>
        /// <param name="text">String to analyze.</param>
        /// <param name="width">Width of the line.</param>
        /// <param name="slo">String format.</param>
        /// <returns>Length of the string that fits into the specified width.</returns>
        protected internal virtual int GetFittedTextLength(string text, double width, PdfStringLayoutOptions slo) {
            int textLen = 0;

            // take in account spaces before and after
            int lineLen = 0;
            int result = 0;
            int trimLen = 0;
            double lineWidth = 0;
            double wordWidth;

            char[] whiteSpaces = new char[] { ' ' };
            char[] whitespacesAndEol = new char[] { ' ', '\r', '\n' };

            string trimedText;
            string temp;

            bool @break = false;  // :) we are forcing algo to stop
            bool firstRun = true;

            if (slo.HorizontalAlign != PdfStringHorizontalAlign.Justified) {
                trimedText = text;
            } else {
                // remove white spaces from left
                trimedText = text.TrimStart(whiteSpaces);

                // save how many whitespaces we remove
                trimLen = text.Length - trimedText.Length;
            }

            do {
                // look for \r or \n
                result = trimedText.IndexOfAny(whitespacesAndEol);

                if (result >= 0) {
                    if (result == 0) {
                        lineLen = 1; // preserve \n or \r

                        if (trimedText[0] == '\r') {
                            if (trimedText.Length > 1) {
                                if (trimedText[1] == '\n')
                                    lineLen = 2; // preserve \r\n
                            }
                        }

                        @break = false;
                    } else {
                        lineLen = result;
                        @break = true;
                    }

                    temp = trimedText.Substring(0, lineLen);
                    trimedText = trimedText.Substring(lineLen);
                } else {
                    temp = trimedText;
                    lineLen = temp.Length;
                    trimedText = "";
                    @break = true;
                }

                wordWidth = this.GetTextWidth(temp);

                // check if temp fits into the width 
                if (@break && (lineWidth + wordWidth > width) && !firstRun)
                    break;

                lineWidth += wordWidth;
                textLen += lineLen;

                // there is a rare situation with Pdf
                // when we include in this text string new line character only

                // in this case algo behaves like fits == false 
                // but no textLen increase occurse at top of the procedure
                // (because lineLen = 1)

                // the following check should fix this problem:
                // somehow it is important to take only the case 
                // when first word hasn't fit awax with the width
                if (@break && firstRun) {
                    firstRun = false;

                    if (wordWidth > width) {
                        if (slo.ForceLongWordsWrap) {
                            // algorithm employeed here is quite strange
                            double localWidth = 0;
                            double charWidth = 0;

                            textLen = 0;
                            textLen = 0;

                            while (textLen < temp.Length) {
                                charWidth = this.GetTextWidth(temp.Substring(textLen, 1));
                                if (localWidth + charWidth > width)
                                    break;

                                localWidth += charWidth;
                                textLen++;
                            }
                        } else {
                            // calculatig number of chars where it is better to brake the string
                            textLen = -textLen;
                        }

                        break;
                    }
                }

                if (!string.IsNullOrEmpty(temp)) {
                    // a line break ends the line here
                    if (temp[0] == '\r' || temp[0] == '\n')
                        break;
                }
            } while (trimedText != "");

            // return (break at the middle of a word) or (break at the next position after white space)
            return textLen + trimLen;
        }

        /// <summary>
        /// Gets or sets font size (in typographical points = 1/72 inch).
        /// </summary>
        public double Size {
            get {
                return this.size;
            }
            set {
                this.size = value;
            }
        }

        /// <summary>
        /// Determines if font is bold.
        /// </summary>
        public virtual bool Bold {
            get {
                return this.bold;
            }
            set {
                this.bold = value;
            }
        }

        /// <summary>
        /// Determines if font is italic.
        /// </summary>
        public virtual bool Italic {
            get {
                return this.italic;
            }
            set {
                this.italic = value;
            }
        }

        /// <summary>
        /// Determines if font has underline effect.
        /// </summary>
        public bool Underline {
            get {
                return this.underline;
            }
            set {
                this.underline = value;
            }
        }

        /// <summary>
        /// Determines if font has strikethrough effect.
        /// </summary>
        public bool Strikethrough {
            get {
                return this.strikethrough;
            }
            set {
                this.strikethrough = value;
            }
        }

        /// <summary>
        /// This represent the y position of strikethrough line as portion of 1.
        /// For example; 0.5 indicates that the strikethrough fraction should be 0.5 of the height of the rectangle initialized by this font.
        /// Or in other words the mid point of the font. 
        /// </summary>
        public double StrikethroughOffset {
            get {
                return this.strikethroughOffset;
            }
            set {
                this.strikethroughOffset = value;
            }
        }

        /// <summary>
        /// Gets width of the text in typographical points = 1/72 inch.
        /// 
        /// This is predicted width of the text without any possible offsets from 
        /// char spacing, word spacing, horizontal scaling, rise or kerning.
        /// </summary>
        internal virtual double GetTextWidth(string text) {
            double width = 0;

            // by default simply accumulating the widths of glyphs.
            if (text != null) {
                for (int i = 0; i < text.Length; i++) {
                    width = width + this.GetCharacterWidth(text[i]);
                }
            }

            double boldCompensation = 0;
            if (this.Bold) {
                if (this.Italic) {
                    boldCompensation = this.Size / 10 * 0.39;
                }
            }

            return (width * this.Size) / 1000 + boldCompensation;
        }

        /// <summary>
        /// Gets width of the character in PDF points.
        /// 
        /// This is predicted width of the text without any possible offsets from 
        /// char spacing, word spacing, horizontal scaling, rise or kerning.
        /// </summary>
        internal virtual double GetCharacterWidth(char character) {
            throw new NotSupportedException();
        }

        internal static PdfFont CreateFromFontDictionary(PdfCosDictionary fontDictionary) {
            PdfFont returnFont = null;

            string subtype = fontDictionary.GetKeyValueAsString("/Subtype", "");
            string fontName = fontDictionary.GetKeyValueAsString("/BaseFont", "");

            switch (subtype) {
                case "/Type1":
                    if (!(fontDictionary[PdfNames.FontDescriptor] is PdfCosDictionary)) {
                        returnFont = new PdfStandardFont(fontDictionary);
                        if (fontDictionary[PdfNames.Encoding] == null) {
                            fontDictionary[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
                        }
                        break;
                    }

                    if (Array.IndexOf(DomainCollection.baseFontNames, fontName) != -1) {
                        if (fontDictionary[PdfNames.Widths] == null) {
                            returnFont = new PdfStandardFont(fontDictionary);
                            break;
                        }
                    }

                    returnFont = new PdfType1Font(fontDictionary);
                    break;
                case "/TrueType":
                    returnFont = new PdfTrueTypeFont(fontDictionary, false);
                    break;
                case "/Type0":
                    if (Array.IndexOf(NetworkResolver.fontNames, fontName) > 0) {
                        returnFont = new BookmarkToken(fontDictionary);
                    } else {
                        PdfCosArray cosFonts = fontDictionary.GetKeyValueAsArray("/DescendantFonts", null);

                        if (cosFonts != null) {
                            subtype = (cosFonts[0] as PdfCosDictionary).GetKeyValueAsString("/Subtype", "");

                            // descendant fonts
                            if (subtype == "/CIDFontType2") {
                                returnFont = new PdfTrueTypeFont(fontDictionary, false);
                            } else {
                                returnFont = new BookmarkToken(fontDictionary);
                            }
                        }
                    }
                    break;
            }

            return returnFont;
        }
    }
}
