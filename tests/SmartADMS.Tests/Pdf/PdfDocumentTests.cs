using System;
using System.IO;
using System.Linq;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Create, open and save a document.
    public class PdfDocumentTests
    {
        internal static PdfFixedDocument Reload(PdfFixedDocument document, bool compressObjects = false)
        {
            var stream = new MemoryStream();
            document.Save(stream, compressObjects);
            stream.Position = 0;
            return new PdfFixedDocument(stream);
        }

        [Fact]
        public void SavedDocumentOpensWithItsPagesInformationAndText()
        {
            var document = new PdfFixedDocument();
            document.DocumentInformation = new PdfDocumentInformation { Title = "Load ticket", Author = "SmartADMS" };
            var first = document.Pages.Add();
            first.Width = 144;
            first.Height = 252;
            first.Graphics.DrawString("Ticket 4711", new PdfStandardFont(PdfStandardFontFace.Helvetica, 8), new PdfBrush(PdfRgbColor.Black), 5, 45);
            var second = document.Pages.Add();
            second.Rotation = 90;

            foreach (bool compress in new[] { false, true })
            {
                var read = Reload(document, compress);
                Assert.Equal(2, read.Pages.Count);
                Assert.Equal(144, read.Pages[0].Width);
                Assert.Equal(252, read.Pages[0].Height);
                Assert.Equal(90, read.Pages[1].Rotation);
                Assert.Equal("Load ticket", read.DocumentInformation.Title);
                Assert.Equal("SmartADMS", read.DocumentInformation.Author);
                Assert.Contains("Ticket 4711", new PdfContentExtractor(read.Pages[0]).ExtractText());
            }
        }

        [Fact]
        public void SavedBytesAreAPdfFileWithHeaderAndTrailer()
        {
            var document = new PdfFixedDocument();
            document.Pages.Add();
            var stream = new MemoryStream();
            document.Save(stream);
            string text = Encoding.ASCII.GetString(stream.ToArray());
            Assert.StartsWith("%PDF-1.", text);
            Assert.EndsWith("%%EOF", text.TrimEnd());
            Assert.Contains("startxref", text);
        }

        [Fact]
        public void OpenedDocumentEditedAndSavedAgainKeepsOldAndNewContent()
        {
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawString("First save", new PdfStandardFont(PdfStandardFontFace.Courier, 10), new PdfBrush(PdfRgbColor.Black), 50, 50);

            var read = Reload(document);
            read.Pages[0].Rotation = 180;
            read.Pages[0].Graphics.DrawString("Edited", new PdfStandardFont(PdfStandardFontFace.Courier, 10), new PdfBrush(PdfRgbColor.Black), 50, 80);
            read.Pages.Add().Graphics.DrawString("Second save", new PdfStandardFont(PdfStandardFontFace.Courier, 10), new PdfBrush(PdfRgbColor.Black), 50, 50);
            var again = Reload(read);

            Assert.Equal(2, again.Pages.Count);
            Assert.Equal(180, again.Pages[0].Rotation);
            Assert.Contains("First save", new PdfContentExtractor(again.Pages[0]).ExtractText());
            Assert.Contains("Edited", new PdfContentExtractor(again.Pages[0]).ExtractText());
            Assert.Contains("Second save", new PdfContentExtractor(again.Pages[1]).ExtractText());
        }

        [Fact]
        public void IncrementalUpdateAppendsTheNewTextAndKeepsTheOld()
        {
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawString("Old text", new PdfStandardFont(PdfStandardFontFace.Helvetica, 12), new PdfBrush(PdfRgbColor.Black), 50, 50);
            var stream = new MemoryStream();
            document.Save(stream);
            long firstLength = stream.Length;

            // opened with features, the document is saved as an update appended to the same stream
            stream.Position = 0;
            var update = new PdfFixedDocument(stream, new PdfDocumentFeatures { EnablePageGraphics = true });
            update.Pages[0].Graphics.DrawString("New text", new PdfStandardFont(PdfStandardFontFace.Helvetica, 12), new PdfBrush(PdfRgbColor.Black), 50, 100);
            update.Save(stream);

            Assert.True(stream.Length > firstLength);
            stream.Position = 0;
            string text = new PdfContentExtractor(new PdfFixedDocument(stream).Pages[0]).ExtractText();
            Assert.Contains("Old text", text);
            Assert.Contains("New text", text);
        }

        [Fact]
        public void IncrementalUpdateOfAFileWithAnXrefStreamListsTheNewXrefStream()
        {
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawString("Old text", new PdfStandardFont(PdfStandardFontFace.Helvetica, 12), new PdfBrush(PdfRgbColor.Black), 50, 50);
            var stream = new MemoryStream();
            document.Save(stream, true);

            stream.Position = 0;
            var update = new PdfFixedDocument(stream, new PdfDocumentFeatures { EnablePageGraphics = true });
            update.Pages[0].Graphics.DrawString("New text", new PdfStandardFont(PdfStandardFontFace.Helvetica, 12), new PdfBrush(PdfRgbColor.Black), 50, 100);
            update.Save(stream);

            // the appended xref stream is the last object: /Size counts it and its /Index gives its offset
            stream.Position = 0;
            var read = new PdfFixedDocument(stream);
            var xref = Assert.IsType<PdfCosStream>(read.GetCosObjectByNumber((uint)read.GetCosObjectCount() - 1));
            Assert.Equal("/XRef", xref["/Type"].ToString());
            Assert.Contains("New text", new PdfContentExtractor(read.Pages[0]).ExtractText());
        }

        [Fact]
        public void OpeningBytesThatAreNoPdfFails()
        {
            Assert.ThrowsAny<Exception>(() => new PdfFixedDocument(new MemoryStream(Encoding.ASCII.GetBytes("not a pdf file at all"))));
        }

        [Fact]
        public void PagesRemovedAndInsertedFirstInAnOpenedDocumentAreSavedInOrder()
        {
            var font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            var document = new PdfFixedDocument();
            foreach (string text in new[] { "one", "two", "three" })
            {
                document.Pages.Add().Graphics.DrawString(text, font, new PdfBrush(PdfRgbColor.Black), 10, 10);
            }

            var read = Reload(document);
            read.Pages.RemoveAt(1);
            read.Pages.Insert(0, new PdfPage());
            read.Pages[0].Graphics.DrawString("zero", font, new PdfBrush(PdfRgbColor.Black), 10, 10);

            var again = Reload(read);
            Assert.Equal(new[] { "zero", "one", "three" }, again.Pages.Select(p => new PdfContentExtractor(p).ExtractText().Trim()));
        }

        [Fact]
        public void VersionViewerSettingsAndPageLabelsAreKept()
        {
            var document = new PdfFixedDocument();
            for (int i = 0; i < 6; i++)
            {
                document.Pages.Add();
            }
            document.PdfVersion = PdfVersion.Version17;
            document.DisplayMode = PdfDisplayMode.UseOutlines;
            document.PageLayout = PdfPageLayout.TwoColumnLeft;
            document.ViewerPreferences = new PdfViewerPreferences { HideToolbar = true, DisplayDocumentTitle = true };
            document.PageLabelingRanges.Add(new PdfPageLabelingRange { DocumentPageNumber = 0, PageLabelNumberStyle = PdfPageLabelNumberStyle.LowercaseRoman });
            document.PageLabelingRanges.Add(new PdfPageLabelingRange { DocumentPageNumber = 2, Prefix = "T-", LabelPageNumber = 1, PageLabelNumberStyle = PdfPageLabelNumberStyle.Arabic });

            var stream = new MemoryStream();
            document.Save(stream);
            Assert.StartsWith("%PDF-1.7", Encoding.ASCII.GetString(stream.ToArray(), 0, 8));
            stream.Position = 0;
            var read = new PdfFixedDocument(stream);
            Assert.Equal(PdfVersion.Version17, read.PdfVersion);
            Assert.Equal(PdfDisplayMode.UseOutlines, read.DisplayMode);
            Assert.Equal(PdfPageLayout.TwoColumnLeft, read.PageLayout);
            Assert.True(read.ViewerPreferences.HideToolbar);
            Assert.True(read.ViewerPreferences.DisplayDocumentTitle);
            Assert.False(read.ViewerPreferences.HideMenubar);
            Assert.Equal(new[] { "0::1:LowercaseRoman", "2:T-:1:Arabic" },
                read.PageLabelingRanges.Select(l => l.DocumentPageNumber + ":" + l.Prefix + ":" + l.LabelPageNumber + ":" + l.PageLabelNumberStyle));
        }
    }
}
