using System;
using System.IO;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Drawing shapes, text, images and formatted text.
    public class PdfGraphicsTests
    {
        // 6 x 11 JPEG (a page of the example at 3 dpi).
        internal const string SmallJpeg = "/9j/4AAQSkZJRgABAQEAAwADAAD/2wBDAAgGBgcGBQgHBwcJCQgKDBQNDAsLDBkSEw8UHRofHh0aHBwgJC4nICIsIxwcKDcpLDAxNDQ0Hyc5PTgyPC4zNDL/2wBDAQkJCQwLDBgNDRgyIRwhMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjL/wAARCAALAAYDASIAAhEBAxEB/8QAHwAAAQUBAQEBAQEAAAAAAAAAAAECAwQFBgcICQoL/8QAtRAAAgEDAwIEAwUFBAQAAAF9AQIDAAQRBRIhMUEGE1FhByJxFDKBkaEII0KxwRVS0fAkM2JyggkKFhcYGRolJicoKSo0NTY3ODk6Q0RFRkdISUpTVFVWV1hZWmNkZWZnaGlqc3R1dnd4eXqDhIWGh4iJipKTlJWWl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMXGx8jJytLT1NXW19jZ2uHi4+Tl5ufo6erx8vP09fb3+Pn6/8QAHwEAAwEBAQEBAQEBAQAAAAAAAAECAwQFBgcICQoL/8QAtREAAgECBAQDBAcFBAQAAQJ3AAECAxEEBSExBhJBUQdhcRMiMoEIFEKRobHBCSMzUvAVYnLRChYkNOEl8RcYGRomJygpKjU2Nzg5OkNERUZHSElKU1RVVldYWVpjZGVmZ2hpanN0dXZ3eHl6goOEhYaHiImKkpOUlZaXmJmaoqOkpaanqKmqsrO0tba3uLm6wsPExcbHyMnK0tPU1dbX2Nna4uPk5ebn6Onq8vP09fb3+Pn6/9oADAMBAAIRAxEAPwDeX4KamvTxLon4+EbI0Uvh7/k6HxZ/2Co//QbWigD/2Q==";

        // 4 x 2 RGB PNG: two red columns, then two blue ones.
        internal const string RedBluePng = "iVBORw0KGgoAAAANSUhEUgAAAAQAAAACCAIAAADwyuo0AAAAE0lEQVR4nGP4z8AARGDiPwMyBwBnsgf5Q2OaZwAAAABJRU5ErkJggg==";

        private static PdfPage ReloadPage(PdfFixedDocument document)
        {
            return PdfDocumentTests.Reload(document).Pages[0];
        }

        [Fact]
        public void ShapesComeBackAsPathsWithTheirPenAndBrush()
        {
            var document = new PdfFixedDocument();
            var graphics = document.Pages.Add().Graphics;
            graphics.DrawLine(new PdfPen(PdfRgbColor.Black, 2), 0, 17, 144, 17);
            graphics.DrawRectangle(new PdfPen(PdfRgbColor.Red, 1), new PdfBrush(PdfRgbColor.Blue), 10, 40, 100, 50);
            var path = new PdfPath();
            path.StartSubpath(200, 200);
            path.AddLineTo(300, 200);
            path.AddLineTo(250, 300);
            path.CloseSubpath();
            graphics.DrawPath(new PdfBrush(PdfRgbColor.Green), path);
            graphics.DrawEllipse(new PdfPen(PdfRgbColor.Black, 1), 300, 300, 80, 40);

            var paths = new PdfContentExtractor(ReloadPage(document)).ExtractVisualObjects(false)
                .OfType<PdfPathVisualObject>().Where(p => !p.IsClippingPath).ToList();
            Assert.Equal(4, paths.Count);

            var line = paths[0];
            Assert.Equal(2, line.Pen.Width);
            Assert.Null(line.Brush);
            Assert.Equal(PdfPathItemType.LineTo, line.PathItems[1].Type);

            var rectangle = paths[1];
            Assert.NotNull(rectangle.Pen);
            AssertRgb(rectangle.Brush.Color, 0, 0, 255);
            AssertRgb(rectangle.Pen.Color, 255, 0, 0);

            var triangle = paths[2];
            Assert.Null(triangle.Pen);
            Assert.Equal(3, triangle.PathItems.Count(i => i.Type == PdfPathItemType.MoveTo || i.Type == PdfPathItemType.LineTo));

            Assert.Contains(paths[3].PathItems, i => i.Type == PdfPathItemType.CCurveTo);
        }

        [Fact]
        public void TextIsExtractedWhereItWasPlacedWithItsFontAndAlignment()
        {
            var document = new PdfFixedDocument();
            var page = document.Pages.Add();
            page.Width = 144;
            var font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 12);
            page.Graphics.DrawString("AMMS LOAD", new PdfStringAppearanceOptions { Brush = new PdfBrush(PdfRgbColor.Black), Font = font },
                new PdfStringLayoutOptions { HorizontalAlign = PdfStringHorizontalAlign.Center, VerticalAlign = PdfStringVerticalAlign.Top, X = 72, Y = 30 });

            var fragment = new PdfContentExtractor(ReloadPage(document)).ExtractTextFragments().Single();
            Assert.Equal("AMMS LOAD", fragment.Text);
            Assert.Equal(12, fragment.FontSize);
            Assert.Equal("Helvetica", fragment.PostScriptFontName);
            // centred on x = 72: the text is as wide left of the centre as right of it
            double left = fragment.FragmentCorners.Min(p => p.X), right = fragment.FragmentCorners.Max(p => p.X);
            Assert.Equal(72, (left + right) / 2, 0);
            Assert.Equal(Mivoza.Pdf.Graphics.Text.PdfTextEngine.MeasureString("AMMS LOAD", font).Width, right - left, 1);
        }

        [Fact]
        public void ImageIsEmbeddedAndExtractedWithItsPixelsAndPlace()
        {
            var document = new PdfFixedDocument();
            var image = new PdfPngImage(new MemoryStream(Convert.FromBase64String(RedBluePng)));
            document.Pages.Add().Graphics.DrawImage(image, 100, 100, 40, 20);

            var images = new PdfContentExtractor(ReloadPage(document)).ExtractImages(true);
            var visual = Assert.Single(images);
            Assert.Equal(4, visual.Width);
            Assert.Equal(2, visual.Height);
            Assert.Equal(40, visual.DisplayWidth, 3);
            Assert.Equal(20, visual.DisplayHeight, 3);
            Assert.Equal(8, visual.BitsPerComponent);
        }

        [Fact]
        public void FormattedContentWrapsItsParagraphsInTheGivenWidth()
        {
            var content = new PdfFormattedContent();
            var font = new PdfStandardFont(PdfStandardFontFace.TimesRoman, 10);
            var paragraph = new PdfFormattedParagraph();
            paragraph.Blocks.Add(new PdfFormattedTextBlock("Debris removed from the right of way ", font));
            paragraph.Blocks.Add(new PdfFormattedTextBlock("and hauled to the disposal site.", new PdfStandardFont(PdfStandardFontFace.TimesRomanBold, 10)));
            content.Paragraphs.Add(paragraph);
            content.Paragraphs.Add(new PdfFormattedParagraph("Second paragraph", font));

            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawFormattedContent(content, 50, 50, 120, 200);

            var extractor = new PdfContentExtractor(ReloadPage(document));
            string text = extractor.ExtractText();
            foreach (string word in new[] { "Debris", "disposal", "site.", "Second paragraph" })
            {
                Assert.Contains(word, text);
            }
            var fragments = extractor.ExtractTextFragments();
            Assert.Contains(fragments, f => f.PostScriptFontName == "Times-Bold");
            // 120 points wide: the first paragraph takes more than one line, and no text passes the right edge
            Assert.True(fragments.Select(f => Math.Round(f.FragmentCorners.Min(p => p.Y))).Distinct().Count() >= 3);
            Assert.All(fragments, f => Assert.True(f.FragmentCorners.Max(p => p.X) <= 170.5));
        }

        [Fact]
        public void FormattedContentStartsInsideItsBox()
        {
            var content = new PdfFormattedContent();
            content.Paragraphs.Add(new PdfFormattedParagraph("Disposal summary", new PdfStandardFont(PdfStandardFontFace.Helvetica, 12)));

            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawFormattedContent(content, 100, 100, 250, 300);

            // the first baseline sits the line's ascent below the top of the box, so the glyphs start at y = 100, not above it
            var fragment = new PdfContentExtractor(ReloadPage(document)).ExtractTextFragments().Single();
            Assert.InRange(fragment.FragmentCorners.Min(p => p.Y), 100, 112);
        }

        [Fact]
        public void FormattedContentSplitByABoxGivesNullWhenNoLineFitsAndPartsKnowTheirHeights()
        {
            var content = new PdfFormattedContent();
            content.Paragraphs.Add(new PdfFormattedParagraph("Debris removed from the right of way and hauled to the disposal site.", new PdfStandardFont(PdfStandardFontFace.Helvetica, 12)));

            // a box lower than the first line takes nothing: callers split until null
            Assert.Null(content.SplitByBox(120, 5));

            var part = content.SplitByBox(120, 20);
            Assert.Equal(part.Height, Assert.Single(part.ParagraphHeights), 3);
        }

        internal static void AssertRgb(PdfColor color, byte r, byte g, byte b)
        {
            var rgb = Assert.IsType<PdfRgbColor>(color);
            Assert.Equal(new[] { r, g, b }, new[] { rgb.R, rgb.G, rgb.B });
        }

        [Fact]
        public void RestoredGraphicsStateSetsTheColourAgainAndDropsTheTransform()
        {
            var document = new PdfFixedDocument();
            var graphics = document.Pages.Add().Graphics;
            graphics.SaveGraphicsState();
            graphics.TranslateTransform(100, 200);
            graphics.DrawRectangle(new PdfPen(PdfRgbColor.Blue, 3), new PdfBrush(PdfRgbColor.Red), 10, 10, 10, 10);
            graphics.RestoreGraphicsState();
            // the same pen and brush after the restore: their colours must be set again
            graphics.DrawRectangle(new PdfPen(PdfRgbColor.Blue, 3), new PdfBrush(PdfRgbColor.Red), 10, 10, 10, 10);

            var paths = new PdfContentExtractor(ReloadPage(document)).ExtractVisualObjects(false)
                .OfType<PdfPathVisualObject>().Where(p => !p.IsClippingPath).ToList();
            Assert.Equal(2, paths.Count);
            Assert.Equal(110, paths[0].PathItems[0].Points[0].X, 3);
            Assert.Equal(10, paths[1].PathItems[0].Points[0].X, 3);
            foreach (var path in paths)
            {
                AssertRgb(path.Brush.Color, 255, 0, 0);
                AssertRgb(path.Pen.Color, 0, 0, 255);
                Assert.Equal(3, path.Pen.Width);
            }
        }

        [Fact]
        public void JpegIsEmbeddedAsItIs()
        {
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawImage(new PdfJpegImage(new MemoryStream(Convert.FromBase64String(SmallJpeg))), 10, 10, 30, 55);

            var image = Assert.Single(new PdfContentExtractor(ReloadPage(document)).ExtractImages(true));
            Assert.Equal(PdfVisualImageFormat.Jpeg, image.ImageFormat);
            Assert.Equal(6, image.Width);
            Assert.Equal(11, image.Height);
            Assert.Equal(55, image.DisplayHeight, 3);

            // a JPEG 2000 codestream too, its size read from its header (SIZ: 6 x 11, one 8-bit component)
            document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawImage(new PdfJpeg2000Image(new MemoryStream(Jpeg2000Header)), 10, 10, 30, 55);
            image = Assert.Single(new PdfContentExtractor(ReloadPage(document)).ExtractImages(true));
            Assert.Equal(PdfVisualImageFormat.Jpeg2000, image.ImageFormat);
            Assert.Equal(6, image.Width);
            Assert.Equal(11, image.Height);
        }

        internal static readonly byte[] Jpeg2000Header = Convert.FromHexString(
            "FF4FFF5100290000000000060000000B0000000000000000000000060000000B00000000000000000001070101FFD9");

        [Fact]
        public void LaidOutStringsAlignRightAndWrapInTheirWidth()
        {
            var document = new PdfFixedDocument();
            var graphics = document.Pages.Add().Graphics;
            var appearance = new PdfStringAppearanceOptions { Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10), Brush = new PdfBrush(PdfRgbColor.Black) };
            graphics.DrawString("Right aligned", appearance, new PdfStringLayoutOptions { X = 200, Y = 50, HorizontalAlign = PdfStringHorizontalAlign.Right });
            graphics.DrawString("wrapped words in a narrow box of text", appearance, new PdfStringLayoutOptions { X = 50, Y = 100, Width = 60 });
            // a justified line reaches the right edge, parentheses and backslashes counted at their own width
            graphics.DrawString("(T-1042) \\ (north) site, then the south site", appearance, new PdfStringLayoutOptions { X = 50, Y = 300, Width = 150, HorizontalAlign = PdfStringHorizontalAlign.Justified });

            var all = new PdfContentExtractor(ReloadPage(document)).ExtractTextFragments();
            var justified = all.Where(f => f.FragmentCorners.Min(p => p.Y) > 290).ToList();
            var fragments = all.Except(justified).ToList();
            double firstLine = justified.Min(f => f.FragmentCorners.Min(p => p.Y));
            Assert.Equal(200, justified.Where(f => f.FragmentCorners.Min(p => p.Y) < firstLine + 1).Max(f => f.FragmentCorners.Max(p => p.X)), 1);
            Assert.Equal(200, fragments[0].FragmentCorners.Max(p => p.X), 1);
            var lines = fragments.Skip(1).ToList();
            Assert.Equal("wrapped words in a narrow box of text", string.Join(" ", lines.Select(f => f.Text)));
            Assert.True(lines.Count > 1);
            Assert.All(lines, f => Assert.InRange(f.FragmentCorners.Max(p => p.X), 50, 110));
            Assert.Equal(lines.Count, lines.Select(f => Math.Round(f.FragmentCorners.Min(p => p.Y))).Distinct().Count());
        }

        [Theory]
        // 2x1 gray 0/255; 2x1 RGBA red opaque + blue transparent; 2x1 palette (green, yellow); 1x1 16-bit RGB red; 8x1 1-bit gray
        [InlineData("iVBORw0KGgoAAAANSUhEUgAAAAIAAAABCAAAAADRSSBWAAAAC0lEQVR4nGNg+A8AAQIBAEK+vGgAAAAASUVORK5CYII=", 8, typeof(PdfGrayColorSpace), false, "00-FF")]
        [InlineData("iVBORw0KGgoAAAANSUhEUgAAAAIAAAABCAYAAAD0In+KAAAADUlEQVR4nGP4z8AARgAO+gL+9R5MqQAAAABJRU5ErkJggg==", 8, typeof(PdfRgbColorSpace), true, "FF-00-00-00-00-FF")]
        [InlineData("iVBORw0KGgoAAAANSUhEUgAAAAIAAAABCAMAAADD/I+4AAAABlBMVEUA/wD//wBCv7fcAAAAC0lEQVR4nGNgYAQAAAQAAr96P0oAAAAASUVORK5CYII=", 8, typeof(PdfIndexedColorSpace), false, "00-01")]
        [InlineData("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABEAIAAADA54+dAAAADUlEQVR4nGP4/58BCAAK/AH/E8mFCQAAAABJRU5ErkJggg==", 16, typeof(PdfRgbColorSpace), false, "FF-FF-00-00-00-00")]
        [InlineData("iVBORw0KGgoAAAANSUhEUgAAAAgAAAABAQAAAADLe9LuAAAACklEQVR4nGNYBQAArACrZgvkawAAAABJRU5ErkJggg==", 1, typeof(PdfGrayColorSpace), false, "AA")]
        public void PngOfEachKindKeepsItsSamplesColourSpaceAndAlpha(string png, int bitsPerComponent, Type colorSpace, bool masked, string samples)
        {
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawImage(new PdfPngImage(new MemoryStream(Convert.FromBase64String(png))), 10, 10, 40, 20);

            var image = Assert.Single(new PdfContentExtractor(ReloadPage(document)).ExtractImages(true));
            Assert.Equal(bitsPerComponent, image.BitsPerComponent);
            Assert.IsType(colorSpace, image.ColorSpace);
            Assert.Equal(masked, image.Mask != null);
            var raw = new MemoryStream();
            image.Save(raw, PdfVisualImageSaveFormat.Raw);
            Assert.Equal(samples, BitConverter.ToString(raw.ToArray()));
        }

        [Fact]
        public void FormXObjectIsReusedAtEachPlaceAndScaleAndAClipBoundsWhatFollows()
        {
            var document = new PdfFixedDocument();
            var graphics = document.Pages.Add().Graphics;
            var stamp = new PdfFormXObject(100, 50);
            stamp.Graphics.DrawString("Stamp", new PdfStandardFont(PdfStandardFontFace.Helvetica, 10), new PdfBrush(PdfRgbColor.Black), 5, 5);
            graphics.DrawFormXObject(stamp, 200, 300, 100, 50);
            graphics.DrawFormXObject(stamp, 200, 400, 200, 100);
            var clip = new PdfPath();
            clip.AddRectangle(10, 10, 50, 50);
            graphics.SaveGraphicsState();
            graphics.SetClip(clip);
            graphics.DrawRectangle(new PdfBrush(PdfRgbColor.Blue), 0, 0, 100, 100);
            graphics.RestoreGraphicsState();

            var extractor = new PdfContentExtractor(ReloadPage(document));
            var fragments = extractor.ExtractTextFragments();
            Assert.Equal(new[] { "Stamp", "Stamp" }, fragments.Select(f => f.Text));
            Assert.Equal(205, fragments[0].FragmentCorners.Min(p => p.X), 3);
            Assert.Equal(10, fragments[0].TransformedFontSize, 3);
            Assert.Equal(210, fragments[1].FragmentCorners.Min(p => p.X), 3);
            Assert.Equal(20, fragments[1].TransformedFontSize, 3);

            var objects = extractor.ExtractVisualObjects(false, true);
            Assert.Equal(2, objects.OfType<PdfFormXObjectVisualObject>().Count());
            var filled = objects.OfType<PdfPathVisualObject>().Single(p => !p.IsClippingPath && p.Brush != null);
            var bound = filled.GraphicsState.ClippingPath.PathItems.Where(i => i.Points != null).SelectMany(i => i.Points).ToList();
            Assert.Equal(60, bound.Max(p => p.X), 3);
        }
    }
}
