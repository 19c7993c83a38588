namespace Mivoza.Pdf.Graphics.Text
{
    /// <summary>
    /// Represents a text line.
    /// </summary>
    public class PdfTextLine
    {
        string text;
        PdfVisualRectangle rectangle;

        /// <summary>
        /// Both values are stored as given with no null check, so Text or Rectangle may be null.
        /// </summary>
        internal PdfTextLine(string text, PdfVisualRectangle rectangle)
        {
            this.text = text;
            this.rectangle = rectangle;
        }

        /// <summary>
        /// Get the line text.
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            // Outside this assembly the text is read-only; only internal code can change it.
            internal set
            {
                text = value;
            }
        }

        /// <summary>
        /// Gets the line rectangle.
        /// </summary>
        public PdfVisualRectangle Rectangle
        {
            get
            {
                return rectangle;
            }
            internal set
            {
                rectangle = value;
            }
        }
    }
}
