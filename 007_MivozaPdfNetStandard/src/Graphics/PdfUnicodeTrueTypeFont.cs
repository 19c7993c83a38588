using System.IO;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents Unicode TrueType embedded font in a PDF document.
    /// </summary>
    public class PdfUnicodeTrueTypeFont : PdfTrueTypeFont
    {
        #region Internal Constructors

        /// <summary>
        /// Builds the font from an existing PdfCosDictionary instead of a font stream. Both
        /// arguments go to the base constructor unchanged. Unlike the public stream constructors,
        /// this one does not itself pass true as a final argument.
        /// </summary>
        internal PdfUnicodeTrueTypeFont(Core.Cos.PdfCosDictionary propStoreID, bool keywordsList) :
            base(propStoreID, keywordsList)
        {
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Creates new instance of the <strong>PdfUnicodeTrueTypeFont</strong> class with the specified font stream and size.
        /// </summary>
        /// <param name="stream">The font stream.</param>
        /// <param name="size">The size of the font.</param>
        /// <param name="embed">The value that specifies wether to embed font in the PDF document.
        /// This parameter is a placeholder for the future and currently should be set to true.</param>
        public PdfUnicodeTrueTypeFont(Stream stream, double size, bool embed) :
            base(stream, size, embed, true)
        {
        }

        /// <summary>
        /// Creates new instance of the <strong>PdfUnicodeTrueTypeFont</strong> class with the specified font stream, index and size.
        /// </summary>
        /// <param name="stream">The font stream.</param>
        /// <param name="index">The index of the font to add. May be useful in case you are using .ttc collection.
        /// By default the first font will be added (index = 0).</param>
        /// <param name="size">The size of the font.</param>
        /// <param name="embed">The value that specifies wether to embed font in the PDF document.
        /// This parameter is a placeholder for the future and currently should be set to true.</param>
        public PdfUnicodeTrueTypeFont(Stream stream, int index, double size, bool embed) :
            base(stream, index, size, embed, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfUnicodeTrueTypeFont class using the specified
        /// font object.
        /// </summary>
        /// <param name="font">The font object.</param>
        public PdfUnicodeTrueTypeFont(PdfUnicodeTrueTypeFont font) :
            base(font)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfUnicodeTrueTypeFont class using the specified
        /// font object and size.
        /// </summary>
        /// <param name="font">The font object.</param>
        /// <param name="size">The size of font.</param>
        public PdfUnicodeTrueTypeFont(PdfUnicodeTrueTypeFont font, double size) :
            this(font)
        {
            // This runs after this(font) has finished copying, so the given size replaces the size
            // copied from font. The source font keeps its own size.
            this.Size = size;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the value that specified wether text copy will be enabled for this font. With this option enabled
        /// you will be able to copy text in the PDF viewers. PDF file size might be larger in this mode.
        /// </summary>
        public bool EnableTextCopy
        {
            get { return (enableTextCopy); }
            // The setter only stores the value and checks nothing, so it can be changed at any
            // time. Any effect on output size or copyable text comes from where enableTextCopy is
            // read, not from this assignment.
            set { enableTextCopy = value; }
        }

        #endregion
    }
}
