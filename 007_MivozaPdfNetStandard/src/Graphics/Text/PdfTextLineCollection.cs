using System.Collections.Generic;

namespace Mivoza.Pdf.Graphics.Text
{
    /// <summary>
    /// Represents a collection of text lines.
    /// </summary>
    public class PdfTextLineCollection : System.Collections.ObjectModel.ReadOnlyCollection<PdfTextLine>
    {
        /// <summary>
        /// Wraps the list without copying, so later changes to it show through.
        /// </summary>
        internal PdfTextLineCollection(IList<PdfTextLine> lines)
            : base(lines)
        {
        }
    }
}
