/*
 * Holds the context that a parser shares with every nested form parser it creates. It carries the
 * resource dictionary used for name lookups, caches of font decoders and font metrics keyed by
 * font dictionary, and the encodings and extraction options set by the caller. It also keeps the
 * set of form streams being parsed, which stops re-entry.
 */
using System.Collections.Generic;

using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;

using Mivoza.Pdf.NetStandard;


namespace Mivoza.Pdf.NetStandard
{
    internal class ViewOptions
    {
        private PdfCosDictionary resources;
        private Dictionary<PdfCosDictionary, DriveService> fontDecoders;
        private Dictionary<PdfCosDictionary, PdfFontMetrics> fontMetrics;
        private PdfEncodingCollection encodings;
        private PdfTextExtractionOptions extractionOptions;
        private HashSet<PdfCosStream> formsInUse;

        /// <summary>
        /// Encodings and ExtractionOptions start null; a null ExtractionOptions means layout
        /// applies no area filter.
        /// </summary>
        internal ViewOptions(PdfCosDictionary resource)
        {
            this.resources = resource;
            fontDecoders = new Dictionary<PdfCosDictionary, DriveService>();
            fontMetrics = new Dictionary<PdfCosDictionary, PdfFontMetrics>();
            formsInUse = new HashSet<PdfCosStream>();
        }

        internal HashSet<PdfCosStream> FormsInUse
        {
            get { return formsInUse; }
        }

        internal PdfCosDictionary Resources
        {
            get { return resources; }
            // Set to a form stream while that form is parsed, and restored afterwards.
            set { resources = value; }
        }

        internal Dictionary<PdfCosDictionary, DriveService> FontDecoders
        {
            get { return fontDecoders; }
        }

        internal Dictionary<PdfCosDictionary, PdfFontMetrics> FontMetrics
        {
            get { return fontMetrics; }
        }

        internal PdfEncodingCollection Encodings
        {
            get { return encodings; }
            set { encodings = value; }
        }

        internal PdfTextExtractionOptions ExtractionOptions
        {
            get { return extractionOptions; }
            set { extractionOptions = value; }
        }
    }
}
