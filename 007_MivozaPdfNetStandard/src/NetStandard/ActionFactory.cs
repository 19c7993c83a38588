using System.Collections.Generic;

using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// A word of a formatted paragraph: the pieces of text blocks it is made of.
    /// </summary>
    internal class ActionFactory
    {
        private readonly List<PdfFormattedTextBlock> blocks = new List<PdfFormattedTextBlock>();

        internal List<PdfFormattedTextBlock> Blocks
        {
            get { return this.blocks; }
        }

        /// <summary>
        /// Gets the width of the word, trailing spaces included.
        /// </summary>
        internal double Width
        {
            get
            {
                double width = 0;
                foreach (PdfFormattedTextBlock block in this.blocks)
                {
                    width += block.Width;
                }

                return width;
            }
        }
    }
}
