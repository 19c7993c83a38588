using System.ComponentModel;

namespace Mivoza.Pdf.Imaging
{
    /// <summary>
    /// Options and scratch memory kept between calls of PdfImageDecoder.Decode.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PdfImageDecoderContext
    {
        /// <summary>
        /// Gets or sets whether images are decoded for display (to ARGB when possible) instead of to raw samples.
        /// </summary>
        public bool DecodeForRendering { get; set; }

        /// <summary>
        /// Gets or sets whether decoded samples are copied into Buffer, reused from one image to the next.
        /// </summary>
        public bool UseBuffer { get; set; }

        /// <summary>
        /// Gets or sets the reusable sample buffer; the decoder replaces it with a larger one when needed.
        /// </summary>
        public byte[] Buffer { get; set; }
    }
}
