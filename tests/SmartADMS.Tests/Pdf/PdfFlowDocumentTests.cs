using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.FlowDocument;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Flow documents and tables.
    public class PdfFlowDocumentTests
    {
        private static PdfFixedDocument Reload(PdfDocument document)
        {
            var stream = new MemoryStream();
            document.Save(stream);
            stream.Position = 0;
            return new PdfFixedDocument(stream);
        }

        private static string TextOf(PdfPage page)
        {
            return new PdfContentExtractor(page).ExtractText();
        }

        [Fact]
        public void TextAndTableFlowOntoPagesWithTheHeaderRepeated()
        {
            var flow = new PdfFlowDocument();
            flow.AddContent(new PdfFlowTextContent(new PdfFormattedContent("Daily loads")));
            var table = new PdfFlowTableContent(3);
            table.HeaderRows.AddRowWithCells("Ticket", "Truck", "Yards");
            for (int i = 1; i <= 80; i++)
            {
                table.Rows.AddRowWithCells("T-" + i.ToString("000"), "TRK" + i, (i * 5).ToString());
            }
            flow.AddContent(table);

            var document = Reload(flow);
            Assert.True(document.Pages.Count >= 2);
            var first = TextOf(document.Pages[0]);
            Assert.Contains("Daily loads", first);
            Assert.Contains("Ticket", first);
            Assert.Contains("T-001", first);
            var last = TextOf(document.Pages[document.Pages.Count - 1]);
            Assert.Contains("Ticket", last);
            Assert.Contains("T-080", last);
            Assert.Contains("400", last);
            Assert.DoesNotContain("T-001", last);
        }

        [Fact]
        public void StartNewPageBreaksTheFlow()
        {
            var flow = new PdfFlowDocument();
            flow.AddContent(new PdfFlowTextContent(new PdfFormattedContent("First part")));
            flow.StartNewPage();
            flow.AddContent(new PdfFlowTextContent(new PdfFormattedContent("Second part")));

            var document = Reload(flow);
            Assert.Equal(2, document.Pages.Count);
            Assert.Contains("First part", TextOf(document.Pages[0]));
            Assert.DoesNotContain("Second part", TextOf(document.Pages[0]));
            Assert.Contains("Second part", TextOf(document.Pages[1]));
        }

        [Fact]
        public void HeadingsAreNumberedAndMakeTheContentsPageAndOutline()
        {
            var flow = new PdfFlowDocument();
            foreach (var (title, level) in new[] { ("Loads", 1), ("Morning", 2), ("Disposals", 1) })
            {
                if (title != "Loads")
                {
                    flow.StartNewPage();
                }
                flow.AddContent(new PdfFlowHeadingContent(new PdfFormattedContent(title)) { Level = level, AutoNumber = true });
                flow.AddContent(new PdfFlowTextContent(new PdfFormattedContent(title + " text")));
            }
            flow.GenerateTableOfContents(new PdfFlowDocumentTOCSettings { GenerateContentsPage = true, ContentsPagePosition = 0 });

            var document = Reload(flow);
            Assert.Equal(4, document.Pages.Count);
            var contents = TextOf(document.Pages[0]);
            foreach (var heading in new[] { "Loads", "Morning", "Disposals" })
            {
                Assert.Contains(heading, contents);
            }
            Assert.Contains("1.1", TextOf(document.Pages[2]));
            Assert.Contains("2. Disposals", TextOf(document.Pages[3]));
            Assert.Equal(new[] { "Loads", "Disposals" }, document.Outline.Select(o => o.Title.Split(' ').Last()));
            Assert.Equal("Morning", document.Outline[0].Items[0].Title.Split(' ').Last());
        }

        [Fact]
        public void HeadersAndFootersFollowFirstEvenAndOtherPages()
        {
            PdfFlowDocumentHeader Header(string text)
            {
                var header = new PdfFlowDocumentHeader { TopMargin = 20 };
                header.Content.Add(new PdfFlowTextContent(new PdfFormattedContent(text)));
                return header;
            }
            var flow = new PdfFlowDocument();
            flow.HeadersFooters.MainHeader = Header("Main header");
            flow.HeadersFooters.FirstPageHeader = Header("First header");
            flow.HeadersFooters.EvenPagesHeader = Header("Even header");
            var footer = new PdfFlowDocumentFooter { BottomMargin = 20 };
            footer.Content.Add(new PdfFlowTextContent(new PdfFormattedContent("Ticket footer")));
            flow.HeadersFooters.MainFooter = footer;
            for (int i = 1; i <= 3; i++)
            {
                if (i > 1)
                {
                    flow.StartNewPage();
                }
                flow.AddContent(new PdfFlowTextContent(new PdfFormattedContent("Body " + i)));
            }

            var document = Reload(flow);
            Assert.Equal(3, document.Pages.Count);
            var expected = new[] { "First header", "Even header", "Main header" };
            for (int i = 0; i < 3; i++)
            {
                var text = TextOf(document.Pages[i]);
                Assert.Contains(expected[i], text);
                Assert.Single(expected, h => text.Contains(h));
                Assert.Contains("Body " + (i + 1), text);
                Assert.Contains("Ticket footer", text);
            }
            var words = new PdfContentExtractor(document.Pages[2]).ExtractWords();
            double Top(string word) => words.First(w => w.Text == word).TextFragments[0].FragmentCorners.Min(c => c.Y);
            Assert.True(Top("header") < Top("Body") && Top("Body") < Top("footer"));
        }

        [Fact]
        public void SpannedCellTakesTheWidthOfItsColumnsAndMultilineCellsWrap()
        {
            var flow = new PdfFlowDocument();
            var table = new PdfFlowTableContent(new[] { new PdfFlowTableColumn(100), new PdfFlowTableColumn(100), new PdfFlowTableColumn(200) });
            var total = new PdfFlowTableStringCell("Total yards hauled today") { ColSpan = 2 };
            table.Rows.AddRowWithCells(total, "400");
            table.Rows.AddRowWithCells(new PdfFlowTableStringCell("Vegetative debris from the storm", true), "VEG", "12");
            flow.AddContent(table);

            var page = Reload(flow).Pages[0];
            var words = new PdfContentExtractor(page).ExtractWords();
            PdfPoint[] Corners(string word) => words.First(w => w.Text == word).TextFragments[0].FragmentCorners;
            double left = Corners("Total").Min(c => c.X);
            Assert.Equal(Corners("Total").Min(c => c.Y), Corners("today").Min(c => c.Y), 1);
            Assert.InRange(Corners("400").Min(c => c.X) - left, 200, 400);
            Assert.InRange(Corners("VEG").Min(c => c.X) - left, 100, 200);
            Assert.True(Corners("storm").Min(c => c.Y) > Corners("Vegetative").Min(c => c.Y) + 5);
            Assert.True(Corners("storm").Max(c => c.X) - left <= 100);
        }

        [Fact]
        public void ImagesFlowCentredAndInTableCells()
        {
            var flow = new PdfFlowDocument();
            flow.AddContent(new PdfFlowImageContent(new PdfPngImage(new MemoryStream(PdfContentExtractionTests.Png())), 120, 60) { HorizontalAlign = PdfGraphicAlign.Center });
            var table = new PdfFlowTableContent(2);
            table.Rows.AddRowWithCells("Truck photo", new PdfPngImage(new MemoryStream(PdfContentExtractionTests.Png(2, 1, new byte[] { 9, 9, 9, 7, 7, 7 }))));
            flow.AddContent(table);

            var page = Reload(flow).Pages[0];
            var images = new PdfContentExtractor(page).ExtractImages(true).OrderBy(i => i.ImageCorners.Min(c => c.Y)).ToList();
            Assert.Equal(2, images.Count);
            var centred = images[0];
            Assert.Equal(120, centred.DisplayWidth, 1);
            Assert.Equal(60, centred.DisplayHeight, 1);
            double left = centred.ImageCorners.Min(c => c.X), right = page.Width - centred.ImageCorners.Max(c => c.X);
            Assert.Equal(left, right, 1);
            Assert.Equal(new byte[] { 9, 9, 9, 7, 7, 7 }, PdfContentExtractionTests.RawPixels(images[1]));
            Assert.True(images[1].ImageCorners.Min(c => c.Y) >= centred.ImageCorners.Max(c => c.Y) - 0.5);
            Assert.Contains("Truck photo", TextOf(page));
        }

        [Fact]
        public void PageCreatedChangesOnlyThatPagesSize()
        {
            var defaults = new PdfFlowDocumentDefaults();
            defaults.PageDefaults.Width = 288;
            defaults.PageDefaults.Height = 432;
            var flow = new PdfFlowDocument(defaults);
            int created = 0;
            flow.PageCreated += (sender, e) =>
            {
                if (++created == 2)
                {
                    e.PageDefaults.Width = 432;
                    e.PageDefaults.Height = 288;
                }
            };
            for (int i = 1; i <= 3; i++)
            {
                if (i > 1)
                {
                    flow.StartNewPage();
                }
                flow.AddContent(new PdfFlowTextContent(new PdfFormattedContent("Ticket " + i)));
            }

            var pages = Reload(flow).Pages;
            Assert.Equal(new[] { (288.0, 432.0), (432.0, 288.0), (288.0, 432.0) }, Enumerable.Range(0, 3).Select(i => (pages[i].Width, pages[i].Height)));
            Assert.Contains("Ticket 2", TextOf(pages[1]));
        }

        [Fact]
        public void EveryCompressedStreamIsCompleteZlibData()
        {
            var flow = new PdfFlowDocument();
            flow.AddContent(new PdfFlowHeadingContent(new PdfFormattedContent("Loads")) { Level = 1, AutoNumber = true });
            flow.GenerateTableOfContents(new PdfFlowDocumentTOCSettings { GenerateContentsPage = true, ContentsPagePosition = 0 });
            var stream = new MemoryStream();
            flow.Save(stream);
            var file = stream.ToArray();
            var text = Encoding.Latin1.GetString(file);

            int checkedStreams = 0;
            for (int start = text.IndexOf("stream\n"); start >= 0; start = text.IndexOf("stream\n", start + 1))
            {
                if (start > 2 && text.Substring(start - 3, 3) == "end")
                {
                    continue;
                }
                string header = text.Substring(text.LastIndexOf(" obj", start), start - text.LastIndexOf(" obj", start));
                if (!header.Contains("/FlateDecode"))
                {
                    continue;
                }
                int length = int.Parse(Regex.Matches(header, @"/Length (\d+)").Last().Groups[1].Value);
                // zlib header, at least one deflate block (the shortest, an empty final block, is 2 bytes), Adler-32
                Assert.True(length >= 8, "a Flate stream of " + length + " bytes has no deflate block");
                using var inflater = new ZLibStream(new MemoryStream(file, start + 7, length), CompressionMode.Decompress);
                inflater.CopyTo(Stream.Null);
                checkedStreams++;
            }
            Assert.True(checkedStreams > 0);
        }
    }
}
