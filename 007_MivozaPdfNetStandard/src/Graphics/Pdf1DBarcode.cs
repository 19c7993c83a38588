using System.Collections.Generic;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics {

    /// <summary>
    /// This class is generic class for one-dimensional barcodes.
    /// </summary>
    public abstract class Pdf1DBarcode : PdfBarcode {

        /// <summary>
        /// This value represents bar reduction for specified barcode. It is needed for some
        /// barcode which need to shrink bars.
        /// </summary>
        protected double barWidthReduction;

        /// <summary>
        /// This flag indicates whether barcode generation supports check sum or not.
        /// </summary>
        protected bool enableCheckSum;

        /// <summary>
        /// This field represents font to be used for printing barcode text values.
        /// </summary>
        protected PdfFont font;

        /// <summary>
        /// This property represents position of the text value from barcode.
        /// </summary>
        protected PdfBarcodeTextPosition barcodeTextPosition;

        /// <summary>
        /// This flag determines whether check sum printing is enabled or not.
        /// </summary>
        protected bool showCheckSum;

        /// <summary>
        /// This field determines whether to show start and stop bars or not.
        /// </summary>
        protected bool showStartStopCharacters;

        /// <summary>
        /// This field represents valid lengths of the input value string.
        /// </summary>
        protected int[] requiredLength;

        /// <summary>
        /// This field represents start symbol for barcode.
        /// </summary>
        protected char startSymbol;

        /// <summary>
        /// This field represents stop symbol for barcode.
        /// </summary>
        protected char stopSymbol;

        /// <summary>
        /// This field represents intercharacter gap size.
        /// </summary>
        protected double intercharacterGapSize;

        /// <summary>
        /// This field represents allowed symbols for barcode data.
        /// </summary>
        protected string allowedSymbols;

        /// <summary>
        /// This dictionary represents allowed patterns for barcodes.
        /// </summary>
        internal Dictionary<char, FileCollection> previousGenerator;

        /// <summary>
        /// This constructor initializes new instance of this class.
        /// </summary>
        public Pdf1DBarcode() {

            enableCheckSum = false;

            xDimension = 0.8640000224113464;
            font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            barcodeTextPosition = PdfBarcodeTextPosition.Bottom;

            showCheckSum = false;

            showStartStopCharacters = true;

            intercharacterGapSize = 1;

            QuietZones.Left = QuietZones.Right = 2;

            requiredLength = null;

            startSymbol = '\0';
            stopSymbol = '\0';
            allowedSymbols = "";
            previousGenerator = new Dictionary<char, FileCollection>();
            barWidthReduction = 0;

            Initialize();
        }

        /// <summary>
        /// Creates one-dimensional barcode instance with specified parameters.
        /// </summary>
        /// <param name="data"></param>
        public Pdf1DBarcode(string data) : this() {
            Data = data;
        }

        /// <summary>
        /// Gets or sets a value indicating whether check sum generation is enabled for
        /// this barcode. Default value is false.
        /// </summary>
        public bool EnableCheckSum {
            get {
                return enableCheckSum;
            }
            set {
                enableCheckSum = value;
            }
        }

        /// <summary>
        /// Gets or sets the font which is used to print barcode text.
        /// </summary>
        public PdfFont Font {
            get {
                return font;
            }
            set {
                font = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating at which position barcode text will be printed.
        /// </summary>
        public PdfBarcodeTextPosition BarcodeTextPosition {
            get {
                return barcodeTextPosition;
            }
            set {
                barcodeTextPosition = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the check sum is printed or not.
        /// </summary>
        public bool ShowCheckSum {
            get {
                return showCheckSum;
            }
            set {
                showCheckSum = value;
            }
        }

        /// <summary>
        /// Gets or sets valid string lengths that represent input data.
        /// </summary>
        internal int[] RequiredLength {
            get {
                return requiredLength;
            }
            set {
                requiredLength = value;
            }
        }
        
        /// <summary>
        /// Gets or sets start symbol for barcode.
        /// </summary>
        internal char windowEnabled {
            get {
                return startSymbol;
            }
            set {
                startSymbol = value;
            }
        }

        /// <summary>
        /// Gets or sets end symbol from barcode.
        /// </summary>
        internal char propStoreInitialized {
            get {
                return stopSymbol;
            }
            set {
                stopSymbol = value;
            }
        }

        /// <summary>
        /// Gets or sets the intercharacter gap size for barcode.
        /// </summary>
        internal double IntercharacterGapSize {
            get {
                return intercharacterGapSize;
            }
            set {
                intercharacterGapSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the string that represents all allowed symbols for barcode data.
        /// </summary>
        internal string CheckOptions {
            get {
                return allowedSymbols;
            }
            set {
                allowedSymbols = value;
            }
        }

        /// <summary>
        /// Gets or sets dictionary that represents character arrangements.
        /// </summary>
        internal Dictionary<char, FileCollection> BuildStore {
            get {
                return previousGenerator;
            }
            set {
                previousGenerator = value;
            }
        }

        /// <summary>
        /// This method is intended to initialize variables for specific barcode type.
        /// </summary>
        protected override void Initialize() {
        }

        /// <summary>
        /// This method is intended to get actual barcode width.
        /// </summary>
        /// <returns></returns>
        protected override double GetActualWidth() {
            return GetBarcodeWidth() * xDimension;
        }

        /// <summary>
        /// This methos is intendid to get actual barcode height.
        /// </summary>
        /// <returns></returns>
        protected override double GetActualHeight() {
            double height = yDimension + (EnableLine + ViewBookmark) * xDimension;

            if (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.Bottom) {
                if (font != null) {
                    height += font.Size;
                }
            }

            return height;
        }

        /// <summary>
        /// This method verifies input data specified for barcode. Some barcodes support only digits
        /// while others support additional character sets.
        /// </summary>
        /// <param name="rawData"></param>
        /// <returns></returns>
        protected internal override bool ValidateData(string rawData) {
            
            if (rawData == null || rawData.Length == 0) {
                return true;
            }

            for (int index = 0; index < rawData.Length; index++) {
                if (allowedSymbols.IndexOf(rawData[index]) == -1) {
                    return false;
                }
            }

            if (requiredLength != null) {
                for (int index = 0; index < requiredLength.Length; index++) {
                    if (rawData.Length == requiredLength[index]) {
                        return true;
                    }
                }

                return false;
            }
            
            return true;
        }

        /// <summary>
        /// This method renders barcode to specified graphics.
        /// </summary>
        protected internal override void Render() {

            string symbols = GetBarcodeSymbols();

            double barcodeWidth = GetBarcodeWidth() * xDimension;

            if (barcodeWidth == 0) {
                return;//nothing to draw
            }

            double textWidth = 0;
            double textHeight = 0;

            double effectiveHeight = Height;
            double effectiveWidth = Width;

            double effectiveTop = previousHandler + EnableLine * xDimension;

            string text = GetBarcodeText();

            if (barcodeTextPosition != PdfBarcodeTextPosition.None) {
                textWidth = font.GetTextWidth(text);
                textHeight = font.Size;
            }

            if (backgroundColor != null) {
                outputAvailable.FillRectangle(left, previousHandler, effectiveWidth, effectiveHeight, backgroundColor);
            }

            effectiveHeight -= (EnableLine + ViewBookmark) * xDimension;

            double barHeight = effectiveHeight;

            if (barcodeTextPosition != PdfBarcodeTextPosition.None) {
                if (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.Bottom) {
                    barHeight = effectiveHeight - textHeight - 1;

                    if (barcodeTextPosition == PdfBarcodeTextPosition.Top) {
                        effectiveTop = effectiveTop + textHeight + 1;
                    }
                }
            }

            double position = AllocateQueue * xDimension;

            for (int index = 0; index < symbols.Length; index++) {

                double characterWidth = RenderCharacter(symbols[index], position, effectiveTop, barHeight, xDimension);

                position = position + characterWidth + intercharacterGapSize * xDimension;
            }

            if (barcodeTextPosition == PdfBarcodeTextPosition.None) {
                return;
            }

            PdfStringVerticalAlign vertivalAlign = (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded ?
                PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom);

            outputAvailable.DrawText(text, font, left, previousHandler + EnableLine * xDimension, barcodeWidth, effectiveHeight, textWidth, vertivalAlign, textColor, backgroundColor);
        }

        /// <summary>
        /// This method renders specific barcode character.
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="offset"></param>
        /// <param name="barTop"></param>
        /// <param name="barHeight"></param>
        /// <param name="barWidth"></param>
        /// <returns></returns>
        internal override double RenderCharacter(char symbol, double offset, double barTop, double barHeight, double barWidth) {

            FileCollection character = previousGenerator[symbol];

            double startOffset = offset;

            offset = left + offset;

            if (character != null) {
                for (int index = 0; index < character.Bars.Length; index++) {
                    if (index % 2 == 0) { //draw bars
                        if (character.Bars[index] * barWidth - barWidthReduction > 0) {
                            outputAvailable.FillRectangle(offset + barWidthReduction / 2, barTop, character.Bars[index] * barWidth - barWidthReduction, barHeight, barColor);
                        }
                    }

                    offset += character.Bars[index] * barWidth;
                }
            }

            return offset - left - startOffset;
        }

        /// <summary>
        /// This method gets size of the barcode character.
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        internal virtual double GetCharacterSize(char symbol) {
            //get character 
            FileCollection character = previousGenerator[symbol];

            if (character == null) {
                return 0;
            }

            return character.GetTotalSize(1);
        }

        /// <summary>
        /// This method gets barcode width in number of bars. Actual width in points can be get by multiplying result value by Xdimension.
        /// </summary>
        /// <returns></returns>
        protected internal virtual double GetBarcodeWidth() {

            double barcodeWidth = AllocateQueue; //left margin
            string symbols = GetBarcodeSymbols();

            for (int index = 0; index < symbols.Length; index++) {
                barcodeWidth += GetCharacterSize(symbols[index]);

                if (index != symbols.Length - 1) {
                    barcodeWidth += intercharacterGapSize;
                }
            }

            barcodeWidth += ExtractGroup; //right margin

            return barcodeWidth;
        }

        /// <summary>
        /// This method gets character symbol by specified value.
        /// </summary>
        /// <param name="checkValue"></param>
        /// <returns></returns>
        protected char GetSymbolByValue(int checkValue) {
            using (var enumerator = previousGenerator.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    var pair = enumerator.Current;

                    if (pair.Value.Value == checkValue) {
                        return pair.Value.Symbol;
                    }
                }
            }

            return '\0';
        }

        /// <summary>
        /// This method is intended to encode barcode check sum symbols.
        /// </summary>
        /// <returns></returns>
        protected internal virtual char[] GetCheckSumSymbols() {
            return null;
        }

        /// <summary>
        /// This method gets all barcode symbols.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetBarcodeSymbols() {

            char[] calculateCheckSumSymbol = null;

            string checkSum = "";

            calculateCheckSumSymbol = GetCheckSumSymbols();

            if (calculateCheckSumSymbol != null) {
                for (int index = 0; index < calculateCheckSumSymbol.Length; index++) {
                    checkSum += calculateCheckSumSymbol[index];
                }
            }

            string startSymbolString = (startSymbol == '\0' || !showStartStopCharacters ? "" : new string(startSymbol, 1));
            string stopSymbolString = (stopSymbol == '\0' || !showStartStopCharacters ? "" : new string(stopSymbol, 1));

            return startSymbolString + GetDataToEncode(data) + checkSum + stopSymbolString;
        }

        /// <summary>
        /// This method gets actual barocde text value.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetBarcodeText() {

            string text = data;

            char[] calculateCheckSumSymbol = GetCheckSumSymbols();

            if (showCheckSum) {
                if (calculateCheckSumSymbol != null) {
                    for (int index = 0; index < calculateCheckSumSymbol.Length; index++) {
                        text += calculateCheckSumSymbol[index];
                    }
                }
            }

            return text;
        }

        /// <summary>
        /// This method gets the data to be encoded from input data.
        /// </summary>
        /// <param name="originalData"></param>
        /// <returns></returns>
        protected virtual string GetDataToEncode(string originalData) {
            return originalData;
        }
    }
}
