using System.IO;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Transforms;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Page transforms (content converted to gray, RGB, CMYK).
    public class PdfTransformTests
    {
        private static PdfPage TransformedAndReloaded(PdfColor fill, PdfPageTransform transform)
        {
            var document = new PdfFixedDocument();
            var page = document.Pages.Add();
            page.Graphics.DrawRectangle(new PdfBrush(fill), 100, 100, 200, 50);
            page.Graphics.DrawString("Ticket", new PdfStandardFont(PdfStandardFontFace.Helvetica, 12), new PdfBrush(fill), 100, 300);
            new PdfPageTransformer(page).ApplyTransform(transform);

            var stream = new MemoryStream();
            document.Save(stream);
            stream.Position = 0;
            return new PdfFixedDocument(stream).Pages[0];
        }

        private static PdfColor FillOfRectangle(PdfPage page)
        {
            var objects = new PdfContentExtractor(page).ExtractVisualObjects(false);
            return objects.OfType<PdfPathVisualObject>().Single(p => p.Brush != null && !p.IsClippingPath).Brush.Color;
        }

        [Fact]
        public void RedBecomesItsLuminanceInGray()
        {
            var page = TransformedAndReloaded(new PdfRgbColor(255, 0, 0), new PdfConvertToGrayTransform());
            var gray = Assert.IsType<PdfGrayColor>(FillOfRectangle(page));
            Assert.InRange(gray.G, 0.2, 0.31); // the luminance weight of red (Rec. 709 or 601)
            Assert.Contains("Ticket", new PdfContentExtractor(page).ExtractText());
        }

        [Fact]
        public void RedBecomesMagentaAndYellowInCmyk()
        {
            var page = TransformedAndReloaded(new PdfRgbColor(255, 0, 0), new PdfConvertToCmykTransform());
            var cmyk = Assert.IsType<PdfCmykColor>(FillOfRectangle(page));
            Assert.Equal(0, cmyk.C, 2);
            Assert.Equal(1, cmyk.M, 2);
            Assert.Equal(1, cmyk.Y, 2);
            Assert.Equal(0, cmyk.K, 2);
        }

        [Fact]
        public void CmykAndGrayBecomeRgb()
        {
            var cyan = Assert.IsType<PdfRgbColor>(FillOfRectangle(TransformedAndReloaded(new PdfCmykColor(1, 0, 0, 0), new PdfConvertToRgbTransform())));
            Assert.True(cyan.R < 30 && cyan.G > 120 && cyan.B > 200, $"cyan as {cyan.R} {cyan.G} {cyan.B}");

            var gray = Assert.IsType<PdfRgbColor>(FillOfRectangle(TransformedAndReloaded(new PdfGrayColor(0.5), new PdfConvertToRgbTransform())));
            Assert.Equal(gray.R, gray.G);
            Assert.Equal(gray.G, gray.B);
            Assert.InRange(gray.R, 126, 129);
        }

        [Fact]
        public void PensAndCmykFillsAreConvertedToGrayToo()
        {
            var document = new PdfFixedDocument();
            var page = document.Pages.Add();
            page.Graphics.DrawRectangle(new PdfPen(new PdfRgbColor(0, 0, 255), 2), new PdfBrush(new PdfCmykColor(0, 0, 0, 1)), 100, 100, 200, 50);
            new PdfPageTransformer(page).ApplyTransform(new PdfConvertToGrayTransform());
            var stream = new MemoryStream();
            document.Save(stream);
            stream.Position = 0;

            var rectangle = new PdfContentExtractor(new PdfFixedDocument(stream).Pages[0]).ExtractVisualObjects(false)
                .OfType<PdfPathVisualObject>().Single(p => p.Brush != null && !p.IsClippingPath);
            Assert.InRange(Assert.IsType<PdfGrayColor>(rectangle.Pen.Color).G, 0.05, 0.15);
            Assert.InRange(Assert.IsType<PdfGrayColor>(rectangle.Brush.Color).G, 0, 0.15); // K 100 % as the library's CMYK profile shows it
        }

        private static PdfPage ImagePageTransformed(PdfPageTransform transform, byte[] png = null)
        {
            var document = new PdfFixedDocument();
            var page = document.Pages.Add();
            page.Graphics.DrawImage(new PdfPngImage(new MemoryStream(png ?? PdfContentExtractionTests.Png())), 100, 100, 80, 40);
            new PdfPageTransformer(page).ApplyTransform(transform);
            var stream = new MemoryStream();
            document.Save(stream);
            stream.Position = 0;
            return new PdfFixedDocument(stream).Pages[0];
        }

        [Fact]
        public void ImagesAreReplacedOrRemoved()
        {
            var replace = new PdfReplaceImageTransform { DecodeOldImage = true };
            int oldWidth = 0;
            replace.ReplaceImage += (sender, e) =>
            {
                oldWidth = e.OldImage.Width;
                e.NewImage = new PdfPngImage(new MemoryStream(PdfContentExtractionTests.Png(2, 1, new byte[] { 1, 2, 3, 4, 5, 6 })));
            };
            var image = Assert.Single(new PdfContentExtractor(ImagePageTransformed(replace)).ExtractImages(true));
            Assert.Equal(4, oldWidth);
            Assert.Equal((2, 1), (image.Width, image.Height));
            Assert.Equal(80, image.DisplayWidth, 3);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, PdfContentExtractionTests.RawPixels(image));

            var remove = new PdfReplaceImageTransform();
            remove.ReplaceImage += (sender, e) => e.NewImage = null;
            Assert.Empty(new PdfContentExtractor(ImagePageTransformed(remove)).ExtractImages(false));
        }

        [Fact]
        public void ImagesBecomeGrayByLuminance()
        {
            var image = Assert.Single(new PdfContentExtractor(ImagePageTransformed(new PdfConvertImagesToGrayTransform())).ExtractImages(true));
            Assert.Equal(PdfColorSpaceType.Gray, image.ColorSpace.Type);
            var gray = PdfContentExtractionTests.RawPixels(image);
            Assert.Equal(8, gray.Length);
            Assert.Equal(255, gray[3]); // white
            Assert.Equal(0, gray[4]); // black
            Assert.InRange(gray[5], 126, 130); // mid gray
            Assert.True(gray[1] > gray[0] && gray[0] > gray[2]); // green is lighter than red, red than blue
        }

        [Fact]
        public void ImagesOfABitDepthTheGrayTransformCannotReadAreKept()
        {
            // 1 x 1 16-bit RGB red
            byte[] png = System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABEAIAAADA54+dAAAADUlEQVR4nGP4/58BCAAK/AH/E8mFCQAAAABJRU5ErkJggg==");
            var image = Assert.Single(new PdfContentExtractor(ImagePageTransformed(new PdfConvertImagesToGrayTransform(), png)).ExtractImages(true));
            Assert.Equal(16, image.BitsPerComponent);
            Assert.Equal(new byte[] { 255, 255, 0, 0, 0, 0 }, PdfContentExtractionTests.RawPixels(image));
        }
    }
}
