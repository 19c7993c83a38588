namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Contains PdfFlowDocument defaults.
    /// </summary>
    public class PdfFlowDocumentDefaults
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so PageDefaults always returns this
        /// same instance for in-place edits.
        /// </summary>
        private PdfFlowPageDefaults pageDefaults;

        public PdfFlowDocumentDefaults()
        {
            pageDefaults = new PdfFlowPageDefaults();
        }

        /// <summary>
        /// Gets default settings for new pages.
        /// </summary>
        /// <returns>Default settings for new pages.</returns>
        public PdfFlowPageDefaults PageDefaults
        {
            get { return pageDefaults; }
        }
    }
}
