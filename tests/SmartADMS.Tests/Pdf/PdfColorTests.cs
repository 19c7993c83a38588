using System.IO;
using System.Linq;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.PdfFunctions;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Colours, shadings and patterns.
    public class PdfColorTests
    {
        private static PdfVisualObjectCollection DrawAndRead(System.Action<PdfGraphics> draw)
        {
            var document = new PdfFixedDocument();
            draw(document.Pages.Add().Graphics);
            return new PdfContentExtractor(PdfDocumentTests.Reload(document).Pages[0]).ExtractVisualObjects(false);
        }

        private static string SavedText(System.Action<PdfGraphics> draw)
        {
            var document = new PdfFixedDocument();
            draw(document.Pages.Add().Graphics);
            var stream = new MemoryStream();
            document.Save(stream);
            return Encoding.ASCII.GetString(stream.ToArray());
        }

        [Fact]
        public void RgbCmykAndGrayFillsComeBackInTheirOwnColourSpaces()
        {
            var paths = DrawAndRead(g =>
            {
                g.DrawRectangle(new PdfBrush(new PdfRgbColor(255, 128, 0)), 10, 10, 20, 20);
                g.DrawRectangle(new PdfBrush(new PdfCmykColor(0.1, 0.2, 0.3, 0.4)), 40, 10, 20, 20);
                g.DrawRectangle(new PdfPen(new PdfGrayColor(0.5), 3), 70, 10, 20, 20);
            }).OfType<PdfPathVisualObject>().Where(p => !p.IsClippingPath).ToList();

            Assert.Equal(3, paths.Count);
            PdfGraphicsTests.AssertRgb(paths[0].Brush.Color, 255, 128, 0);
            var cmyk = Assert.IsType<PdfCmykColor>(paths[1].Brush.Color);
            Assert.Equal(new[] { 0.1, 0.2, 0.3, 0.4 }, new[] { cmyk.C, cmyk.M, cmyk.Y, cmyk.K });
            Assert.Equal(0.5, Assert.IsType<PdfGrayColor>(paths[2].Pen.Color).G);
            Assert.Null(paths[2].Brush);
        }

        [Fact]
        public void TransparencyIsKeptInTheGraphicsState()
        {
            var path = DrawAndRead(g =>
            {
                g.SaveGraphicsState();
                g.SetExtendedGraphicState(new PdfExtendedGraphicState { FillAlpha = 0.25, StrokeAlpha = 0.75 });
                g.DrawRectangle(new PdfPen(PdfRgbColor.Black, 1), new PdfBrush(PdfRgbColor.Red), 10, 10, 20, 20);
                g.RestoreGraphicsState();
                g.DrawRectangle(new PdfBrush(PdfRgbColor.Red), 40, 10, 20, 20);
            }).OfType<PdfPathVisualObject>().Where(p => !p.IsClippingPath).ToList();

            Assert.Equal(0.25, path[0].GraphicsState.FillAlpha);
            Assert.Equal(0.75, path[0].GraphicsState.StrokeAlpha);
            Assert.Equal(1, path[1].GraphicsState.FillAlpha);
        }

        [Fact]
        public void AxialAndRadialShadingsKeepTheirGeometryAndColours()
        {
            var axial = new PdfAxialShading
            {
                StartColor = new PdfRgbColor(255, 0, 0),
                EndColor = new PdfRgbColor(0, 0, 255),
                StartPoint = new PdfPoint(0, 0),
                EndPoint = new PdfPoint(200, 0),
                ExtendStart = true,
            };
            var radial = new PdfRadialShading
            {
                StartColor = new PdfGrayColor(1),
                EndColor = new PdfGrayColor(0),
                StartCircleCenter = new PdfPoint(300, 300),
                StartCircleRadius = 5,
                EndCircleCenter = new PdfPoint(300, 300),
                EndCircleRadius = 50,
            };
            var shadings = DrawAndRead(g =>
            {
                g.DrawShading(axial);
                g.DrawShading(radial);
            }).OfType<PdfShadingVisualObject>().Select(s => s.Shading).ToList();

            Assert.Equal(2, shadings.Count);
            var readAxial = Assert.IsType<PdfAxialShading>(shadings[0]);
            Assert.Equal(200, readAxial.EndPoint.X);
            Assert.True(readAxial.ExtendStart);
            Assert.False(readAxial.ExtendEnd);
            var readRadial = Assert.IsType<PdfRadialShading>(shadings[1]);
            Assert.Equal(5, readRadial.StartCircleRadius);
            Assert.Equal(50, readRadial.EndCircleRadius);
            Assert.Equal(300, readRadial.EndCircleCenter.Y);
        }

        [Fact]
        public void PatternBrushesWriteTheirTileAndShadingAsPatternResources()
        {
            var tile = new PdfColoredTilingPattern(10, 10);
            tile.Graphics.DrawEllipse(new PdfBrush(PdfRgbColor.Green), 2, 2, 6, 6);
            var shadingPattern = new PdfShadingPattern(new PdfAxialShading
            {
                StartColor = PdfRgbColor.White, EndColor = PdfRgbColor.Black,
                StartPoint = new PdfPoint(0, 0), EndPoint = new PdfPoint(100, 0),
            });

            string saved = SavedText(g =>
            {
                g.DrawRectangle(new PdfPatternBrush(new PdfPatternColor(new PdfPatternColorSpace(tile))), 10, 10, 100, 100);
                g.DrawRectangle(new PdfPatternBrush(new PdfPatternColor(new PdfPatternColorSpace(shadingPattern))), 150, 10, 100, 100);
            });

            Assert.Contains("/PatternType 1", saved);
            Assert.Contains("/PaintType 1", saved);
            Assert.Contains("/XStep 10", saved);
            Assert.Contains("/PatternType 2", saved);
            Assert.Contains("/ShadingType 2", saved);
            Assert.Contains("/Pattern cs", saved);
            // each fill selects its own pattern, though a pattern colour has no components to tell them apart
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(saved, @"/\w+ scn").Count);
        }

        [Fact]
        public void ShadingPatternsAreMappedToTopDownPageCoordinatesLikeOtherDrawing()
        {
            var shadingPattern = new PdfShadingPattern(new PdfAxialShading
            {
                StartColor = PdfRgbColor.Red, EndColor = PdfRgbColor.Blue,
                StartPoint = new PdfPoint(0, 10), EndPoint = new PdfPoint(0, 110),
            });

            string saved = SavedText(g => g.DrawRectangle(new PdfPatternBrush(new PdfPatternColor(new PdfPatternColorSpace(shadingPattern))), 10, 10, 100, 100));

            // the same flip (y down from the top of the 792 pt page) the page content starts with
            Assert.Matches(@"/Matrix \[1\s+0\s+0\s+-1\s+0\s+792\s*\]", saved);
        }

        [Fact]
        public void PatternColoursNeedAPatternBrushAndAPatternBrushNeedsOne()
        {
            var patternColor = new PdfPatternColor(new PdfPatternColorSpace(new PdfColoredTilingPattern(5, 5)));
            Assert.Throws<System.ArgumentException>(() => new PdfBrush(patternColor));
            Assert.Throws<System.ArgumentException>(() => new PdfPatternBrush(patternColor) { Color = PdfRgbColor.Red });
            Assert.Throws<System.ArgumentException>(() => new PdfPatternBrush(patternColor) { UncoloredPatternPaintColor = patternColor });
        }

        [Fact]
        public void SeparationLabAndIndexedColoursComeBackInTheirSpacesWithTheSameRgb()
        {
            var indexedSpace = new PdfIndexedColorSpace { BaseColorSpace = new PdfRgbColorSpace(), ColorCount = 2, ColorTable = new byte[] { 255, 0, 0, 0, 0, 255 } };
            var colors = new PdfColor[]
            {
                PdfPantoneColor.ProcessCyan,
                new PdfLabColor(new PdfLabColorSpace()) { L = 50, A = 20, B = -30 },
                new PdfIndexedColor(indexedSpace) { ColorIndex = 1 },
            };
            var paths = DrawAndRead(g =>
            {
                for (int i = 0; i < colors.Length; i++)
                {
                    g.DrawRectangle(new PdfBrush(colors[i]), 10 + 40 * i, 10, 30, 30);
                }
            }).OfType<PdfPathVisualObject>().Where(p => !p.IsClippingPath).ToList();

            Assert.Equal(new[] { typeof(PdfSeparationColor), typeof(PdfLabColor), typeof(PdfIndexedColor) }, paths.Select(p => p.Brush.Color.GetType()));
            for (int i = 0; i < colors.Length; i++)
            {
                var expected = colors[i].ToRgbColor();
                PdfGraphicsTests.AssertRgb(paths[i].Brush.Color.ToRgbColor(), expected.R, expected.G, expected.B);
            }
            // the indexed colour is its table's second entry
            PdfGraphicsTests.AssertRgb(colors[2].ToRgbColor(), 0, 0, 255);
        }

        [Fact]
        public void SeparationColourWithAPostScriptTintTransformBecomesItsAlternateColour()
        {
            var space = new PdfSeparationColorSpace
            {
                Colorant = "Haul Red",
                AlternateColorSpace = new PdfRgbColorSpace(),
                TintTransform = new PdfPostScriptFunction(Encoding.ASCII.GetBytes("{ 0 0 }")) { Domain = new double[] { 0, 1 }, Range = new double[] { 0, 1, 0, 1, 0, 1 } },
            };
            PdfGraphicsTests.AssertRgb(new PdfSeparationColor(space) { Tint = 1 }.ToRgbColor(), 255, 0, 0);
        }
    }
}
