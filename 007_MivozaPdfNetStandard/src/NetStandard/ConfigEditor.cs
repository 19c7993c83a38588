/*
 * Holds a composite font's widths as a sparse map from code to width, with a separate fallback
 * width. CreateFromFontDictionary fills the map from /W and the fallback from /DW.
 */
namespace Mivoza.Pdf.NetStandard {
    using System.Collections.Generic;
    using Mivoza.Pdf.Graphics;

    internal class ConfigEditor : PdfFontMetrics
    {
        private Dictionary<int, double> widths;
        private double defaultWidth;

        internal ConfigEditor(string name, double ascent, double descent, double leading, double capHeight, double xHeight, double stemV, double stemH, double averageWidth, double maxWidth, double[] boundingBox)
          : base(name, ascent, descent, leading, capHeight, xHeight, stemV, stemH, averageWidth, maxWidth, boundingBox)
        {
            this.widths = new Dictionary<int, double>();
        }

        internal Dictionary<int, double> Widths
        {
            get { return this.widths; }
            set { this.widths = value; }
        }

        internal double DefaultWidth
        {
            get { return this.defaultWidth; }
            set { this.defaultWidth = value; }
        }

        /// <summary>
        /// Codes missing from the map take DefaultWidth. The int cast truncates toward zero, so
        /// 499.7 becomes 499.
        /// </summary>
        internal override int GetWidth(int code)
        {
            double width = 0;
            if (!this.widths.TryGetValue(code, out width))
            {
                width = this.defaultWidth;
            }

            return (int)width;
        }
    }
}
