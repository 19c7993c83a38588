using System.IO;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.Standards;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // PDF/A (checked before saving, identified in the XMP metadata).
    public class PdfATests
    {
        // PDF/A allows no standard-14 (unembedded) font, so the page carries shapes only.
        private static PdfFixedDocument Ticket(PdfColor color)
        {
            var document = new PdfFixedDocument();
            document.DocumentInformation = new PdfDocumentInformation { Title = "Load ticket 4711" };
            document.XmpMetadata = new PdfXmpMetadata();
            document.Pages.Add().Graphics.DrawRectangle(new PdfBrush(color), 50, 100, 200, 40);
            return document;
        }

        [Theory]
        [InlineData(PdfAFormat.PdfA1b, "1", "B")]
        [InlineData(PdfAFormat.PdfA2u, "2", "U")]
        [InlineData(PdfAFormat.PdfA3b, "3", "B")]
        public void SavedDocumentIdentifiesItsPartAndConformance(PdfAFormat format, string part, string conformance)
        {
            var stream = new MemoryStream();
            PdfAFormatter.Save(Ticket(new PdfGrayColor(0)), stream, format);
            stream.Position = 0;
            var document = new PdfFixedDocument(stream);

            var xmp = document.XmpMetadata.Metadata;
            Assert.Matches("pdfaid:part(>|=\")" + part, xmp);
            Assert.Matches("pdfaid:conformance(>|=\")" + conformance, xmp);
            Assert.Contains("Load ticket 4711", xmp);
        }

        [Fact]
        public void MissingMetadataAndStandardFontsAreRefused()
        {
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawString("Load ticket 4711", new PdfStandardFont(PdfStandardFontFace.Helvetica, 12), new PdfBrush(new PdfGrayColor(0)), 50, 100);
            var error = Assert.Throws<PdfAAggregateException>(() => PdfAFormatter.Save(document, new MemoryStream(), PdfAFormat.PdfA2b));
            Assert.Equal(new[] { PdfAError.DocumentMetadataIsMissing, PdfAError.StandardPdfFontIsNotAllowed }, error.InnerExceptions.Select(e => e.ErrorCode).OrderBy(e => e));
        }

        [Fact]
        public void Type3FontIsAccepted()
        {
            // a Type 3 font draws its glyphs itself and has no font descriptor
            var font = new PdfType3Font("Ticks") { FontMatrix = new PdfMatrix(0.001, 0, 0, 0.001, 0, 0), FontBBox = new PdfStandardRectangle(0, 0, 1000, 1000), FirstChar = (byte)'A', LastChar = (byte)'A', Widths = new double[] { 500 }, Size = 12 };
            var glyph = new PdfType3Glyph((byte)'A', new PdfSize(500, 0));
            glyph.Graphics.DrawRectangle(new PdfBrush(new PdfGrayColor(0)), 0, 0, 400, 700);
            font.Glyphs.Add(glyph);
            var document = Ticket(new PdfGrayColor(0));
            document.Pages[0].Graphics.DrawString("AA", font, new PdfBrush(new PdfGrayColor(0)), 50, 50);

            PdfAFormatter.Save(document, new MemoryStream(), PdfAFormat.PdfA2b);
        }

        [Fact]
        public void DeviceRgbWithoutOutputProfileIsRefused()
        {
            var error = Assert.Throws<PdfAAggregateException>(() => PdfAFormatter.Save(Ticket(PdfRgbColor.Black), new MemoryStream(), PdfAFormat.PdfA1b));
            Assert.Contains(error.InnerExceptions, e => e.ErrorCode == PdfAError.RgbCmykMixIsNotAllowed);
        }

        [Fact]
        public void AttachmentsAreRefusedInPartOneOnly()
        {
            PdfFixedDocument WithAttachment()
            {
                var document = Ticket(new PdfGrayColor(0));
                document.FileAttachments.Add(new PdfDocumentFileAttachment(new byte[] { 1, 2, 3 }) { FileName = "photo.jpg" });
                return document;
            }

            var error = Assert.Throws<PdfAAggregateException>(() => PdfAFormatter.Save(WithAttachment(), new MemoryStream(), PdfAFormat.PdfA1b));
            Assert.Equal(PdfAError.DocumentAttachmentsAreNotAllowed, error.InnerExceptions.Single().ErrorCode);
            PdfAFormatter.Save(WithAttachment(), new MemoryStream(), PdfAFormat.PdfA3b);
        }

        [Fact]
        public void AnnotationsMustBePrintableAndShown()
        {
            PdfFixedDocument WithLink(bool print, bool hidden)
            {
                var document = Ticket(new PdfGrayColor(0));
                var link = new PdfLinkAnnotation { VisualRectangle = new PdfVisualRectangle(50, 100, 200, 40), Print = print, Hidden = hidden };
                document.Pages[0].Annotations.Add(link);
                return document;
            }

            var error = Assert.Throws<PdfAAggregateException>(() => PdfAFormatter.Save(WithLink(false, true), new MemoryStream(), PdfAFormat.PdfA2b));
            Assert.Equal(new[] { PdfAError.AnnotationIsHidden, PdfAError.AnnotationIsNotPrintable }, error.InnerExceptions.Select(e => e.ErrorCode).OrderBy(e => e));
            PdfAFormatter.Save(WithLink(true, false), new MemoryStream(), PdfAFormat.PdfA2b);
        }

        [Fact]
        public void OptionalContentIsRefusedInPartOneOnly()
        {
            PdfFixedDocument WithLayer()
            {
                var document = Ticket(new PdfGrayColor(0));
                document.OptionalContentProperties = new PdfOptionalContentProperties();
                return document;
            }

            var error = Assert.Throws<PdfAAggregateException>(() => PdfAFormatter.Save(WithLayer(), new MemoryStream(), PdfAFormat.PdfA1b));
            Assert.Equal(PdfAError.OptionalContentIsNotAllowed, error.InnerExceptions.Single().ErrorCode);
            PdfAFormatter.Save(WithLayer(), new MemoryStream(), PdfAFormat.PdfA2b);
        }
    }
}
