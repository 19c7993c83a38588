/*
 * Holds a simple font's widths in an array indexed directly by character code.
 * CreateFromFontDictionary either fills the array or clones it from the built-in tables.
 */
namespace Mivoza.Pdf.NetStandard {
    using Mivoza.Pdf.Graphics;

    internal class PcitureHelper : PdfFontMetrics
    {
        private int[] widths;

        internal PcitureHelper(string name, double ascent, double descent, double leading, double capHeight, double xHeight, double stemV, double stemH, double averageWidth, double maxWidth, double[] boundingBox)
          : base(name, ascent, descent, leading, capHeight, xHeight, stemV, stemH, averageWidth, maxWidth, boundingBox)
        {
            // Starts as 256 zeros. Callers may replace it through Widths with an array of any
            // length.
            this.widths = new int[256];
        }

        internal int[] Widths
        {
            get { return this.widths; }
            set { this.widths = value; }
        }

        /// <summary>
        /// Negative codes and codes past the end of the array return 0 instead of throwing.
        /// </summary>
        internal override int GetWidth(int code)
        {
            int width = 0;
            if (code >= 0)
            {
                if (code < this.widths.Length)
                {
                    width = this.widths[code];
                }
            }

            return width;
        }
    }
}
