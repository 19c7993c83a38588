using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics {

    /// <summary>
    /// This class is a base for specific barcode implementations.
    /// This is also the highest level representation of barcode concept for the library.
    /// </summary>
    public abstract class PdfBarcode {

        /// <summary>
        /// This field is used to determine to which graphics barcode is drawn.
        /// </summary>
        internal DomainStream outputAvailable;

        /// <summary>
        /// This field represents left coordinate of the barcode.
        /// </summary>
        protected double left;

        /// <summary>
        /// This field represents top coordinate of the barcode.
        /// </summary>
        internal double previousHandler;

        /// <summary>
        /// This field represents background color if barcode. It is intended to fill entire barcode
        /// with specified color.
        /// </summary>
        protected PdfColor backgroundColor;

        /// <summary>
        /// This field represents bar color for specified barcode. Bar color is initialized with 
        /// black color.
        /// </summary>
        protected PdfColor barColor;

        /// <summary>
        /// This field represents text color for specified barcode. This is the color used when 
        /// printing additional textual data for some barcodes. Text color is initialized with
        /// black color.
        /// </summary>
        protected PdfColor textColor;

        /// <summary>
        /// This field represents input data to be encoded into barcode.
        /// </summary>
        protected string data;

        /// <summary>
        /// This field represents quiet zones for this barcode.
        /// </summary>
        private PdfBarcodeQuietZones quietZones;

        /// <summary>
        /// This field represents X dimension for this barcode.
        /// </summary>
        protected double xDimension;

        /// <summary>
        /// This field represents Y dimension for this barcode.
        /// </summary>
        protected double yDimension;

        /// <summary>
        /// Initializes instance of PdfBarcode abstract class.
        /// </summary>
        public PdfBarcode() {

            backgroundColor = new PdfRgbColor(255, 255, 255);
            barColor = new PdfRgbColor(0, 0, 0);
            textColor = new PdfRgbColor(0, 0, 0);

            outputAvailable = new DomainStream();

            xDimension = 0.8640;
            yDimension = 50;

            quietZones = new PdfBarcodeQuietZones();

            quietZones.Left = quietZones.Right = quietZones.Top = quietZones.Bottom = 3;            
        }

        /// <summary>
        /// Get/Set graphics where this barcode is printed.
        /// </summary>
        internal PdfGraphics Graphics {
            get {
                return outputAvailable.Graphics;
            }
            set {
                outputAvailable.Graphics = value;
            }
        }

        /// <summary>
        /// Gets left barcode quiet zone in points.
        /// </summary>
        internal double AllocateQueue {
            get {
                return quietZones.Left;
            }
        }

        /// <summary>
        /// Gets right barcode quiet zone in points.
        /// </summary>
        internal double ExtractGroup {
            get {
                return quietZones.Right;
            }
        }

        /// <summary>
        /// Gets top barcode quiet zone in points.
        /// </summary>
        internal double EnableLine {
            get {
                return quietZones.Top;
            }
        }

        /// <summary>
        /// Gets bottom barcode quiet zone in points.
        /// </summary>
        internal double ViewBookmark {
            get {
                return quietZones.Bottom;
            }
        }

        /// <summary>
        /// Gets or sets left coordinate for barcode.
        /// </summary>
        internal double Left {
            get {
                return left;
            }
            set {
                left = value;
            }
        }

        /// <summary>
        /// Gets or sets top coordinate for barcode.
        /// </summary>
        internal double Top {
            get {
                return previousHandler;
            }
            set {
                previousHandler = value;
            }
        }

        /// <summary>
        /// Gets barcode width.
        /// </summary>
        public double Width {
            get {
                return GetActualWidth();
            }
        }

        /// <summary>
        /// Gets barcode height.
        /// </summary>
        public double Height {
            get {
                return GetActualHeight();
            }
        }

        /// <summary>
        /// Gets or sets background color. Using this property it is possibly to specify
        /// background color for barcode. The default background color is white which draws
        /// background for barcode. Set it to null if you don't want to have background for
        /// barcode.
        /// </summary>
        public PdfColor BackgroundColor {
            get {
                return backgroundColor;
            }
            set {
                backgroundColor = value;
            }
        }

        /// <summary>
        /// Gets or sets bar color. Using this property it is possible to define bar color for barcode.
        /// By default, bar color is set to black color.
        /// </summary>
        public PdfColor BarColor {
            get {
                return barColor;
            }
            set {
                barColor = value;
            }
        }

        /// <summary>
        /// Gets or sets text color. Using this property it is possible to define text color for printing
        /// barcode data or checksum value. By default, the text color is set to black. Text is printed
        /// only for barcodes that have text representation of data.
        /// </summary>
        public PdfColor TextColor {
            get {
                return textColor;
            }
            set {
                textColor = value;
            }
        }

        /// <summary>
        /// Gets or sets input data to be encoded into barcode.
        /// </summary>
        public string Data {
            get {
                return data;
            }
            set {
                if (!ValidateData(value)) {
                    throw new System.ArgumentOutOfRangeException("Data", "Unsupported characters in barcode data or invalid data length.");
                }

                data = value;
            }
        }

        /// <summary>
        /// Gets quiet zones for this barcode.
        /// </summary>
        public PdfBarcodeQuietZones QuietZones {
            get {
                return quietZones;
            }
        }

        /// <summary>
        /// Gets or sets X dimension for this barcode.
        /// </summary>
        public double XDimension {
            get {
                return xDimension;
            }
            set {

                if (value <= 0) {
                    throw new System.ArgumentOutOfRangeException("XDimension", "XDimension cannot be less than or equal to zero.");
                }

                xDimension = value;
            }
        }

        /// <summary>
        /// Gets or sets Y dimension for this barcode.
        /// </summary>
        public virtual double YDimension {
            get {
                return yDimension;
            }
            set {
                
                if (value <= 0) {
                    throw new System.ArgumentOutOfRangeException("YDimension", "YDimension cannot be less than or equal to zero.");
                }

                yDimension = value;
            }
        }

        /// <summary>
        /// This method is intended to initialize variables for specific barcode.
        /// </summary>
        protected virtual void Initialize() {
        }

        /// <summary>
        /// This method is intended to get actual barcode width.
        /// </summary>
        /// <returns></returns>
        protected virtual double GetActualWidth() {
            return 0;
        }

        /// <summary>
        /// This method is intended to get actual barcode height.
        /// </summary>
        /// <returns></returns>
        protected virtual double GetActualHeight() {
            return 0;
        }

        /// <summary>
        /// This method is intended to verify input data specified for barcode.
        /// Different barcode type support different data.
        /// </summary>
        /// <param name="rawData"></param>
        /// <returns></returns>
        protected internal virtual bool ValidateData(string rawData) {
            return true;
        }

        /// <summary>
        /// This method renders barcode.
        /// </summary>
        protected internal virtual void Render() {            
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
        internal virtual double RenderCharacter(char symbol, double offset, double barTop, double barHeight, double barWidth) {
            return 0;
        }

        /// <summary>
        /// This method renders specified bars list.
        /// </summary>
        /// <param name="bars"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="barWidth"></param>
        /// <param name="barHeight"></param>
        /// <param name="evenIsBar"></param>
        /// <returns></returns>
        protected internal double RenderBars(byte[] bars, double left, double top, double barWidth, double barHeight, bool evenIsBar) {

            double startLeft = left;

            bool _evenIsBar = evenIsBar;

            for (int index = 0; index < bars.Length; index++) {
                if (_evenIsBar) {
                    outputAvailable.FillRectangle(left, top, bars[index] * barWidth, barHeight, barColor);
                }

                left += bars[index] * barWidth;
                _evenIsBar = !_evenIsBar;
            }

            return left - startLeft;
        }

        /// <summary>
        /// This method is intended to convert char to list of bars.
        /// </summary>
        /// <param name="bitCode"></param>
        /// <param name="bitCount"></param>
        /// <param name="barCount"></param>
        /// <param name="stopBarWidth"></param>
        /// <returns></returns>
        protected internal byte[] GetBarsArray(int bitCode, byte bitCount, int barCount, byte stopBarWidth) {

            byte[] bars = new byte[stopBarWidth > 0 ? barCount + 1 : barCount];

            int length = bars.Length - 1;

            if (stopBarWidth > 0) {
                bars[length] = stopBarWidth;
                length--;
            }

            byte run = 0;
            int previousBit = bitCode & 1;

            for (int i = 0; i < bitCount; i++) {
                int bit = (int)(bitCode >> i) & 1;

                if (bit == previousBit) {
                    run++;
                } else {
                    bars[length] = run;
                    length--;
                    run = 1;
                }

                previousBit = bit;
            }

            bars[length] = run;
            return bars;
        }
    }
}
