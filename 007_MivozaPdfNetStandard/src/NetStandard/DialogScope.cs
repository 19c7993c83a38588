/*
 * Holds the settings for one content-rewriting pass. It passes the given resources to the base,
 * starts with an empty encoding collection, and keeps two parallel lists in which entry i of
 * RedactTypes says which content kinds rectangle i applies to.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Redaction;

namespace Mivoza.Pdf.NetStandard
{
    internal class DialogScope : ViewOptions
    {
        /// <summary>
        /// Kept index-aligned with redactTypes, so callers add to both lists together.
        /// </summary>
        private List<PdfStandardRectangle> rectangles;
        private List<PdfContentRedactType> redactTypes;

        internal DialogScope(PdfCosDictionary resources)
            : base(resources)
        {
            this.rectangles = new List<PdfStandardRectangle>();
            this.Encodings = new PdfEncodingCollection();
            this.redactTypes = new List<PdfContentRedactType>();
        }

        internal List<PdfStandardRectangle> Rectangles
        {
            get
            {
                return this.rectangles;
            }
        }

        internal List<PdfContentRedactType> RedactTypes
        {
            get 
            {
                return this.redactTypes;
            }
        }
    }
}
