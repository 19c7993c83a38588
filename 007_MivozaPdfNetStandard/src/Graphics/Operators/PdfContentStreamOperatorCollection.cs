/*
 * Ordered, indexable list of content-stream operators whose behavior comes unchanged from
 * Collection<T>.
 */
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfContentStreamOperatorCollection : Collection<PdfContentStreamOperator>
    {
    }
}
