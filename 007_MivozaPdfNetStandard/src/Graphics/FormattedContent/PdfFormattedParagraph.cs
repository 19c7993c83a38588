using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
    /// <summary>
    /// A paragraph of formatted content: its blocks, an optional bullet, indentation, spacing and alignment.
    /// </summary>
    public class PdfFormattedParagraph
    {
        private PdfFormattedBlockCollection blocks = new PdfFormattedBlockCollection();

        /// <summary>
        /// Creates an empty paragraph.
        /// </summary>
        public PdfFormattedParagraph()
        {
            this.LineSpacingMode = PdfFormattedParagraphLineSpacing.Single;
            this.LineSpacing = 1;
            this.HorizontalAlign = PdfStringHorizontalAlign.Left;
        }

        /// <summary>
        /// Creates a paragraph with one text block in Helvetica 12.
        /// </summary>
        /// <param name="text">The text.</param>
        public PdfFormattedParagraph(string text)
            : this()
        {
            this.blocks.Add(new PdfFormattedTextBlock(text));
        }

        /// <summary>
        /// Creates a paragraph with one text block.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        public PdfFormattedParagraph(string text, PdfFont font)
            : this()
        {
            this.blocks.Add(new PdfFormattedTextBlock(text, font));
        }

        /// <summary>
        /// Creates a copy of a paragraph; its text blocks and bullet are copied too.
        /// </summary>
        /// <param name="source">The paragraph to copy.</param>
        public PdfFormattedParagraph(PdfFormattedParagraph source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            foreach (PdfFormattedBlock block in source.blocks)
            {
                PdfFormattedTextBlock textBlock = block as PdfFormattedTextBlock;
                this.blocks.Add(textBlock != null && textBlock.GetType() == typeof(PdfFormattedTextBlock) ? new PdfFormattedTextBlock(textBlock) : block);
            }

            this.Bullet = source.Bullet == null ? null : new PdfFormattedTextBlock(source.Bullet);
            this.FirstLineIndent = source.FirstLineIndent;
            this.LeftIndentation = source.LeftIndentation;
            this.RightIndentation = source.RightIndentation;
            this.SpacingBefore = source.SpacingBefore;
            this.SpacingAfter = source.SpacingAfter;
            this.LineSpacing = source.LineSpacing;
            this.LineSpacingMode = source.LineSpacingMode;
            this.HorizontalAlign = source.HorizontalAlign;
            this.BackgroundColor = source.BackgroundColor;
            this.BackgroundBaselineOffset = source.BackgroundBaselineOffset;
        }

        /// <summary>
        /// Gets the blocks of the paragraph.
        /// </summary>
        public PdfFormattedBlockCollection Blocks
        {
            get { return this.blocks; }
        }

        /// <summary>
        /// Gets or sets the bullet drawn before the first line; null for none.
        /// </summary>
        public PdfFormattedTextBlock Bullet { get; set; }

        /// <summary>
        /// Gets or sets the extra indentation of the first line; negative values make a hanging indent.
        /// </summary>
        public double FirstLineIndent { get; set; }

        /// <summary>
        /// Gets or sets the left indentation.
        /// </summary>
        public double LeftIndentation { get; set; }

        /// <summary>
        /// Gets or sets the right indentation.
        /// </summary>
        public double RightIndentation { get; set; }

        /// <summary>
        /// Gets or sets the space above the paragraph.
        /// </summary>
        public double SpacingBefore { get; set; }

        /// <summary>
        /// Gets or sets the space below the paragraph.
        /// </summary>
        public double SpacingAfter { get; set; }

        /// <summary>
        /// Gets or sets the line spacing: a distance for Exact, a factor for Multiple; unused for Single.
        /// </summary>
        public double LineSpacing { get; set; }

        /// <summary>
        /// Gets or sets how LineSpacing is read.
        /// </summary>
        public PdfFormattedParagraphLineSpacing LineSpacingMode { get; set; }

        /// <summary>
        /// Gets or sets the horizontal alignment of the lines.
        /// </summary>
        public PdfStringHorizontalAlign HorizontalAlign { get; set; }

        /// <summary>
        /// Gets or sets the brush the paragraph area is filled with; null for none.
        /// </summary>
        public PdfBrush BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets how far the paragraph background reaches below the end of the paragraph (its spacing after included).
        /// </summary>
        public double BackgroundBaselineOffset { get; set; }

        /// <summary>
        /// Splits the text blocks into words: a word runs up to and including the spaces after it, or up to and
        /// including a line feed. A word may take parts of several blocks; the parts are new blocks.
        /// </summary>
        internal List<ActionFactory> Words
        {
            get
            {
                List<ActionFactory> words = new List<ActionFactory>();
                ActionFactory word = null;
                bool inSpaces = false;

                foreach (PdfFormattedBlock block in this.blocks)
                {
                    PdfFormattedTextBlock textBlock = block as PdfFormattedTextBlock;
                    if (textBlock == null)
                    {
                        continue;
                    }

                    string text = textBlock.Text;
                    int pieceStart = 0;
                    for (int i = 0; i < text.Length; i++)
                    {
                        char c = text[i];
                        bool isSpace = c == ' ' || c == '\t' || c == '\r';
                        if (!isSpace && c != '\n' && inSpaces && word != null)
                        {
                            // a word ends before the first character after its spaces
                            if (i > pieceStart)
                            {
                                word.Blocks.Add(textBlock.SubBlock(pieceStart, i - pieceStart));
                            }

                            words.Add(word);
                            word = null;
                            pieceStart = i;
                            inSpaces = false;
                        }

                        if (word == null)
                        {
                            word = new ActionFactory();
                        }

                        if (c == '\n')
                        {
                            word.Blocks.Add(textBlock.SubBlock(pieceStart, i + 1 - pieceStart));
                            words.Add(word);
                            word = null;
                            pieceStart = i + 1;
                            inSpaces = false;
                            continue;
                        }

                        if (isSpace)
                        {
                            inSpaces = true;
                        }
                    }

                    if (pieceStart < text.Length)
                    {
                        if (word == null)
                        {
                            word = new ActionFactory();
                        }

                        word.Blocks.Add(textBlock.SubBlock(pieceStart, text.Length - pieceStart));
                    }
                    else if (text.Length == 0 && word != null && (textBlock.Subscript.Count > 0 || textBlock.Superscript.Count > 0))
                    {
                        word.Blocks.Add(textBlock.SubBlock(0, 0));
                    }
                }

                if (word != null && word.Blocks.Count > 0)
                {
                    words.Add(word);
                }

                return words;
            }
        }

        /// <summary>
        /// Returns the text of the paragraph.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (PdfFormattedBlock block in this.blocks)
            {
                PdfFormattedTextBlock textBlock = block as PdfFormattedTextBlock;
                if (textBlock != null)
                {
                    sb.Append(textBlock.Text);
                }
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// The paragraphs of a formatted content.
    /// </summary>
    public class PdfFormattedParagraphCollection : Collection<PdfFormattedParagraph>
    {
        internal PdfFormattedParagraphCollection()
        {
        }
    }

    /// <summary>
    /// Text block filled up to the right edge of the content with a repeated character before its text
    /// (dot leaders before page numbers in a table of contents).
    /// </summary>
    internal class PdfFillerTextBlock : ImageConverter
    {
        internal PdfFillerTextBlock(string text, PdfFont font)
            : base(text, font)
        {
        }

        /// <summary>
        /// Gets or sets the filler character; '\0' fills with empty space.
        /// </summary>
        internal char FillerCharacter
        {
            get { return this.PrefixSequence; }
            set { this.PrefixSequence = value; }
        }
    }
}
