namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represent PdfFlowContent eligible for drawing on document footer.
    /// </summary>
    public class PdfFlowDocumentFooter
    {
        private PdfFlowContentCollection children;
        /// <summary>
        /// Defaults to 0; the setter accepts any value unchecked, including negative ones.
        /// </summary>
        private double bottomMargin;

        public PdfFlowDocumentFooter()
        {
            // Content has no setter and this is the only assignment, so Content is never null.
            children = new PdfFlowContentCollection();
        }

        /// <summary>
        /// Gets content that will appear on the footer of PdfFlowDocument.
        /// </summary>
        public PdfFlowContentCollection Content
        {
            get { return children; }
        }

        /// <summary>
        /// Specify space between bottom face of paper and PdfPdfFlowDOcument footer.
        /// </summary>
        public double BottomMargin
        {
            get { return bottomMargin; }
            set { bottomMargin = value; }
        }
    }
}
