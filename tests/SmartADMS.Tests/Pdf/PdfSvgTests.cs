using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Svg;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // SVG drawings placed on a page.
    public class PdfSvgTests
    {
        private static Stream Svg(string body)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(body));
        }

        [Fact]
        public void SvgShapesAndTextAreDrawnOnThePage()
        {
            var svg = new PdfSvgDrawing(Svg(
                "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"200\" height=\"100\" viewBox=\"0 0 200 100\">" +
                "<rect x=\"10\" y=\"10\" width=\"80\" height=\"40\" fill=\"#ff0000\"/>" +
                "<text x=\"10\" y=\"80\" font-size=\"12\" fill=\"blue\">Site map</text></svg>"));
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawFormXObject(svg, 100, 100, 200, 100);
            var stream = new MemoryStream();
            document.Save(stream);
            stream.Position = 0;
            var page = new PdfFixedDocument(stream).Pages[0];

            var extractor = new PdfContentExtractor(page);
            Assert.Contains("Site map", extractor.ExtractText());
            var red = extractor.ExtractVisualObjects(false).OfType<PdfPathVisualObject>()
                .Select(p => p.Brush?.Color).OfType<PdfRgbColor>().Single(c => c.R == 255 && c.G == 0 && c.B == 0);
            Assert.NotNull(red);
        }

        [Fact]
        public void NonSvgRootIsRefused()
        {
            Assert.Throws<ArgumentException>(() => new PdfSvgDrawing(Svg("<html><body/></html>")));
        }

        [Fact]
        public void StrokesCirclesAndPathsKeepTheirColours()
        {
            var svg = new PdfSvgDrawing(Svg(
                "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100\" height=\"100\">" +
                "<circle cx=\"50\" cy=\"50\" r=\"20\" fill=\"none\" stroke=\"rgb(0,0,255)\" stroke-width=\"3\"/>" +
                "<path d=\"M 10 10 L 90 10 L 50 40 Z\" fill=\"lime\"/></svg>"));
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawFormXObject(svg, 0, 0, 100, 100);
            var stream = new MemoryStream();
            document.Save(stream);
            stream.Position = 0;

            var paths = new PdfContentExtractor(new PdfFixedDocument(stream).Pages[0]).ExtractVisualObjects(false).OfType<PdfPathVisualObject>().Where(p => !p.IsClippingPath).ToList();
            var circle = Assert.Single(paths, p => p.Pen != null);
            var blue = Assert.IsType<PdfRgbColor>(circle.Pen.Color);
            Assert.Equal(new byte[] { 0, 0, 255 }, new[] { blue.R, blue.G, blue.B });
            Assert.Equal(3, circle.Pen.Width, 3);
            Assert.Null(circle.Brush);
            var triangle = Assert.Single(paths, p => p.Brush != null);
            var lime = Assert.IsType<PdfRgbColor>(triangle.Brush.Color);
            Assert.Equal(new byte[] { 0, 255, 0 }, new[] { lime.R, lime.G, lime.B });
        }

        // The shading axes of the gradients, from the saved bytes (the reader has no shading model).
        private static double[][] ShadingCoords(string gradient, string shape)
        {
            var svg = new PdfSvgDrawing(Svg(
                "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"200\" height=\"200\"><defs>" + gradient +
                "</defs>" + shape + "</svg>"));
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawFormXObject(svg, 0, 0, 200, 200);
            var stream = new MemoryStream();
            document.Save(stream);
            return Regex.Matches(Encoding.ASCII.GetString(stream.ToArray()), @"/Coords\s*\[([^\]]*)\]")
                .Select(m => m.Groups[1].Value.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray())
                .ToArray();
        }

        [Fact]
        public void GradientsFollowTheSvgDefaultsAndPercentages()
        {
            const string stops = "<stop offset=\"0\" stop-color=\"yellow\"/><stop offset=\"100%\" stop-color=\"red\"/>";
            const string box = "<rect x=\"20\" y=\"40\" width=\"100\" height=\"50\" fill=\"url(#g)\"/>";

            // a linear gradient runs left to right across the bounding box by default
            Assert.Equal(new double[] { 20, 40, 120, 40 }, Assert.Single(ShadingCoords("<linearGradient id=\"g\">" + stops + "</linearGradient>", box)));
            // percentages are fractions of the bounding box
            Assert.Equal(new double[] { 20, 40, 20, 90 }, Assert.Single(ShadingCoords("<linearGradient id=\"g\" x1=\"0%\" y1=\"0%\" x2=\"0%\" y2=\"100%\">" + stops + "</linearGradient>", box)));
            // a radial gradient is centred in the box, its focus at the centre, radius half the width
            Assert.Equal(new double[] { 70, 65, 0, 70, 65, 50 }, Assert.Single(ShadingCoords("<radialGradient id=\"g\">" + stops + "</radialGradient>", box)));
            // two gradients based on one: the second keeps the defaults, not the first's coordinates
            var based = ShadingCoords("<linearGradient id=\"g\">" + stops + "</linearGradient>" +
                "<linearGradient id=\"a\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" xlink:href=\"#g\" x2=\"0%\" y2=\"100%\"/>" +
                "<linearGradient id=\"b\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" xlink:href=\"#g\"/>",
                "<rect x=\"20\" y=\"40\" width=\"100\" height=\"50\" fill=\"url(#a)\"/><rect x=\"20\" y=\"100\" width=\"100\" height=\"50\" fill=\"url(#b)\"/>");
            Assert.Equal(2, based.Length);
            Assert.Contains(new double[] { 20, 40, 20, 90 }, based);
            Assert.Contains(new double[] { 20, 100, 120, 100 }, based);
        }

        private static PdfPoint[] PointsOf(PdfPathVisualObject path)
        {
            return path.PathItems.Where(item => item.Points != null).SelectMany(item => item.Points).ToArray();
        }

        [Fact]
        public void LongPathDataIsDrawnWhole()
        {
            // one L followed by 600 points, 1200 numbers
            var path = Assert.Single(FilledShapes(
                "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"600\" height=\"600\"><path d=\"M 0 0 L " +
                string.Join(" ", Enumerable.Range(1, 600).Select(i => i + " " + i)) + "\"/></svg>", 600, 600));
            Assert.Equal(601, path.Length);
            Assert.Equal(600, path.Max(q => q.X), 3);
        }

        // The points of the filled shapes of a drawing placed at the page's top left corner.
        private static PdfPoint[][] FilledShapes(string body, double width, double height)
        {
            var svg = new PdfSvgDrawing(Svg(body));
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawFormXObject(svg, 0, 0, width, height);
            var stream = new MemoryStream();
            document.Save(stream);
            stream.Position = 0;
            return new PdfContentExtractor(new PdfFixedDocument(stream).Pages[0]).ExtractVisualObjects(false)
                .OfType<PdfPathVisualObject>().Where(p => p.Brush != null && !p.IsClippingPath).Select(PointsOf).ToArray();
        }

        // The points span a square of the given side whose top left corner is at (corner, corner).
        private static void AssertSquare(PdfPoint[] points, double corner, double side)
        {
            Assert.Equal(corner, points.Min(q => q.X), 3);
            Assert.Equal(corner, points.Min(q => q.Y), 3);
            Assert.Equal(side, points.Max(q => q.X) - points.Min(q => q.X), 3);
            Assert.Equal(side, points.Max(q => q.Y) - points.Min(q => q.Y), 3);
        }

        [Fact]
        public void ViewBoxOriginAndSizeMapTheContentOntoTheViewport()
        {
            // the root viewBox 50 50 100 100 shown at 100 x 100: the box filling the viewBox fills the drawing
            var box = Assert.Single(FilledShapes(
                "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100\" height=\"100\" viewBox=\"50 50 100 100\">" +
                "<rect x=\"50\" y=\"50\" width=\"100\" height=\"100\" fill=\"red\"/></svg>", 100, 100));
            AssertSquare(box, 0, 100);

            // so does a nested svg's viewBox, shown at its width and height
            var inner = Assert.Single(FilledShapes(
                "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"200\" height=\"200\">" +
                "<svg width=\"100\" height=\"100\" viewBox=\"50 50 100 100\"><rect x=\"50\" y=\"50\" width=\"100\" height=\"100\" fill=\"red\"/></svg></svg>", 200, 200));
            AssertSquare(inner, 0, 100);
        }

        [Fact]
        public void NestedSvgWithoutWidthAndHeightFillsTheViewportItIsIn()
        {
            // the inner svg is 100% of the root's viewBox, 100 x 100 units shown at 200 x 200
            var box = Assert.Single(FilledShapes(
                "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"200\" height=\"200\" viewBox=\"0 0 100 100\">" +
                "<svg viewBox=\"0 0 50 50\"><rect width=\"50\" height=\"50\" fill=\"red\"/></svg></svg>", 200, 200));
            AssertSquare(box, 0, 200);
        }

        [Fact]
        public void UseIsPlacedAtItsOffsetAndRotationTurnsAboutItsCentre()
        {
            var svg = new PdfSvgDrawing(Svg(
                "<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" width=\"300\" height=\"200\">" +
                "<defs><rect id=\"box\" width=\"20\" height=\"20\" fill=\"purple\"/></defs>" +
                "<use xlink:href=\"#box\" x=\"150\" y=\"60\"/><use href=\"#box\" x=\"190\" y=\"60\"/>" +
                "<rect x=\"100\" y=\"100\" width=\"40\" height=\"40\" fill=\"blue\" transform=\"rotate(45 120 120)\"/></svg>"));
            var document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawFormXObject(svg, 0, 0, 300, 200);
            var stream = new MemoryStream();
            document.Save(stream);
            stream.Position = 0;

            var paths = new PdfContentExtractor(new PdfFixedDocument(stream).Pages[0]).ExtractVisualObjects(false)
                .OfType<PdfPathVisualObject>().Where(p => p.Brush != null && !p.IsClippingPath).ToList();
            var boxes = paths.Where(p => p.Brush.Color is PdfRgbColor c && c.R == 128 && c.B == 128).Select(PointsOf).OrderBy(b => b.Min(q => q.X)).ToList();
            Assert.Equal(2, boxes.Count);
            Assert.Equal(150, boxes[0].Min(q => q.X), 3);
            Assert.Equal(190, boxes[1].Min(q => q.X), 3);
            Assert.All(boxes, b => Assert.Equal(60, b.Min(q => q.Y), 3));

            var diamond = PointsOf(paths.Single(p => p.Brush.Color is PdfRgbColor c && c.B == 255 && c.R == 0));
            double half = 20 * Math.Sqrt(2);
            Assert.Equal(120 - half, diamond.Min(q => q.X), 3);
            Assert.Equal(120 + half, diamond.Max(q => q.X), 3);
            Assert.Equal(120 - half, diamond.Min(q => q.Y), 3);
            Assert.Equal(120 + half, diamond.Max(q => q.Y), 3);
        }
    }
}
