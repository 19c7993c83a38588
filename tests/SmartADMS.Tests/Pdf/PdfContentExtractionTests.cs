using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Redaction;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Content extraction, search, redaction, Bates numbers.
    public class PdfContentExtractionTests
    {
        private static PdfFixedDocument Reload(PdfFixedDocument document)
        {
            var stream = new MemoryStream();
            document.Save(stream);
            stream.Position = 0;
            return new PdfFixedDocument(stream);
        }

        private static PdfFixedDocument TwoLines()
        {
            var document = new PdfFixedDocument();
            var page = document.Pages.Add();
            var font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 12);
            var brush = new PdfBrush(PdfRgbColor.Black);
            page.Graphics.DrawString("Load ticket 4711", font, brush, 50, 100);
            page.Graphics.DrawString("Hauler Acme Trucking", font, brush, 50, 200);
            return document;
        }

        [Fact]
        public void ExtractedTextAndSearchFindWhatWasDrawn()
        {
            var page = Reload(TwoLines()).Pages[0];
            var extractor = new PdfContentExtractor(page);

            var text = extractor.ExtractText();
            Assert.Contains("Load ticket 4711", text);
            Assert.Contains("Hauler Acme Trucking", text);

            var results = extractor.SearchText("Acme");
            Assert.Single(results);
            Assert.Equal("Acme", results[0].Text);
            Assert.InRange(results[0].VisualBounds.Top, 185, 205);
            Assert.Empty(extractor.SearchText("Zebra"));
        }

        [Fact]
        public void RedactedAreaLosesItsTextAndKeepsTheRest()
        {
            var document = TwoLines();
            var redactor = new PdfContentRedactor(document.Pages[0]);
            redactor.BeginRedaction();
            redactor.RedactArea(new PdfVisualRectangle(40, 190, 300, 20));
            redactor.ApplyRedaction();

            var text = new PdfContentExtractor(Reload(document).Pages[0]).ExtractText();
            Assert.Contains("Load ticket 4711", text);
            Assert.DoesNotContain("Acme", text);
        }

        [Fact]
        public void BatesNumbersAreWrittenPerPageAndReadBackAndRemoved()
        {
            var document = new PdfFixedDocument();
            document.Pages.Add();
            document.Pages.Add();
            var provider = new PdfBatesNumberProvider { Prefix = "ADMS-", NumberOfDigits = 5, StartNumber = 41 };
            var appearance = new PdfBatesNumberAppearance { Location = new PdfPoint(300, 750) };
            PdfBatesNumber.WriteBatesNumber(document, provider, appearance);

            var read = Reload(document);
            Assert.Equal("ADMS-00041", PdfBatesNumber.ReadBatesNumber(read.Pages[0]));
            Assert.Equal("ADMS-00042", PdfBatesNumber.ReadBatesNumber(read.Pages[1]));
            Assert.Contains("ADMS-00042", new PdfContentExtractor(read.Pages[1]).ExtractText());

            PdfBatesNumber.RemoveBatesNumber(read.Pages[1]);
            Assert.Equal("", PdfBatesNumber.ReadBatesNumber(Reload(read).Pages[1]));
        }

        [Fact]
        public void SearchOptionsChooseCaseWholeWordsAndPatterns()
        {
            var extractor = new PdfContentExtractor(Reload(TwoLines()).Pages[0]);

            Assert.Empty(extractor.SearchText("acme", PdfTextSearchOptions.CaseSensitiveSearch));
            Assert.Single(extractor.SearchText("Acme", PdfTextSearchOptions.CaseSensitiveSearch));
            Assert.Equal("Trucking", Assert.Single(extractor.SearchText("trucking")).Text);
            Assert.Single(extractor.SearchText("Truck"));
            Assert.Empty(extractor.SearchText("Truck", PdfTextSearchOptions.WholeWordSearch));
            Assert.Equal("4711", Assert.Single(extractor.SearchText(@"\d{4}", PdfTextSearchOptions.RegExSearch)).Text);
        }

        // A small RGB PNG (no filter; 4 x 2 by default), built here so the tests need no image file.
        internal static readonly byte[] Pixels = { 255, 0, 0, 0, 255, 0, 0, 0, 255, 255, 255, 255, 0, 0, 0, 128, 128, 128, 255, 255, 0, 0, 255, 255 };

        internal static byte[] Png(int width = 4, int height = 2, byte[] pixels = null)
        {
            static uint Crc(byte[] data)
            {
                uint crc = 0xFFFFFFFF;
                foreach (byte b in data)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
                return ~crc;
            }
            static void Chunk(Stream png, string type, byte[] data)
            {
                var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
                png.Write(BitConverter.GetBytes(BinaryPrimitives.ReverseEndianness(data.Length)));
                png.Write(typed);
                png.Write(BitConverter.GetBytes(BinaryPrimitives.ReverseEndianness(Crc(typed))));
            }
            var rows = new MemoryStream();
            using (var z = new ZLibStream(rows, CompressionLevel.Optimal, true))
            {
                pixels = pixels ?? Pixels;
                for (int y = 0; y < height; y++) { z.WriteByte(0); z.Write(pixels, y * width * 3, width * 3); }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, (byte)width, 0, 0, 0, (byte)height, 8, 2, 0, 0, 0 });
            Chunk(png, "IDAT", rows.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        [Fact]
        public void ExtractedImageHasItsSizePlacementAndPixels()
        {
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawImage(new PdfPngImage(new MemoryStream(Png())), 100, 200, 80, 40);

            var image = Assert.Single(new PdfContentExtractor(Reload(document).Pages[0]).ExtractImages(true));
            Assert.Equal(4, image.Width);
            Assert.Equal(2, image.Height);
            Assert.Equal(80, image.DisplayWidth, 3);
            Assert.Equal(40, image.DisplayHeight, 3);
            Assert.Equal(100, image.ImageCorners.Min(c => c.X), 3);
            Assert.Equal(200, image.ImageCorners.Min(c => c.Y), 3);

            var raw = new MemoryStream();
            image.Save(raw, PdfVisualImageSaveFormat.Raw);
            Assert.Equal(Pixels, raw.ToArray());
            var png = new MemoryStream();
            image.Save(png, PdfVisualImageSaveFormat.Png);
            Assert.Equal(new byte[] { 137, 80, 78, 71, 0, 0, 0, 4, 0, 0, 0, 2 }, png.ToArray().Take(4).Concat(png.ToArray().Skip(16).Take(8)));
        }

        [Fact]
        public void RedactingOneWordKeepsItsNeighbours()
        {
            var document = TwoLines();
            var acme = new PdfContentExtractor(Reload(TwoLines()).Pages[0]).SearchText("Acme")[0].VisualBounds;
            var redactor = new PdfContentRedactor(document.Pages[0]);
            redactor.BeginRedaction();
            redactor.RedactArea(new PdfVisualRectangle(acme.Left, acme.Top, acme.Width, acme.Height));
            redactor.ApplyRedaction();

            var text = new PdfContentExtractor(Reload(document).Pages[0]).ExtractText();
            Assert.Contains("Hauler", text);
            Assert.Contains("Trucking", text);
            Assert.DoesNotContain("Acme", text);
        }

        [Fact]
        public void RedactingALoadedPageAlsoTakesWhatWasDrawnAfterLoading()
        {
            var document = Reload(TwoLines());
            document.Pages[0].Graphics.DrawString("Driver Acme Smith", new PdfStandardFont(PdfStandardFontFace.Helvetica, 12), new PdfBrush(PdfRgbColor.Black), 50, 300);
            var redactor = new PdfContentRedactor(document.Pages[0]);
            redactor.BeginRedaction();
            foreach (var acme in new PdfContentExtractor(Reload(document).Pages[0]).SearchText("Acme"))
            {
                redactor.RedactArea(new PdfVisualRectangle(acme.VisualBounds.Left, acme.VisualBounds.Top, acme.VisualBounds.Width, acme.VisualBounds.Height));
            }
            redactor.ApplyRedaction();

            var text = new PdfContentExtractor(Reload(document).Pages[0]).ExtractText();
            Assert.Contains("Hauler", text);
            Assert.Contains("Driver", text);
            Assert.DoesNotContain("Acme", text);
        }

        [Fact]
        public void RedactingTextShownWithQuoteOperatorsKeepsTheNextLinesInPlace()
        {
            var document = new PdfFixedDocument();
            var font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 12);
            var content = new PdfContentStream(document.Pages.Add().Graphics);
            content.SetTextFontAndSize(font, 12);
            content.WriteBytes(Encoding.ASCII.GetBytes("BT 20 TL 1 0 0 -1 50 100 Tm (Load ticket 4711) Tj (Hauler Acme Trucking) ' 0 1 (Driver Acme Smith) \" (Site 9 landfill) ' ET\n"));
            var redactor = new PdfContentRedactor(document.Pages[0]);
            redactor.BeginRedaction();
            foreach (var acme in new PdfContentExtractor(Reload(document).Pages[0]).SearchText("Acme"))
            {
                redactor.RedactArea(new PdfVisualRectangle(acme.VisualBounds.Left, acme.VisualBounds.Top, acme.VisualBounds.Width, acme.VisualBounds.Height));
            }
            redactor.ApplyRedaction();

            var extractor = new PdfContentExtractor(Reload(document).Pages[0]);
            Assert.DoesNotContain("Acme", extractor.ExtractText());
            // the redacted lines still move to the next line and " still sets 0 Tw 1 Tc: the last line stays on the fourth baseline, a point wider per glyph
            var last = extractor.ExtractTextFragments().Single(f => f.Text.Contains("landfill"));
            Assert.Equal(160, last.FragmentCorners.Max(p => p.Y), 2);
            Assert.Equal(Mivoza.Pdf.Graphics.Text.PdfTextEngine.MeasureString("Site 9 landfill", font).Width + 15, last.FragmentCorners.Max(p => p.X) - 50, 2);
        }

        [Theory]
        [InlineData(PdfContentRedactType.Text, false, true)]
        [InlineData(PdfContentRedactType.Image, true, false)]
        [InlineData(PdfContentRedactType.Text | PdfContentRedactType.Image, false, false)]
        public void RedactionTakesOnlyTheChosenKindAndPaintsTheArea(PdfContentRedactType kind, bool textLeft, bool pixelsLeft)
        {
            var document = new PdfFixedDocument();
            var page = document.Pages.Add();
            page.Graphics.DrawImage(new PdfPngImage(new MemoryStream(Png())), 100, 100, 80, 40);
            page.Graphics.DrawString("Driver Jones", new PdfStandardFont(PdfStandardFontFace.Helvetica, 12), new PdfBrush(PdfRgbColor.Black), 100, 160);
            var redactor = new PdfContentRedactor(page);
            redactor.BeginRedaction();
            redactor.RedactArea(new PdfVisualRectangle(90, 90, 200, 100), new PdfRgbColor(255, 0, 0), kind);
            redactor.ApplyRedaction();

            var extractor = new PdfContentExtractor(Reload(document).Pages[0]);
            Assert.Equal(textLeft, extractor.ExtractText().Contains("Jones"));
            Assert.Equal(pixelsLeft, RawPixels(Assert.Single(extractor.ExtractImages(true))).SequenceEqual(Pixels));
            var fill = extractor.ExtractVisualObjects(false).OfType<PdfPathVisualObject>().Select(p => p.Brush?.Color).OfType<PdfRgbColor>();
            Assert.Contains(fill, c => c.R == 255 && c.G == 0 && c.B == 0);
        }

        internal static byte[] RawPixels(PdfVisualImage image)
        {
            var raw = new MemoryStream();
            image.Save(raw, PdfVisualImageSaveFormat.Raw);
            return raw.ToArray();
        }

        [Fact]
        public void RedactingPartOfAnImageBlanksOnlyThosePixels()
        {
            var document = new PdfFixedDocument();
            var page = document.Pages.Add();
            page.Graphics.DrawImage(new PdfPngImage(new MemoryStream(Png())), 100, 100, 80, 40);
            var redactor = new PdfContentRedactor(page);
            redactor.BeginRedaction();
            redactor.RedactArea(new PdfVisualRectangle(90, 90, 40, 60), null, PdfContentRedactType.Image);
            redactor.ApplyRedaction();

            var pixels = RawPixels(Assert.Single(new PdfContentExtractor(Reload(document).Pages[0]).ExtractImages(true)));
            for (int y = 0; y < 2; y++)
            {
                Assert.NotEqual(Pixels.Skip(y * 12).Take(6), pixels.Skip(y * 12).Take(6));
                Assert.Equal(Pixels.Skip(y * 12 + 6).Take(6), pixels.Skip(y * 12 + 6).Take(6));
            }

            // a JPEG 2000 image, whose pixels aren't decoded here, is no longer drawn
            document = new PdfFixedDocument();
            page = document.Pages.Add();
            page.Graphics.DrawImage(new PdfJpeg2000Image(new MemoryStream(PdfGraphicsTests.Jpeg2000Header)), 100, 100, 80, 40);
            redactor = new PdfContentRedactor(page);
            redactor.BeginRedaction();
            redactor.RedactArea(new PdfVisualRectangle(90, 90, 40, 60), null, PdfContentRedactType.Image);
            redactor.ApplyRedaction();
            Assert.Empty(new PdfContentExtractor(Reload(document).Pages[0]).ExtractImages(true));
        }

        [Fact]
        public void DrawingAfterBatesRemovalKeepsThePageContent()
        {
            var document = TwoLines();
            PdfBatesNumber.WriteBatesNumber(document, new PdfBatesNumberProvider { Prefix = "ADMS-" }, new PdfBatesNumberAppearance { Location = new PdfPoint(300, 750) });
            PdfBatesNumber.RemoveBatesNumber(document.Pages[0]);
            document.Pages[0].Graphics.DrawString("Delivered", new PdfStandardFont(PdfStandardFontFace.Helvetica, 12), new PdfBrush(PdfRgbColor.Black), 50, 300);

            var text = new PdfContentExtractor(Reload(document).Pages[0]).ExtractText();
            Assert.Contains("Load ticket 4711", text);
            Assert.Contains("Hauler Acme Trucking", text);
            Assert.Contains("Delivered", text);
            Assert.DoesNotContain("ADMS-", text);
        }

        [Fact]
        public void FragmentsCarryFontSizeColourPlacementAndGlyphs()
        {
            var document = new PdfFixedDocument();
            var page = document.Pages.Add();
            page.Graphics.DrawString("Haul", new PdfStandardFont(PdfStandardFontFace.HelveticaBold, 20), new PdfBrush(new PdfRgbColor(0, 128, 0)), 72, 144);
            page.Graphics.DrawString("small", new PdfStandardFont(PdfStandardFontFace.TimesRoman, 8), new PdfBrush(PdfRgbColor.Black), 72, 300);

            var fragments = new PdfContentExtractor(Reload(document).Pages[0]).ExtractTextFragments();
            Assert.Equal(2, fragments.Count);
            var haul = fragments[0];
            Assert.Equal("Haul", haul.Text);
            Assert.Equal("Helvetica-Bold", haul.PostScriptFontName);
            Assert.Equal(20, haul.FontSize, 3);
            var green = Assert.IsType<PdfRgbColor>(haul.Brush.Color);
            Assert.Equal(new byte[] { 0, 128, 0 }, new[] { green.R, green.G, green.B });
            Assert.Equal(72, haul.FragmentCorners.Min(c => c.X), 1);
            Assert.InRange(haul.FragmentCorners.Min(c => c.Y), 140, 150);
            Assert.Equal(4, haul.Glyphs.Count);
            // Helvetica-Bold widths: H 722, a 556, u 611, l 278 per 1000 em
            Assert.Equal((722 + 556 + 611 + 278) * 20 / 1000.0, haul.FragmentCorners.Max(c => c.X) - haul.FragmentCorners.Min(c => c.X), 1);
            Assert.Equal("Times-Roman", fragments[1].PostScriptFontName);
            Assert.Equal(8, fragments[1].FontSize, 3);
        }

        [Fact]
        public void RedactionAnnotationsMarkWhatIsTakenAndPaintTheirOverlay()
        {
            var document = TwoLines();
            var page = document.Pages[0];
            var mark = new PdfRedactionAnnotation { OverlayInteriorColor = new PdfRgbColor(0, 0, 255) };
            page.Annotations.Add(mark);
            mark.VisualRectangle = new PdfVisualRectangle(40, 190, 300, 20);
            new PdfContentRedactor(page).RedactAnnotations();

            var read = Reload(document).Pages[0];
            var extractor = new PdfContentExtractor(read);
            var text = extractor.ExtractText();
            Assert.Contains("Load ticket 4711", text);
            Assert.DoesNotContain("Acme", text);
            var fills = extractor.ExtractVisualObjects(false).OfType<PdfPathVisualObject>().Select(p => p.Brush?.Color).OfType<PdfRgbColor>();
            Assert.Contains(fills, c => c.R == 0 && c.G == 0 && c.B == 255);
        }
    }
}
