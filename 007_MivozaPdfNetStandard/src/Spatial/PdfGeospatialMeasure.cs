/*
 * Exposes a geospatial measure dictionary as typed properties that read and write entries of the
 * cosMeasure dictionary inherited from PdfMeasure. Point arrays (/Bounds, /GPTS, /LPTS) are stored
 * flat as pairs of numbers and rebuilt into new PdfPoint arrays on every read, with /GPTS keeping
 * Y before X. The two coordinate systems are the only cached state: the loading constructor wraps
 * /GCS and /DCS once through PdfCoordinateSystem.FromCosDictionary, and the setters update the
 * cached object and the dictionary entry together. The three preferred-unit properties share one
 * /PDU array whose slots 0, 1 and 2 hold the distance, area and angle units.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;


namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// Represents geospatial measure used in PDF documents. All mensurement coordinates are internally specified in WGS84 or similar coordinate system (unless PlanarCoordinateSystem proeprty is true then they are specified in planar coordinate system) and then optionally reprojected into GCS or DCS coordinate systems used by the reader application.
    /// </summary>
    public class PdfGeospatialMeasure : PdfMeasure
    {
        /// <summary>
        /// Wrapper for the /GCS entry. It is null after the default constructor, and also when a
        /// loaded /GCS is missing, is not a dictionary, or has a /Type other than /GEOGCS or
        /// /PROJCS, because FromCosDictionary returns null for those.
        /// </summary>
        private PdfCoordinateSystem geographicCoordinateSystem;
        /// <summary>
        /// Wrapper for the /DCS entry, cached the same way as the /GCS one; it may stay null, and
        /// the DisplayCoordinateSystem setter also accepts null.
        /// </summary>
        private PdfCoordinateSystem displayCoordinateSystem;

        /// <summary>
        /// Initializes new instance of the class with default values.
        /// </summary>
        public PdfGeospatialMeasure()
        {
            // The base constructor has already created the dictionary with its /Type; this adds
            // the PdfNames.GEO subtype.
            cosMeasure[PdfNames.Subtype] = PdfNames.GEO;
        }

        /// <summary>
        /// Initializes new instance of the class from its PDF representation.
        /// </summary>
        /// <param name="cosGeospatialMeasure">PDF representation of the object.</param>
        internal PdfGeospatialMeasure(PdfCosDictionary cosGeospatialMeasure)
        {
            // Adopts the given dictionary in place of the one the base constructor created, so
            // every property reads and writes this object.
            cosMeasure = cosGeospatialMeasure;
            // Coordinate systems are wrapped only here. Later edits made straight to /GCS or /DCS
            // in the dictionary are not picked up by the cached fields or their getters.
            PdfCosDictionary cosDictionary = cosGeospatialMeasure[PdfNames.GCS] as PdfCosDictionary;
            if (cosDictionary != null)
            {
                geographicCoordinateSystem = PdfCoordinateSystem.FromCosDictionary(cosDictionary);
            }
            cosDictionary = cosGeospatialMeasure[PdfNames.DCS] as PdfCosDictionary;
            if (cosDictionary != null)
            {
                displayCoordinateSystem = PdfCoordinateSystem.FromCosDictionary(cosDictionary);
            }
        }

        /// <summary>
        /// Vertices of a polygon in bounds counter-clockwise order (may be equal to zero).
        /// </summary>
        public PdfPoint[] Bounds
        {
            // Builds a new array on every call from the flat /Bounds numbers, read as x then y.
            // Returns null when the entry is absent or is not an array.
            get
            {
                PdfPoint[] points = null;
                PdfCosArray cosArray = cosMeasure[PdfNames.Bounds] as PdfCosArray;
                if (cosArray != null)
                {
                    double[] tmpPoints = cosArray.ToDoubleArray();
                    // Integer division pairs the numbers. With 7 numbers, 3 points are built and
                    // the seventh number is ignored.
                    points = new PdfPoint[tmpPoints.Length / 2];
                    for (int i = 0; i < points.Length; i++)
                    {
                        points[i] = new PdfPoint(tmpPoints[2 * i], tmpPoints[2 * i + 1]);
                    }
                }
                return points;
            }
            set
            {
                // Flattens the points to x,y pairs, so 3 points give a 6-number array. A null
                // element is written as 0,0 because the new double array starts zeroed. A null
                // argument stores null under /Bounds.
                if (value != null)
                {
                    double[] tmpPoints = new double[2 * value.Length];
                    for (int i = 0; i < value.Length; i++)
                    {
                        if (value[i] != null)
                        {
                            tmpPoints[2 * i] = value[i].X;
                            tmpPoints[2 * i + 1] = value[i].Y;
                        }
                    }
                    // Replaces any existing /Bounds value with a new array built from these
                    // numbers.
                    cosMeasure[PdfNames.Bounds] = new PdfCosArray(tmpPoints);
                }
                else
                {
                    cosMeasure[PdfNames.Bounds] = null;
                }
            }
        }

        /// <summary>
        /// Coordinate system used to interpret geospatial coordinates in Bounds, GeographicPoints and LocalPoints properies.
        /// </summary>
        public PdfCoordinateSystem CoordinateSystem
        {
            // Returns the cached wrapper rather than reading /GCS again.
            get
            {
                return geographicCoordinateSystem;
            }
            set
            {
                // Unlike DisplayCoordinateSystem, this setter refuses null, so /GCS cannot be
                // cleared through this property.
                if (value == null)
                {
                    throw new ArgumentNullException("CoordinateSystem");
                }
                geographicCoordinateSystem = value;
                // The field and the dictionary entry are written together, so the getter and the
                // stored /GCS refer to the same coordinate system.
                cosMeasure[PdfNames.GCS] = geographicCoordinateSystem.CosDictionary;
            }
        }

        /// <summary>
        /// Coordinate system to be used for display of coordinates and coordinate operation results to the user.
        /// </summary>
        public PdfCoordinateSystem DisplayCoordinateSystem
        {
            get
            {
                return displayCoordinateSystem;
            }
            set
            {
                // Null is allowed here: the field becomes null and null is stored under /DCS.
                displayCoordinateSystem = value;
                if (displayCoordinateSystem != null)
                {
                    cosMeasure[PdfNames.DCS] = displayCoordinateSystem.CosDictionary;
                }
                else
                {
                    cosMeasure[PdfNames.DCS] = null;
                }
            }
        }

        /// <summary>
        /// Distance display unit preferred by measurement applications.
        /// </summary>
        public PdfPreferredDisplayUnit PreferredDistanceDisplayUnit
        {
            // Reads slot 0 of /PDU. It falls back to Metre when /PDU is missing, is not an array,
            // is empty, or holds a name that is not one of those listed below.
            get
            {
                PdfPreferredDisplayUnit result = PdfPreferredDisplayUnit.Metre;
                PdfCosArray cosUnitArray = cosMeasure[PdfNames.PDU] as PdfCosArray;
                if (cosUnitArray != null)
                {
                    if (cosUnitArray.Length > 0)
                    {
                        string cosDistanceUnit = cosUnitArray.GetElementAsString(0);
                        if (cosDistanceUnit == "/M")
                        {
                            result = PdfPreferredDisplayUnit.Metre;
                        }
                        else if (cosDistanceUnit == "/KM")
                        {
                            result = PdfPreferredDisplayUnit.Kilometre;
                        }
                        else if (cosDistanceUnit == "/FT")
                        {
                            result = PdfPreferredDisplayUnit.Foot;
                        }
                        else if (cosDistanceUnit == "/USFT")
                        {
                            result = PdfPreferredDisplayUnit.USFoot;
                        }
                        else if (cosDistanceUnit == "/MI")
                        {
                            result = PdfPreferredDisplayUnit.Mile;
                        }
                        else if (cosDistanceUnit == "/NM")
                        {
                            result = PdfPreferredDisplayUnit.NauticalMile;
                        }
                    }
                }
                return result;
            }
            set
            {
                // Accepts only enum values whose numeric value lies from Metre through
                // NauticalMile. Anything else throws before /PDU is read or created.
                if ((value < PdfPreferredDisplayUnit.Metre) || (value > PdfPreferredDisplayUnit.NauticalMile))
                {
                    throw new ArgumentOutOfRangeException("PreferredDistanceDisplayUnit");
                }
                PdfCosArray cosUnitArray = cosMeasure[PdfNames.PDU] as PdfCosArray;
                // A missing /PDU is created and seeded with PdfNames.M, SQM and DEG, so all three
                // slots hold a unit even though only one is being set.
                if (cosUnitArray == null)
                {
                    cosUnitArray = new PdfCosArray();
                    cosUnitArray.Add(PdfNames.M);
                    cosUnitArray.Add(PdfNames.SQM);
                    cosUnitArray.Add(PdfNames.DEG);
                    cosMeasure[PdfNames.PDU] = cosUnitArray;
                }
                // Pads a shorter existing array to three slots so the indexed writes to 0, 1 and 2
                // stay in range. The padding uses PdfCosNull.OpenActivity.
                while (cosUnitArray.Length < 3)
                {
                    cosUnitArray.Add(PdfCosNull.OpenActivity);
                }
                // Only slot 0 changes; the area and angle entries keep whatever they held.
                if (value == PdfPreferredDisplayUnit.Metre)
                {
                    cosUnitArray[0] = PdfNames.M;
                }
                else if (value == PdfPreferredDisplayUnit.Kilometre)
                {
                    cosUnitArray[0] = PdfNames.KM;
                }
                else if (value == PdfPreferredDisplayUnit.Foot)
                {
                    cosUnitArray[0] = PdfNames.FT;
                }
                else if (value == PdfPreferredDisplayUnit.USFoot)
                {
                    cosUnitArray[0] = PdfNames.USFT;
                }
                else if (value == PdfPreferredDisplayUnit.Mile)
                {
                    cosUnitArray[0] = PdfNames.MI;
                }
                else if (value == PdfPreferredDisplayUnit.NauticalMile)
                {
                    cosUnitArray[0] = PdfNames.NM;
                }
            }
        }

        /// <summary>
        /// Area display unit preferred by measurement applications.
        /// </summary>
        public PdfPreferredDisplayUnit PreferredAreaDisplayUnit
        {
            // Reads slot 1 of /PDU. It falls back to SquareMetre for a missing or non-array /PDU
            // or for an unlisted name, just as the distance getter falls back to Metre.
            get
            {
                PdfPreferredDisplayUnit result = PdfPreferredDisplayUnit.SquareMetre;
                PdfCosArray cosUnitArray = cosMeasure[PdfNames.PDU] as PdfCosArray;
                if (cosUnitArray != null)
                {
                    if (cosUnitArray.Length > 0)
                    {
                        string cosAreaUnit = cosUnitArray.GetElementAsString(1);
                        if (cosAreaUnit == "/SQM")
                        {
                            result = PdfPreferredDisplayUnit.SquareMetre;
                        }
                        else if (cosAreaUnit == "/HA")
                        {
                            result = PdfPreferredDisplayUnit.Hectare;
                        }
                        else if (cosAreaUnit == "/SQKM")
                        {
                            result = PdfPreferredDisplayUnit.SquareKilometre;
                        }
                        else if (cosAreaUnit == "/SQFT")
                        {
                            // The /SQFT name is read as SquareUSFoot, and the setter writes
                            // PdfNames.SQFT for that value.
                            result = PdfPreferredDisplayUnit.SquareUSFoot;
                        }
                        else if (cosAreaUnit == "/A")
                        {
                            result = PdfPreferredDisplayUnit.Acre;
                        }
                        else if (cosAreaUnit == "/SQMI")
                        {
                            result = PdfPreferredDisplayUnit.SquareMile;
                        }
                    }
                }
                return result;
            }
            set
            {
                if ((value < PdfPreferredDisplayUnit.SquareMetre) || (value > PdfPreferredDisplayUnit.SquareMile))
                {
                    throw new ArgumentOutOfRangeException("PreferredAreaDisplayUnit");
                }
                // Uses the same creation and padding of /PDU as the distance setter, but writes
                // only slot 1.
                PdfCosArray cosUnitArray = cosMeasure[PdfNames.PDU] as PdfCosArray;
                if (cosUnitArray == null)
                {
                    cosUnitArray = new PdfCosArray();
                    cosUnitArray.Add(PdfNames.M);
                    cosUnitArray.Add(PdfNames.SQM);
                    cosUnitArray.Add(PdfNames.DEG);
                    cosMeasure[PdfNames.PDU] = cosUnitArray;
                }
                while (cosUnitArray.Length < 3)
                {
                    cosUnitArray.Add(PdfCosNull.OpenActivity);
                }
                if (value == PdfPreferredDisplayUnit.SquareMetre)
                {
                    cosUnitArray[1] = PdfNames.SQM;
                }
                else if (value == PdfPreferredDisplayUnit.Hectare)
                {
                    cosUnitArray[1] = PdfNames.HA;
                }
                else if (value == PdfPreferredDisplayUnit.SquareKilometre)
                {
                    cosUnitArray[1] = PdfNames.SQKM;
                }
                else if (value == PdfPreferredDisplayUnit.SquareUSFoot)
                {
                    cosUnitArray[1] = PdfNames.SQFT;
                }
                else if (value == PdfPreferredDisplayUnit.Acre)
                {
                    cosUnitArray[1] = PdfNames.A;
                }
                else if (value == PdfPreferredDisplayUnit.SquareMile)
                {
                    cosUnitArray[1] = PdfNames.SQMI;
                }
            }
        }

        /// <summary>
        /// Angular display unit preferred by measurement applications.
        /// </summary>
        public PdfPreferredDisplayUnit PreferredAngularDisplayUnit
        {
            // Reads slot 2 of /PDU. Only /DEG and /GRD are recognised; any other value, or a
            // missing /PDU, yields Degree.
            get
            {
                PdfPreferredDisplayUnit result = PdfPreferredDisplayUnit.Degree;
                PdfCosArray cosUnitArray = cosMeasure[PdfNames.PDU] as PdfCosArray;
                if (cosUnitArray != null)
                {
                    if (cosUnitArray.Length > 0)
                    {
                        string cosAngularUnit = cosUnitArray.GetElementAsString(2);
                        if (cosAngularUnit == "/DEG")
                        {
                            result = PdfPreferredDisplayUnit.Degree;
                        }
                        else if (cosAngularUnit == "/GRD")
                        {
                            result = PdfPreferredDisplayUnit.Grad;
                        }
                    }
                }
                return result;
            }
            set
            {
                if ((value < PdfPreferredDisplayUnit.Degree) || (value > PdfPreferredDisplayUnit.Grad))
                {
                    throw new ArgumentOutOfRangeException("PreferredAngularDisplayUnit");
                }
                // Uses the same /PDU setup as the other two unit setters and writes slot 2 only.
                PdfCosArray cosUnitArray = cosMeasure[PdfNames.PDU] as PdfCosArray;
                if (cosUnitArray == null)
                {
                    cosUnitArray = new PdfCosArray();
                    cosUnitArray.Add(PdfNames.M);
                    cosUnitArray.Add(PdfNames.SQM);
                    cosUnitArray.Add(PdfNames.DEG);
                    cosMeasure[PdfNames.PDU] = cosUnitArray;
                }
                while (cosUnitArray.Length < 3)
                {
                    cosUnitArray.Add(PdfCosNull.OpenActivity);
                }
                if (value == PdfPreferredDisplayUnit.Degree)
                {
                    cosUnitArray[2] = PdfNames.DEG;
                }
                else if (value == PdfPreferredDisplayUnit.Grad)
                {
                    cosUnitArray[2] = PdfNames.GRD;
                }
            }
        }

        /// <summary>
        /// Vertices of a polygon (outer border) expressed in a geographic coordinate system (GCS). When GPTS is present, LPTS must also be present.
        /// </summary>
        public PdfPoint[] GeographicPoints
        {
            // Pairs in /GPTS are read Y first. The numbers [40, -75] give a point with X = -75 and
            // Y = 40.
            get
            {
                PdfPoint[] points = null;
                PdfCosArray cosPointsArray = cosMeasure[PdfNames.GPTS] as PdfCosArray;
                if (cosPointsArray != null)
                {
                    double[] tmpPoints = cosPointsArray.ToDoubleArray();
                    // Uses the same halving as Bounds, so an odd count drops the last number.
                    points = new PdfPoint[tmpPoints.Length / 2];
                    for (int i = 0; i < points.Length; i++)
                    {
                        points[i] = new PdfPoint(tmpPoints[2 * i + 1], tmpPoints[2 * i]);
                    }
                }
                return points;
            }
            set
            {
                // Null throws here rather than clearing /GPTS, unlike Bounds and LocalPoints.
                if (value == null)
                {
                    throw new ArgumentNullException("GeographicPoints");
                }
                double[] tmpPoints = new double[2 * value.Length];
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] != null)
                    {
                        // Each point is written Y then X, mirroring the getter. A point with X -75
                        // and Y 40 is stored as 40, -75 and reads back unchanged. A null element
                        // becomes 0,0.
                        tmpPoints[2 * i] = value[i].Y;
                        tmpPoints[2 * i + 1] = value[i].X;
                    }
                }
                cosMeasure[PdfNames.GPTS] = new PdfCosArray(tmpPoints);
            }
        }

        /// <summary>
        /// Vertices of a polygon (outer border) expressed in a local coordinate system (the coordinate system of the annotation rectangle). When GPTS is present LPTS must also be present.
        /// </summary>
        public PdfPoint[] LocalPoints
        {
            // No swap here: /LPTS pairs are read x then y, as in Bounds.
            get
            {
                PdfPoint[] points = null;
                PdfCosArray cosPointsArray = cosMeasure[PdfNames.LPTS] as PdfCosArray;
                if (cosPointsArray != null)
                {
                    double[] tmpPoints = cosPointsArray.ToDoubleArray();
                    points = new PdfPoint[tmpPoints.Length / 2];
                    for (int i = 0; i < points.Length; i++)
                    {
                        points[i] = new PdfPoint(tmpPoints[2 * i], tmpPoints[2 * i + 1]);
                    }
                }
                return points;
            }
            set
            {
                // Null stores null under /LPTS. The setter does not compare the point count with
                // /GPTS.
                if (value != null)
                {
                    double[] tmpPoints = new double[2 * value.Length];
                    for (int i = 0; i < value.Length; i++)
                    {
                        if (value[i] != null)
                        {
                            tmpPoints[2 * i] = value[i].X;
                            tmpPoints[2 * i + 1] = value[i].Y;
                        }
                    }
                    cosMeasure[PdfNames.LPTS] = new PdfCosArray(tmpPoints);
                }
                else
                {
                    cosMeasure[PdfNames.LPTS] = null;
                }
            }
        }
    }
}
