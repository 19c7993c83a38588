using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;


namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// Abstract class for coordinate systems used in PDF documents. Contains base implementation for all cordinate syste types.
    /// </summary>
    public abstract class PdfCoordinateSystem
    {
        /// <summary>
        /// PDF representation of geometry measure coordinate system.
        /// </summary>
        protected PdfCosDictionary cosCoodinateSystem;

        /// <summary>
        /// Initializes coordinate system object with default parameters.
        /// </summary>
        public PdfCoordinateSystem()
        {
            // Subclasses that wrap a parsed dictionary replace this instance after the base
            // constructor has run.
            cosCoodinateSystem = new PdfCosDictionary();
        }

       
        /// <summary>
        /// Exposes the wrapped dictionary so a measure can store it under its GCS or DCS entry.
        /// </summary>
        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return cosCoodinateSystem;
            }
        }

      
        /// <summary>
        /// European Petroleum Survey Group (EPSG) code of the coordinate system.
        /// </summary>
        public int EPSG
        {
            get
            {
                // Returns 0 when the dictionary has no EPSG entry.
                return cosCoodinateSystem.GetKeyValueAsInt("/EPSG", 0);
            }
            set
            {
                cosCoodinateSystem[PdfNames.EPSG] = new PdfCosNumber((double)value);
            }
        }

        /// <summary>
        /// Well-known text (WKT) representation of this coordinate system.
        /// </summary>
        public string WellKnownText
        {
            get
            {
                return cosCoodinateSystem.GetKeyValueAsString("/WKT", null);
            }
            set
            {
                if (value != null)
                {
                    cosCoodinateSystem[PdfNames.WKT] = new PdfCosString(value);
                }
                else
                {
                    cosCoodinateSystem[PdfNames.WKT] = null;
                }
            }
        }

     
        /// <summary>
        /// Picks the wrapper by the Type name: GEOGCS gives a geographic system and PROJCS a
        /// projected one. A missing Type, a Type that is not a name, or any other name yields null,
        /// so callers must check the result.
        /// </summary>
        internal static PdfCoordinateSystem FromCosDictionary(PdfCosDictionary cosDictionary)
        {
            PdfCoordinateSystem result = null;
            PdfCosName type = cosDictionary[PdfNames.Type] as PdfCosName;
            if (type != null)
            {
                if (type.Value == "/GEOGCS")
                {
                    //Geographic coordinate system
                    result = new PdfGeographicCoordinateSystem(cosDictionary);
                }
                else if (type.Value == "/PROJCS")
                {
                    // Projected coordinate system
                    result = new PdfProjectedCoordinateSystem(cosDictionary);
                }
            }
            return result;
        }
    }
}
