using System.IO;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Spatial;
using Xunit;

namespace SmartADMS.Tests.Pdf
{
    // Spatial (viewports with rectilinear and geospatial measures).
    public class PdfSpatialTests
    {
        private static PdfPage Reload(PdfFixedDocument document)
        {
            var stream = new MemoryStream();
            document.Save(stream);
            stream.Position = 0;
            return new PdfFixedDocument(stream).Pages[0];
        }

        [Fact]
        public void RectilinearViewportKeepsItsScaleAndUnits()
        {
            var document = new PdfFixedDocument();
            var measure = new PdfRectilinearMeasure
            {
                ScaleRatio = "1 in = 10 ft",
                X = new PdfNumberFormatCollection { new PdfNumberFormat { MeasureUnit = "ft", ConversionFactor = 0.1388, Precision = 100 } },
                Distance = new PdfNumberFormatCollection { new PdfNumberFormat { MeasureUnit = "ft", ConversionFactor = 0.1388 } },
                Area = new PdfNumberFormatCollection(),
            };
            measure.Area.Add(new PdfNumberFormat { MeasureUnit = "sq ft", ConversionFactor = 0.0193 });
            var viewport = new PdfViewport { Name = "Site plan", Bounds = new PdfStandardRectangle(36, 36, 576, 400), Measure = measure };
            document.Pages.Add().Viewports = new PdfViewportCollection { viewport };

            var read = Reload(document).Viewports[0];
            Assert.Equal("Site plan", read.Name);
            Assert.Equal(36, read.Bounds.LLX);
            Assert.Equal(400, read.Bounds.URY);
            var readMeasure = Assert.IsType<PdfRectilinearMeasure>(read.Measure);
            Assert.Equal("1 in = 10 ft", readMeasure.ScaleRatio);
            Assert.Equal("ft", readMeasure.X[0].MeasureUnit);
            Assert.Equal(0.1388, readMeasure.X[0].ConversionFactor, 4);
            Assert.Equal(100, readMeasure.X[0].Precision);
            Assert.Equal("sq ft", readMeasure.Area[0].MeasureUnit);
            Assert.Null(readMeasure.Slope);
        }

        [Fact]
        public void GeospatialViewportKeepsItsCoordinateSystemAndPoints()
        {
            var document = new PdfFixedDocument();
            var measure = new PdfGeospatialMeasure
            {
                CoordinateSystem = new PdfGeographicCoordinateSystem { EPSG = 4326 },
                Bounds = new[] { new PdfPoint(0, 0), new PdfPoint(0, 1), new PdfPoint(1, 1), new PdfPoint(1, 0) },
                GeographicPoints = new[] { new PdfPoint(29.95, -90.07), new PdfPoint(30.0, -90.07), new PdfPoint(30.0, -90.0), new PdfPoint(29.95, -90.0) },
            };
            document.Pages.Add().Viewports = new PdfViewportCollection { new PdfViewport { Name = "Work area", Bounds = new PdfStandardRectangle(0, 0, 612, 792), Measure = measure } };

            var read = Assert.IsType<PdfGeospatialMeasure>(Reload(document).Viewports[0].Measure);
            Assert.Equal(4326, Assert.IsType<PdfGeographicCoordinateSystem>(read.CoordinateSystem).EPSG);
            Assert.Equal(4, read.GeographicPoints.Length);
            Assert.Equal(29.95, read.GeographicPoints[0].X, 6);
            Assert.Equal(-90.0, read.GeographicPoints[2].Y, 6);
            Assert.Equal(1, read.Bounds[2].X);
        }

        [Fact]
        public void PreferredUnitsAndProjectedSystemComeBackAndUnitKindsAreChecked()
        {
            const string wkt = "PROJCS[\"NAD83 / Louisiana South\",GEOGCS[\"NAD83\"],UNIT[\"metre\",1]]";
            var document = new PdfFixedDocument();
            var measure = new PdfGeospatialMeasure
            {
                CoordinateSystem = new PdfProjectedCoordinateSystem { WellKnownText = wkt },
                DisplayCoordinateSystem = new PdfGeographicCoordinateSystem { EPSG = 4269 },
                Bounds = new[] { new PdfPoint(0, 0), new PdfPoint(0, 1), new PdfPoint(1, 1), new PdfPoint(1, 0) },
                GeographicPoints = new[] { new PdfPoint(29.9, -90.1), new PdfPoint(30.0, -90.1), new PdfPoint(30.0, -90.0), new PdfPoint(29.9, -90.0) },
                PreferredDistanceDisplayUnit = PdfPreferredDisplayUnit.USFoot,
                PreferredAreaDisplayUnit = PdfPreferredDisplayUnit.Acre,
                PreferredAngularDisplayUnit = PdfPreferredDisplayUnit.Grad,
            };
            document.Pages.Add().Viewports = new PdfViewportCollection { new PdfViewport { Bounds = new PdfStandardRectangle(0, 0, 612, 792), Measure = measure } };

            var read = Assert.IsType<PdfGeospatialMeasure>(Reload(document).Viewports[0].Measure);
            Assert.Equal(wkt, Assert.IsType<PdfProjectedCoordinateSystem>(read.CoordinateSystem).WellKnownText);
            Assert.Equal(4269, Assert.IsType<PdfGeographicCoordinateSystem>(read.DisplayCoordinateSystem).EPSG);
            Assert.Equal(PdfPreferredDisplayUnit.USFoot, read.PreferredDistanceDisplayUnit);
            Assert.Equal(PdfPreferredDisplayUnit.Acre, read.PreferredAreaDisplayUnit);
            Assert.Equal(PdfPreferredDisplayUnit.Grad, read.PreferredAngularDisplayUnit);

            Assert.Throws<System.ArgumentOutOfRangeException>(() => measure.PreferredDistanceDisplayUnit = PdfPreferredDisplayUnit.Acre);
            Assert.Throws<System.ArgumentOutOfRangeException>(() => measure.PreferredAreaDisplayUnit = PdfPreferredDisplayUnit.Mile);
        }
    }
}
