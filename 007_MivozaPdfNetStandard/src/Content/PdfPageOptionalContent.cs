using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents the content of page optional content group.
    /// </summary>
    public class PdfPageOptionalContent:PdfPageContent
    {
        /// <summary>
        /// Initializes a new instance of the class.        
        /// </summary>
        internal PdfPageOptionalContent(PdfCosDictionary resources)
            : base(resources)
        {
        }

    }
}
