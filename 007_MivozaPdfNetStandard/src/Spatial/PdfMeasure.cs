/*
 * Base for measure wrappers. Each one holds a single PDF dictionary in cosMeasure, and
 * CreateMeasure picks the subclass from the dictionary's /Subtype when a dictionary is loaded.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;


namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// An abstract class from which all mensuration dictionaries must inherit from.
    /// </summary>
    public abstract class PdfMeasure
    {
        /// <summary>
        /// PDF representation of the measure.
        /// </summary>
        protected PdfCosDictionary cosMeasure;

        public PdfMeasure()
        {
            // A new measure starts with /Type /Measure; subclasses add their own /Subtype.
            cosMeasure = new PdfCosDictionaryContainer();
            cosMeasure[PdfNames.Type] = PdfNames.Measure;
        }

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return cosMeasure;
            }
            // Replacing the dictionary does not refresh state cached by subclasses, such as the
            // coordinate systems held by PdfGeospatialMeasure.
            set
            {
                cosMeasure = value;
            }
        }

      
        /// <summary>
        /// Returns null when /Subtype is missing, is not a name, or is neither /GEO nor /RL.
        /// </summary>
        internal static PdfMeasure CreateMeasure(PdfCosDictionary cosDictionary)
        {
            PdfMeasure result = null;
            PdfCosName subtype = cosDictionary[PdfNames.Subtype] as PdfCosName;
            if (subtype != null)
            {
                if (subtype.Value == "/GEO")
                {
                    //Geospatial measure
                    result = new PdfGeospatialMeasure(cosDictionary);
                }
                else if (subtype.Value == "/RL")
                {
                    result = new PdfRectilinearMeasure(cosDictionary);
                }
            }
            return result;
        }
    }
}
