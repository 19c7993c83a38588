namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Contains Headers and Footers for PdfFlowDocument.
    /// </summary>
    public class PdfFlowDocumentHeadersFooters
    {
        private PdfFlowDocumentHeader mainHeader;

        private PdfFlowDocumentHeader evenPagesHeader;
        private PdfFlowDocumentHeader firstPageHeader;

        private PdfFlowDocumentFooter mainFooter;

        private PdfFlowDocumentFooter evenPagesFooter;
        private PdfFlowDocumentFooter firstPageFooter;

        /// <summary>
        /// All headers and footers start null until assigned.
        /// </summary>
        public PdfFlowDocumentHeadersFooters() { }

        /// <summary>
        /// Gets or sets main document header.
        /// </summary>
        public PdfFlowDocumentHeader MainHeader
        {
            get { return mainHeader; }
            set
            {
                // Setting the main header also overwrites the even-page and first-page headers, so
                // assign those overrides after MainHeader or they are lost.
                mainHeader = value;
                evenPagesHeader = value;
                firstPageHeader = value;
            }
        }

        /// <summary>
        /// Gets or sets main document header that will always be used for even pages.
        /// </summary>
        public PdfFlowDocumentHeader EvenPagesHeader
        {
            get { return evenPagesHeader; }
            set { evenPagesHeader = value; }
        }

        /// <summary>
        /// Gets or sets main document header that will always be used for first page.
        /// </summary>
        public PdfFlowDocumentHeader FirstPageHeader
        {
            get { return firstPageHeader; }
            set { firstPageHeader = value; }
        }

        /// <summary>
        /// Gets or sets main document footer.
        /// </summary>
        public PdfFlowDocumentFooter MainFooter
        {
            get { return mainFooter; }
            set
            {
                // Setting the main footer also overwrites the even-page and first-page footers, so
                // assign those overrides after MainFooter.
                mainFooter = value;
                evenPagesFooter = value;
                firstPageFooter = value;
            }
        }

        /// <summary>
        /// Gets or sets main document footer that will always be used for even pages.
        /// </summary>
        public PdfFlowDocumentFooter EvenPagesFooter
        {
            get { return evenPagesFooter; }
            set { evenPagesFooter = value; }
        }

        /// <summary>
        /// Gets or sets main document footer that will always be used for first page.
        /// </summary>
        public PdfFlowDocumentFooter FirstPageFooter
        {
            get { return firstPageFooter; }
            set { firstPageFooter = value; }
        }

        internal PdfFlowDocumentHeader GetHeaderContent(bool isFirstPage, bool isEvenPage)
        {
            // First page wins over even page when both flags are true, and any other page gets the
            // main header. A null override is returned as is, with no fallback.
            PdfFlowDocumentHeader selectedFooter = mainHeader;

            if (isFirstPage)
            {
                selectedFooter = firstPageHeader;
            }
            else if (isEvenPage)
            {
                selectedFooter = evenPagesHeader;
            }

            return selectedFooter;
        }

        internal PdfFlowDocumentFooter GetFooterContent(bool isFirstPage, bool isEvenPage)
        {
            // Same precedence as GetHeaderContent: first page, then even pages, then the main
            // footer, with null returned when unset.
            PdfFlowDocumentFooter selectedFooter = mainFooter;

            if (isFirstPage)
            {
                selectedFooter = firstPageFooter;
            }
            else if (isEvenPage)
            {
                selectedFooter = evenPagesFooter;
            }

            return selectedFooter;
        }
    }
}
