namespace Mivoza.Pdf.NetStandard {
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Graphics;

    using System.Globalization;
    using System.Text;

    internal class BookmarkToken : PdfFont {
        private StubScope fontFace;

        internal BookmarkToken(PdfStandardFontFace fontFace, double size)
            : this((StubScope)(fontFace - 100), size) {
        }

        internal BookmarkToken(StubScope fontFace, double size) {
            this.fontFace = fontFace;
            this.Size = size;

            this.FontDictionary = this.BuildFontDictionary();
            this.BuildFontMetrics();
        }

        internal BookmarkToken(PdfCosDictionary fontDictionary)
            : base() {
            this.FontDictionary = fontDictionary;
            this.BuildFontMetrics();
        }

        internal StubScope FontFace {
            get {
                return this.fontFace;
            }
            set {
                if (value != this.fontFace) {
                    this.fontFace = value;
                    this.FontDictionary = this.BuildFontDictionary();
                    this.BuildFontMetrics();
                }
            }
        }

        internal override double GetCharacterWidth(char character) {
            return this.GetCjkCharWidth(character);
        }

        internal double GetCjkCharWidth(char character) {
            if (character < 256) {
                return 500;
            }
            return 1000;
        }

        /// <summary>
        /// Build pdf font dictionary.
        /// </summary>
        private PdfCosDictionaryContainer BuildFontDictionary() {
            int fontIndex = (int)this.fontFace;
            int descendatIndex = fontIndex / 4;

            // Style
            PdfCosDictionary cosStyle = new PdfCosDictionary();
            cosStyle[PdfNames.Panose] = new PdfCosString(NetworkResolver.cidSystemInfos[descendatIndex][3]);

            // FontDescriptor
            PdfCosDictionaryContainer cosFontDescriptor = new PdfCosDictionaryContainer();
            cosFontDescriptor[PdfNames.Type] = PdfNames.FontDescriptor;
            cosFontDescriptor[PdfNames.FontName] = new PdfCosName(NetworkResolver.fontNames[fontIndex]);

            cosFontDescriptor[PdfNames.Flags] = new PdfCosNumber(NetworkResolver.childData[descendatIndex]); // NOTE: reverent to font metrics table!!!

            cosFontDescriptor[PdfNames.FontBBox] = new PdfCosRawString(NetworkResolver.windowEnabled[descendatIndex]); // WARNING: reverent to font metrics table!!! 

            cosFontDescriptor[PdfNames.ItalicAngle] = new PdfCosNumber(NetworkResolver.fontMetrics[descendatIndex][0]);
            cosFontDescriptor[PdfNames.Ascent] = new PdfCosNumber(NetworkResolver.fontMetrics[descendatIndex][1]);
            cosFontDescriptor[PdfNames.Descent] = new PdfCosNumber(NetworkResolver.fontMetrics[descendatIndex][2]);
            cosFontDescriptor[PdfNames.Leading] = new PdfCosNumber(NetworkResolver.fontMetrics[descendatIndex][3]);
            cosFontDescriptor[PdfNames.CapHeight] = new PdfCosNumber(NetworkResolver.fontMetrics[descendatIndex][4]);
            cosFontDescriptor[PdfNames.XHeight] = new PdfCosNumber(NetworkResolver.fontMetrics[descendatIndex][5]);
            cosFontDescriptor[PdfNames.StemV] = new PdfCosNumber(NetworkResolver.fontMetrics[descendatIndex][6]);
            cosFontDescriptor[PdfNames.StemH] = new PdfCosNumber(NetworkResolver.fontMetrics[descendatIndex][7]);
            cosFontDescriptor[PdfNames.AvgWidth] = new PdfCosNumber(NetworkResolver.fontMetrics[descendatIndex][8]);
            cosFontDescriptor[PdfNames.MaxWidth] = new PdfCosNumber(NetworkResolver.fontMetrics[descendatIndex][9]);
            cosFontDescriptor[PdfNames.MissingWidth] = new PdfCosNumber(NetworkResolver.fontMetrics[descendatIndex][10]);
            cosFontDescriptor[PdfNames.Style] = cosStyle;

            // CIDSystem Info
            PdfCosDictionary cosCIDSystemInfo = new PdfCosDictionary();
            cosCIDSystemInfo[PdfNames.Registry] = new PdfCosString(NetworkResolver.cidSystemInfos[descendatIndex][0]);
            cosCIDSystemInfo[PdfNames.Ordering] = new PdfCosString(NetworkResolver.cidSystemInfos[descendatIndex][1]);
            cosCIDSystemInfo[PdfNames.Supplement] = new PdfCosRawString(NetworkResolver.cidSystemInfos[descendatIndex][2]);

            // DescendantFonts
            PdfCosDictionaryContainer cosDescendants = new PdfCosDictionaryContainer();
            cosDescendants[PdfNames.Type] = PdfNames.Font;
            cosDescendants[PdfNames.Subtype] = PdfNames.CIDFontType2;
            cosDescendants[PdfNames.BaseFont] = new PdfCosName(NetworkResolver.fontNames[fontIndex]);
            cosDescendants[PdfNames.CIDSystemInfo] = cosCIDSystemInfo;
            cosDescendants[PdfNames.FontDescriptor] = cosFontDescriptor;

            cosDescendants[PdfNames.W] = new PdfCosRawString(NetworkResolver.filterDisposed[descendatIndex]);
            cosDescendants[PdfNames.DW] = new PdfCosNumber(1000);

            PdfCosDictionaryContainer cosFontDictionary = new PdfCosDictionaryContainer {
                [PdfNames.Type] = PdfNames.Font,
                [PdfNames.Subtype] = PdfNames.Type0,
                [PdfNames.Encoding] = new PdfCosName(NetworkResolver.colorLength[descendatIndex]),
                [PdfNames.BaseFont] = new PdfCosName(NetworkResolver.fontNames[fontIndex])
            };
            PdfCosArray descendantArray = new PdfCosArray();
            descendantArray.Add(cosDescendants);
            cosFontDictionary[PdfNames.DescendantFonts] = descendantArray;

            return cosFontDictionary;
        }

        /// <summary>
        /// Builds PdfOwl font metrics
        /// </summary>
        private void BuildFontMetrics() {
            PdfCosDictionary cosFontDescriptor = (this.FontDictionary[PdfNames.DescendantFonts] as PdfCosArray)[0] as PdfCosDictionary;
            cosFontDescriptor = cosFontDescriptor[PdfNames.FontDescriptor] as PdfCosDictionary;

            // FontName
            string fontName = StubType.UnescapeName(cosFontDescriptor.GetKeyValueAsString("/FontName", "/").Substring(1));

            // FontBBox
            PdfCosArray cosFontBBoxValues = cosFontDescriptor[PdfNames.FontBBox] as PdfCosArray;
            if (cosFontBBoxValues == null) {
                // FontBBox of some fonts found to be stored in strings for correct 
                // format would be defined as array
                // currently raw strings are supported, but the values in them must be separated by spaces (the same as in array)

                PdfCosRawString cosFontBBoxRawString = cosFontDescriptor[PdfNames.FontBBox] as PdfCosRawString;
                if (cosFontBBoxRawString != null) {
                    string[] temp = cosFontBBoxRawString.Value.Split(
                        new char[] { ' ', '[', ']' }
                        , System.StringSplitOptions.RemoveEmptyEntries
                    );

                    if (temp.Length == 4) {
                        cosFontBBoxValues = new PdfCosArray();
                        double value = 0;

                        int i = 0;
                        for (i = 0; i < temp.Length; i++) {
                            bool flag = double.TryParse(
                                temp[i],
                                NumberStyles.Float,
                                CultureInfo.InvariantCulture,
                                out value
                            );
                            cosFontBBoxValues.Add(new PdfCosNumber(value));
                        }
                    }
                }
            }

            if (cosFontBBoxValues == null) {
                cosFontBBoxValues = new PdfCosArray(new double[] { 0, 0, 1000, 1000 });
            }

            // Ascent
            double bAscentValue = cosFontDescriptor.GetKeyValueAsNumber("/Ascent", 0);

            // Descend
            double bDescendValue = cosFontDescriptor.GetKeyValueAsNumber("/Descent", 0);

            // Leading
            double bLeadingValue = cosFontDescriptor.GetKeyValueAsNumber("/Leading", 0);

            // CapHeight
            double bCapHeightValue = cosFontDescriptor.GetKeyValueAsNumber("/CapHeight", 0);

            // XHeight
            double bXHeightValue = cosFontDescriptor.GetKeyValueAsNumber("/XHeight", 0);

            // StemV
            double bVValue = cosFontDescriptor.GetKeyValueAsNumber("/StemV", 0);

            // StemH
            double bHValue = cosFontDescriptor.GetKeyValueAsNumber("/StemH", 0);

            // AvgWidth
            double bAvgValue = cosFontDescriptor.GetKeyValueAsNumber("/AvgWidth", 0);

            // MaxWidth
            double bMaxValue = cosFontDescriptor.GetKeyValueAsNumber("/MaxWidth", 0);

            this.fontMetrics = new PdfFontMetrics(fontName, bAscentValue, bDescendValue, bLeadingValue, bCapHeightValue, bXHeightValue, bVValue, bHValue, bAvgValue, bMaxValue, cosFontBBoxValues.ToDoubleArray());
        }

        internal override double Ascent {
            get {
                // NOTE: Ideographic CIDFonts do not have an Encoding entry. One predefined CMap, however, has the CJK name 
                // specified in its identity.

                // As for Ideographic font we do not need precise line height fit
                int i = (int)this.fontFace / 4;
                return this.Size * NetworkResolver.fontMetrics[i][4] / 1000;
            }
        }

        internal override double LineHeight {
            get {
                return this.Size;
            }
        }

        internal override bool IsSimpleFont {
            get {
                return false;
            }
        }

        protected internal override int GetFittedTextLength(string text, double width, PdfStringLayoutOptions slo) {
            int len = text.Length;
            int lastPos = 0;
            int currentPos = 0;
            int lastSpacePos = 0;
            int newLinePos = -1;
            double currentWidth = 0;

            double charWidth = 0;

            char[] whitespaces = new char[] { ' ', '\r', '\n' };

            while (lastPos < len) {
                currentPos = lastPos;

                // look for the last space
                if (text[lastPos] == ' ')
                    lastSpacePos = lastPos;

                // look for new lien char     
                if (text[lastPos] == '\r' || text[lastPos] == '\n') {
                    newLinePos = lastPos;
                    break;
                }

                charWidth = this.GetCharacterWidth(text[lastPos]) * this.Size / 1000;
                if (currentWidth + charWidth > width) {
                    break;
                }

                currentWidth += charWidth;

                lastPos++; // we should not use i variable in for loop!
            }

            //
            // NOTE: in Adobe Reader 'someTex(white space)(\n or \r or \r\n)e' new line char will be processed 
            // on the next line 

            //Adobe strategy is to ignore white space at the end... 
            //and I think I can understand them as they try to retain use visiable space but not jsut an event boudary if to preserve "whiteSpaces" 


            int retLen = 0;

            if (newLinePos == lastPos) {
                retLen = newLinePos + 1;
            } else {
                if (currentPos == lastPos || lastPos >= len) {
                    retLen = lastPos;
                } else {
                    if (currentPos == 0) {
                        if (lastSpacePos == 0) {
                            int tempIndex = text.IndexOfAny(whitespaces, lastSpacePos);
                            if (tempIndex == -1)
                                retLen = text.Length;
                            else
                                retLen = tempIndex + 1;
                        } else {
                            retLen = lastSpacePos + 1;
                        }
                    } else {
                        retLen = currentPos + 1;
                    }
                }
            }

            return retLen;
        }

        /// <summary>
        /// Builds byte array from original text string.
        /// </summary>
        /// <returns>Byte array.</returns>
        internal override byte[] EncodeText(string text) {

            StringBuilder sb = new StringBuilder("<");

            for (int i = 0; i < text.Length; i++) {
                int charId = text[i];
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}",
                    (charId >> 8) & 0xFF, charId & 0xFF);
            }

            sb.Append(">");

            return NetworkToken.Instance.Encode(sb.ToString());
        }

        internal override byte[] EncodeJustifiedText(string text, double width) {
            // in order to achive justified text we insert extra spaces between the words
            // but other than that we need adjust 'kerning'
            // that way; we are calculating kerning needed for all (non-zero) extra spaces
            // we need

            // we will calculate how many spaces we need 
            // and what will be the extra space size
            int spaceCount = 0;
            for (int i = 0; i < text.Length; i++) {
                if (text[i] == ' ')
                    spaceCount++;
            }

            string extraString = "";
            if (spaceCount > 0) {
                // calculate space width needed to achive justified text
                double extraSpaceSize = ((1000 * (width - this.GetTextWidth(text))) / spaceCount) / this.Size;
                // create space string witn correct kerning included
                extraString = string.Format(CultureInfo.InvariantCulture, ">-{0:0.######}<", extraSpaceSize);
            }

            // convert simple text to a hex string
            StringBuilder builder = new StringBuilder("<");

            for (int i = 0; i < text.Length; i++) {
                if (text[i] == ' ')
                    builder.Append(extraString);

                int charId = text[i];
                builder.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}",
                    (charId >> 8) & 0xFF, charId & 0xFF);
            }

            builder.Append(">");

            return NetworkToken.Instance.Encode(builder.ToString());
        }
    }
}
