using System.IO;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Redaction;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Job 35: content extraction, search, redaction, Bates numbers.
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
    }
}
