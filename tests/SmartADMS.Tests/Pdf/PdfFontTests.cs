using System.IO;
using System.Linq;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Fonts.
    public class PdfFontTests
    {
        private static PdfTextFragmentCollection DrawAndRead(PdfFont font, string text)
        {
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawString(text, font, new PdfBrush(PdfRgbColor.Black), 50, 50);
            return new PdfContentExtractor(PdfDocumentTests.Reload(document).Pages[0]).ExtractTextFragments();
        }

        [Theory]
        [InlineData(PdfStandardFontFace.Helvetica, "Helvetica")]
        [InlineData(PdfStandardFontFace.HelveticaBold, "Helvetica-Bold")]
        [InlineData(PdfStandardFontFace.TimesRomanItalic, "Times-Italic")]
        [InlineData(PdfStandardFontFace.CourierBoldItalic, "Courier-BoldOblique")]
        public void StandardFontIsWrittenUnderItsPostScriptNameAndSize(PdfStandardFontFace face, string postScriptName)
        {
            var fragment = DrawAndRead(new PdfStandardFont(face, 9), "Fld Tkt 4711").Single();
            Assert.Equal("Fld Tkt 4711", fragment.Text);
            Assert.Equal(postScriptName, fragment.PostScriptFontName);
            Assert.Equal(9, fragment.FontSize);
        }

        [Fact]
        public void StandardFontMeasuresWithItsMetrics()
        {
            // Helvetica widths (per 1000): A 667, M 833, S 667; Courier is monospaced at 600
            Assert.Equal(30.0, PdfTextEngine.MeasureString("AMMS", new PdfStandardFont(PdfStandardFontFace.Helvetica, 10)).Width, 3);
            Assert.Equal(24.0, PdfTextEngine.MeasureString("iiWW", new PdfStandardFont(PdfStandardFontFace.Courier, 10)).Width, 3);
        }

        [Fact]
        public void WinAnsiCharactersOutsideAsciiComeBack()
        {
            var fragment = DrawAndRead(new PdfStandardFont(PdfStandardFontFace.Helvetica, 10), "Müller – 5 €").Single();
            Assert.Equal("Müller – 5 €", fragment.Text);
        }

        [Fact]
        public void Type3FontKeepsItsGlyphProceduresAndWidths()
        {
            var font = new PdfType3Font("Ticks");
            font.FontMatrix = new PdfMatrix(0.001, 0, 0, 0.001, 0, 0);
            font.FontBBox = new PdfStandardRectangle(0, 0, 1000, 1000);
            font.FirstChar = (byte)'A';
            font.LastChar = (byte)'B';
            font.Widths = new double[] { 500, 800 };
            var glyph = new PdfType3Glyph((byte)'A', new PdfSize(500, 0));
            glyph.Graphics.DrawRectangle(new PdfBrush(), 0, 0, 400, 700);
            font.Glyphs.Add(glyph);
            font.Size = 20;

            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawString("AA", font, new PdfBrush(PdfRgbColor.Black), 50, 50);
            var stream = new MemoryStream();
            document.Save(stream);
            string bytes = Encoding.ASCII.GetString(stream.ToArray());
            Assert.Contains("/Subtype /Type3", bytes);
            Assert.Contains("/CharProcs", bytes);

            stream.Position = 0;
            var fragment = new PdfContentExtractor(new PdfFixedDocument(stream).Pages[0]).ExtractTextFragments().Single();
            Assert.Equal("AA", fragment.Text);
            // each glyph advances 500/1000 of the 20-point size; B (not drawn) has its own width
            Assert.Equal(26, PdfTextEngine.MeasureString("AB", font).Width, 3);
            double width = fragment.FragmentCorners.Max(p => p.X) - fragment.FragmentCorners.Min(p => p.X);
            Assert.Equal(20, width, 1);
        }
    }
}
