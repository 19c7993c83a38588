namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represent PdfFlowContent eligible for drawing on document header.
    /// </summary>
    public class PdfFlowDocumentHeader
    {
        private PdfFlowContentCollection children;
        /// <summary>
        /// Defaults to 0; the setter accepts any value unchecked, including negative ones.
        /// </summary>
        private double topMargin;

        public PdfFlowDocumentHeader()
        {
            // Content has no setter and this is the only assignment, so Content is never null.
            children = new PdfFlowContentCollection();
        }

        /// <summary>
        /// Gets content that will appear on the header of PdfFlowDocument.
        /// </summary>
        public PdfFlowContentCollection Content
        {
            get { return children; }
        }

        /// <summary>
        /// Specify space between top face of paper and PdfPdfFlowDOcument header.
        /// </summary>
        public double TopMargin
        {
            get { return topMargin; }
            set { topMargin = value; }
        }
    }
}
