using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;


namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// Represents geographic coordinate system used in PDF documents.
    /// </summary>
    public class PdfGeographicCoordinateSystem : PdfCoordinateSystem
    {
        /// <summary>
        /// Initializes new instance of the class with default values.
        /// </summary>
        public PdfGeographicCoordinateSystem()
        {
            // Marks the dictionary as GEOGCS so FromCosDictionary builds this type again when the
            // document is read back.
            cosCoodinateSystem[PdfNames.Type] = PdfNames.GEOGCS;
        }

        /// <summary>
        /// Initializes new instance of the class from its PDF represntation.
        /// </summary>
        /// <param name="cosGeographicCoordinateSystem">PDF representation of the object.</param>
        internal PdfGeographicCoordinateSystem(PdfCosDictionary cosGeographicCoordinateSystem)
        {
            // Replaces the empty dictionary made by the base constructor; no Type is added here.
            cosCoodinateSystem = cosGeographicCoordinateSystem;
        }
    }
}
