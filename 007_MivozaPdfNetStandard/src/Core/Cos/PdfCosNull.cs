/*
 * Represents the PDF null object. It saves as the keyword null and logically matches any other
 * null object, whichever instance it is. One shared instance is created the first time
 * OpenActivity is read and is reused after that, so code can fill empty slots with that one
 * object.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
    public class PdfCosNull : PdfCosObject
    {
        private static PdfCosNull instance;

        public PdfCosNull()
        {
            this.versionSet = PdfCosObjectType.Null;
        }

        internal static PdfCosNull OpenActivity
        {
            get
            {
                if (instance == null)
                {
                    instance = new PdfCosNull();
                }

                return instance;
            }
        }

        /// <summary>
        /// Returns a string representation of this PdfCosNull object.
        /// </summary>
        /// <returns>The string representation.</returns>
        public override string ToString()
        {
            return "null";
        }

        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            PluginSite.WriteString(saveContext.OutputStream, "null");
        }

        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            // Matches by type alone, since a null carries no value to compare.
            return objectToMatch is PdfCosNull;
        }
    }
}
