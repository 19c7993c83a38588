/*
 * Holds the graphics state values attached to a visual object: fill and stroke alpha, a clipping
 * path and an ExtGState name. Callers outside the assembly can read the alpha values and clipping
 * path but cannot set them, because the setters are internal. The constructor sets nothing, so the
 * alphas start at 0 and the references at null until assembly code assigns them.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    public class PdfVisualObjectGraphicsState
    {
        double fillAlpha;
        double strokeAlpha;
        PdfPathVisualObject clippingPath;
        /// <summary>
        /// Serves as the backing field for ExtGStateName, which is internal and both readable and
        /// writable within the assembly.
        /// </summary>
        string extractAddin;

        /// <summary>
        /// Because this constructor is internal, only code in this assembly can create instances.
        /// </summary>
        internal PdfVisualObjectGraphicsState()
        {
        }

        public double FillAlpha
        {
            get
            {
                return fillAlpha;
            }
            internal set
            {
                fillAlpha = value;
            }
        }

        public double StrokeAlpha
        {
            get
            {
                return strokeAlpha;
            }
            internal set
            {
                strokeAlpha = value;
            }
        }

        public PdfPathVisualObject ClippingPath
        {
            get
            {
                return clippingPath;
            }
            internal set
            {
                clippingPath = value;
            }
        }

        internal string ExtGStateName
        {
            get
            {
                return extractAddin;
            }
            set
            {
                extractAddin = value;
            }
        }
    }
}
