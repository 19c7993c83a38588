using System;
using System.Reflection;
using System.Text;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics {

    /// <summary>
    /// QR Code 2D barcode. The data is encoded in byte mode using the selected character set; the symbol version
    /// is the smallest that holds the data at the selected error correction level. Each module is XDimension wide
    /// and high.
    /// </summary>
    public class PdfQrBarcode : Pdf2DBarcode {

        /// <summary>
        /// This field represents the character set used to convert the data to bytes.
        /// </summary>
        private PdfQrBarcodeCharacterSet characterSet;

        /// <summary>
        /// This field represents the error correction level.
        /// </summary>
        private PdfQrBarcodeErrorCorrectionLevel errorCorrectionLevel;

        /// <summary>
        /// Initializes a new instance of the PdfQrBarcode class.
        /// </summary>
        public PdfQrBarcode() {
            characterSet = PdfQrBarcodeCharacterSet.ISO88591;
            errorCorrectionLevel = PdfQrBarcodeErrorCorrectionLevel.M;

            // QR symbols need four modules of quiet zone on each side
            QuietZones.Left = QuietZones.Right = QuietZones.Top = QuietZones.Bottom = 4;
        }

        /// <summary>
        /// Initializes a new instance of the PdfQrBarcode class with the data to encode.
        /// </summary>
        /// <param name="data">The data to encode.</param>
        public PdfQrBarcode(string data) : this() {
            Data = data;
        }

        /// <summary>
        /// Gets or sets the character set used to encode the data. The default is ISO 8859-1.
        /// </summary>
        public PdfQrBarcodeCharacterSet CharacterSet {
            get {
                return characterSet;
            }
            set {
                characterSet = value;
            }
        }

        /// <summary>
        /// Gets or sets the error correction level. The default is M (15% of the symbol can be restored).
        /// </summary>
        public PdfQrBarcodeErrorCorrectionLevel ErrorCorrectionLevel {
            get {
                return errorCorrectionLevel;
            }
            set {
                errorCorrectionLevel = value;
            }
        }

        /// <summary>
        /// Gets the barcode width: the symbol and its left and right quiet zones.
        /// </summary>
        protected override double GetActualWidth() {
            QrEncoder symbol = EncodeSymbol();
            if (symbol == null) {
                return 0;
            }

            return (symbol.Size + AllocateQueue + ExtractGroup) * xDimension;
        }

        /// <summary>
        /// Gets the barcode height: the symbol and its top and bottom quiet zones.
        /// </summary>
        protected override double GetActualHeight() {
            QrEncoder symbol = EncodeSymbol();
            if (symbol == null) {
                return 0;
            }

            return (symbol.Size + EnableLine + ViewBookmark) * xDimension;
        }

        /// <summary>
        /// Draws the background and the dark modules, one rectangle per horizontal run of dark modules.
        /// </summary>
        protected internal override void Render() {
            QrEncoder symbol = EncodeSymbol();
            if (symbol == null) {
                return;
            }

            if (backgroundColor != null) {
                outputAvailable.FillRectangle(left, previousHandler, GetActualWidth(), GetActualHeight(), backgroundColor);
            }

            double symbolLeft = left + AllocateQueue * xDimension;
            double symbolTop = previousHandler + EnableLine * xDimension;
            int size = symbol.Size;

            for (int y = 0; y < size; y++) {
                int x = 0;
                while (x < size) {
                    if (!symbol.IsDark(x, y)) {
                        x++;
                        continue;
                    }

                    int start = x;
                    while (x < size && symbol.IsDark(x, y)) {
                        x++;
                    }

                    outputAvailable.FillRectangle(symbolLeft + start * xDimension, symbolTop + y * xDimension,
                        (x - start) * xDimension, xDimension, barColor);
                }
            }
        }

        /// <summary>
        /// Encodes the data (or the binary data) as a QR symbol.
        /// </summary>
        /// <returns>The symbol, or null when there is nothing to encode.</returns>
        private QrEncoder EncodeSymbol() {
            int eciDesignator;
            byte[] bytes = GetEncodedData(out eciDesignator);
            if (bytes == null) {
                return null;
            }

            QrEncoder symbol = QrEncoder.Encode(bytes, eciDesignator, (int)errorCorrectionLevel);
            if (symbol == null) {
                throw new PdfBarcodeException("The data is too long for a QR barcode with error correction level " + errorCorrectionLevel + ".");
            }

            return symbol;
        }

        /// <summary>
        /// Converts the data to bytes with the character set. An ECI designator is given when the bytes leave ASCII
        /// and the character set is not ISO 8859-1, the default interpretation of byte mode.
        /// </summary>
        private byte[] GetEncodedData(out int eciDesignator) {
            eciDesignator = -1;

            if (binaryData != null) {
                return binaryData;
            }

            if (data == null) {
                return null;
            }

            byte[] bytes;
            int designator;
            switch (characterSet) {
                case PdfQrBarcodeCharacterSet.Cp437:
                    bytes = GetCodePageBytes(data, 437);
                    designator = 2;
                    break;
                case PdfQrBarcodeCharacterSet.KanjiShiftJis:
                    bytes = GetCodePageBytes(data, 932);
                    designator = 20;
                    break;
                case PdfQrBarcodeCharacterSet.UTF8:
                    bytes = new UTF8Encoding(false).GetBytes(data);
                    designator = 26;
                    break;
                default:
                    bytes = GetLatin1Bytes(data);
                    designator = -1;
                    break;
            }

            for (int i = 0; i < bytes.Length; i++) {
                if (bytes[i] > 0x7F) {
                    eciDesignator = designator;
                    break;
                }
            }

            return bytes;
        }

        private static byte[] GetLatin1Bytes(string text) {
            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < text.Length; i++) {
                bytes[i] = text[i] <= 0xFF ? (byte)text[i] : (byte)'?';
            }

            return bytes;
        }

        /// <summary>
        /// Converts the text with a Windows code page (437 or 932). The code pages come from the platform's code page
        /// provider; where there is none, ASCII (and, for Shift JIS, half-width katakana) is converted and any other
        /// character becomes '?'.
        /// </summary>
        private static byte[] GetCodePageBytes(string text, int codePage) {
            Encoding encoding = GetCodePageEncoding(codePage);
            if (encoding != null) {
                return encoding.GetBytes(text);
            }

            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < text.Length; i++) {
                char c = text[i];
                if (c <= 0x7F) {
                    bytes[i] = (byte)c;
                } else if (codePage == 932 && c >= '\uFF61' && c <= '\uFF9F') {
                    bytes[i] = (byte)(c - 0xFF61 + 0xA1);
                } else {
                    bytes[i] = (byte)'?';
                }
            }

            return bytes;
        }

        private static Encoding GetCodePageEncoding(int codePage) {
            try {
                return Encoding.GetEncoding(codePage);
            } catch (Exception) {
            }

            try {
                Type providerType = Type.GetType("System.Text.CodePagesEncodingProvider, System.Text.Encoding.CodePages");
                if (providerType != null) {
                    PropertyInfo instance = providerType.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
                    EncodingProvider provider = instance != null ? instance.GetValue(null, null) as EncodingProvider : null;
                    if (provider != null) {
                        return provider.GetEncoding(codePage);
                    }
                }
            } catch (Exception) {
            }

            return null;
        }
    }
}
