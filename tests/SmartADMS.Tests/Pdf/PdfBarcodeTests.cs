using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Xunit;
using ZXing.Common;

namespace SmartADMS.Tests.Pdf
{
    // 1-D barcodes and QR codes, read back from the saved page and decoded with ZXing.
    public class PdfBarcodeTests
    {
        // The dark rectangles drawn on the page, in modules from the first one's corner.
        private static List<int[]> DarkModules(PdfBarcode barcode, out string text)
        {
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawBarcode(barcode, 100, 100);
            var extractor = new PdfContentExtractor(PdfDocumentTests.Reload(document).Pages[0]);
            text = extractor.ExtractText();
            var boxes = extractor.ExtractVisualObjects(false).OfType<PdfPathVisualObject>()
                .Where(p => !p.IsClippingPath && p.Brush != null && p.Brush.Color is PdfRgbColor c && c.R == 0 && c.G == 0 && c.B == 0)
                .Select(p => p.PathItems.Where(i => i.Points != null).SelectMany(i => i.Points).ToList())
                .Select(pts => new[] { pts.Min(q => q.X), pts.Min(q => q.Y), pts.Max(q => q.X), pts.Max(q => q.Y) }).ToList();
            double x0 = boxes.Min(b => b[0]), y0 = boxes.Min(b => b[1]), d = barcode.XDimension;
            return boxes.Select(b => b.Select((v, i) => (int)Math.Round((v - (i % 2 == 0 ? x0 : y0)) / d)).ToArray()).ToList();
        }

        private static BitArray Row(List<int[]> bars, int quiet)
        {
            var row = new BitArray(bars.Max(b => b[2]) + 2 * quiet);
            foreach (var bar in bars)
            {
                for (int x = bar[0]; x < bar[2]; x++)
                {
                    row[x + quiet] = true;
                }
            }
            return row;
        }

        [Fact]
        public void OneDimensionalBarcodesDecodeToTheirDataAndShowIt()
        {
            var code128 = DarkModules(new PdfCode128Barcode("T-1042") { XDimension = 1 }, out string text128);
            Assert.Equal("T-1042", new ZXing.OneD.Code128Reader().decodeRow(0, Row(code128, 10), null).Text);
            Assert.Contains("T-1042", text128);

            var code39 = DarkModules(new PdfCode39Barcode("LOAD 42") { XDimension = 1 }, out string text39);
            Assert.Equal("LOAD 42", new ZXing.OneD.Code39Reader().decodeRow(0, Row(code39, 10), null).Text);
            Assert.Contains("LOAD 42", text39);

            // EAN-13 adds its check digit (1 for 400638133393)
            var ean = DarkModules(new PdfEan13Barcode("400638133393") { XDimension = 1 }, out string textEan);
            Assert.Equal("4006381333931", new ZXing.OneD.EAN13Reader().decodeRow(0, Row(ean, 10), null).Text);
            // its first digit stands apart, left of the bars
            Assert.Equal("4006381333931", string.Concat(textEan.Where(char.IsDigit)));
        }

        [Fact]
        public void UspsPicNumberNotStartingWith91IsShownWithItsCheckDigit()
        {
            // 21 digits and the check digit 2, in groups of four
            DarkModules(new PdfUspsPicBarcode("940011189922385544357") { XDimension = 1 }, out string text);
            Assert.Contains("9400 1118 9922 3855 4435 72", text);
        }

        [Fact]
        public void QrCodeDecodesToTheTicketStringAndIsSizedByItsVersion()
        {
            // as the app's ticket: XDimension 2, Kanji/Shift-JIS character set
            string data = "T-1042|LOADER01|Vegetative|12/10/2026 09:30:00|30.6954,-88.0399";
            var barcode = new PdfQrBarcode { XDimension = 2, Data = data, CharacterSet = PdfQrBarcodeCharacterSet.KanjiShiftJis };
            var modules = DarkModules(barcode, out _);

            int size = modules.Max(m => m[2]);
            Assert.Equal(0, (size - 17) % 4);
            Assert.Equal((size + 8) * 2, barcode.Width);
            Assert.Equal(barcode.Width, barcode.Height);

            var matrix = new BitMatrix(size, size);
            foreach (var m in modules)
            {
                matrix.setRegion(m[0], m[1], m[2] - m[0], m[3] - m[1]);
            }
            Assert.Equal(data, new ZXing.QrCode.Internal.Decoder().decode(matrix, null).Text);
        }

        [Fact]
        public void QrSymbolGrowsWithDataAndErrorCorrection()
        {
            double small = new PdfQrBarcode { XDimension = 1, Data = "T1" }.Width;
            double longer = new PdfQrBarcode { XDimension = 1, Data = new string('x', 100) }.Width;
            double low = new PdfQrBarcode { XDimension = 1, Data = new string('x', 40), ErrorCorrectionLevel = PdfQrBarcodeErrorCorrectionLevel.L }.Width;
            double high = new PdfQrBarcode { XDimension = 1, Data = new string('x', 40), ErrorCorrectionLevel = PdfQrBarcodeErrorCorrectionLevel.H }.Width;
            Assert.Equal(21 + 8, small);
            Assert.True(longer > small);
            Assert.True(high > low);
        }

        [Fact]
        public void DataTheSymbologyCannotHoldIsRefused()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new PdfEan13Barcode("40063813339X"));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PdfEan13Barcode("4006"));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PdfCode39Barcode("load"));
            Assert.Throws<PdfBarcodeException>(() => new PdfQrBarcode { Data = new string('x', 5000) }.Width);
        }

        public static TheoryData<PdfBarcode, ZXing.OneD.OneDReader, string> MoreSymbologies => new TheoryData<PdfBarcode, ZXing.OneD.OneDReader, string>
        {
            { new PdfEan8Barcode("9638507"), new ZXing.OneD.EAN8Reader(), "96385074" },
            { new PdfUpcaBarcode("03600029145"), new ZXing.OneD.UPCAReader(), "036000291452" },
            { new PdfCode93Barcode("TICKET-42"), new ZXing.OneD.Code93Reader(), "TICKET-42" },
            { new PdfCodabarBarcode("40156-$:/.+"), new ZXing.OneD.CodaBarReader(), "40156-$:/.+" },
            { new PdfCode25InterleavedBarcode("1234567890"), new ZXing.OneD.ITFReader(), "1234567890" },
            // 12345678 and its check digit 8 in six base-32 symbols
            { new PdfCode32Barcode("12345678"), new ZXing.OneD.Code39Reader(), "3PRM8N" },
            // a single character takes a path of its own in Code 128
            { new PdfCode128Barcode("A"), new ZXing.OneD.Code128Reader(), "A" },
            // FNC1 (ð) is a symbol of its own among the digit pairs of Code 128C
            { new PdfCode128CBarcode("ð1234"), new ZXing.OneD.Code128Reader(), "1234" },
        };

        [Theory]
        [MemberData(nameof(MoreSymbologies))]
        public void OtherSymbologiesDecodeWithTheirCheckDigits(PdfBarcode barcode, ZXing.OneD.OneDReader reader, string expected)
        {
            barcode.XDimension = 1;
            var bars = DarkModules(barcode, out _);
            Assert.Equal(expected, reader.decodeRow(0, Row(bars, 10), null).Text);
        }
    }
}
