namespace Mivoza.Pdf.Standards
{
    /// <summary>
    /// Represents the pdf/a format type.
    /// </summary>
    public enum PdfAFormat
    {
        /// <summary>
        /// Represents the pdf/a-1b format type.
        /// </summary>
        PdfA1b,

        /// <summary>
        /// Represents the pdf/a-2a format type.
        /// </summary>
        PdfA2a,

        /// <summary>
        /// Represents the pdf/a-2b format type.
        /// </summary>
        PdfA2b,

        /// <summary>
        /// Represents the pdf/a-2u format type.
        /// </summary>
        PdfA2u,

        /// <summary>
        /// Represents the pdf/a-3a format type.
        /// </summary>
        PdfA3a,

        /// <summary>
        /// Represents the pdf/a-3b format type.
        /// </summary>
        PdfA3b,

        /// <summary>
        /// Represents the pdf/a-3u format type.
        /// </summary>
        PdfA3u
    }
}
