using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Text read back from fonts with the simple encodings (WinAnsi, MacRoman, PDFDoc, Standard) and Differences arrays.
    public class PdfTextEncodingTests
    {
        // A one-page PDF showing the string (a PDF string literal, escapes allowed) in Helvetica with the given /Encoding value.
        private static string ExtractedText(string encoding, string pdfString)
        {
            var pdf = new MemoryStream();
            var offsets = new List<long>();
            void Write(string text) { var bytes = Encoding.Latin1.GetBytes(text); pdf.Write(bytes, 0, bytes.Length); }
            void Object(string body) { offsets.Add(pdf.Position); Write(offsets.Count + " 0 obj\n" + body + "\nendobj\n"); }

            string content = "BT /F1 12 Tf 50 700 Td (" + pdfString + ") Tj ET";
            Write("%PDF-1.4\n");
            Object("<< /Type /Catalog /Pages 2 0 R >>");
            Object("<< /Type /Pages /Kids [3 0 R] /Count 1 >>");
            Object("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>");
            Object("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding " + encoding + " >>");
            Object("<< /Length " + Encoding.Latin1.GetByteCount(content) + " >>\nstream\n" + content + "\nendstream");
            long xref = pdf.Position;
            Write("xref\n0 6\n0000000000 65535 f \n" + string.Concat(offsets.Select(o => o.ToString("D10") + " 00000 n \n")));
            Write("trailer\n<< /Size 6 /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            pdf.Position = 0;
            return new PdfContentExtractor(new PdfFixedDocument(pdf).Pages[0]).ExtractText().Trim();
        }

        [Theory]
        [InlineData("/WinAnsiEncoding", "\\200 \\344 \\337", "€ ä ß")]
        [InlineData("/MacRomanEncoding", "\\212 \\247 \\333", "ä ß ¤")]
        [InlineData("/PdfDocEncoding", "\\240 \\204 \\030", "€ — ˘")]
        [InlineData("/StandardEncoding", "\\047 \\320 \\341", "’ — Æ")]
        public void SingleByteEncodingsGiveTheirCharacters(string encoding, string pdfString, string expected)
        {
            Assert.Equal(expected, ExtractedText(encoding, pdfString));
        }

        [Fact]
        public void DifferencesNameGlyphsFromTheAdobeGlyphListAndUniNames()
        {
            string encoding = "<< /BaseEncoding /WinAnsiEncoding /Differences [65 /Alpha /uni20AC 97 /adieresis] >>";

            Assert.Equal("Α€ä C", ExtractedText(encoding, "ABa C")); // Greek capital Alpha
        }
    }
}
