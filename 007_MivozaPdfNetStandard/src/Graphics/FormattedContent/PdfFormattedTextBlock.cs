using System.Collections.Generic;

using Mivoza.Pdf.Actions;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
    /// <summary>
    /// A run of text with one format (font, colours, link action) inside a formatted paragraph, optionally followed
    /// by superscript and subscript blocks drawn after its text, one set above the other.
    /// </summary>
    public class PdfFormattedTextBlock : PdfFormattedBlock
    {
        private static PdfFont defaultFont;

        private string text;
        private PdfFont font;
        private PdfBrush textColor;
        private PdfBrush backgroundColor;
        private PdfAction action;
        private List<PdfFormattedTextBlock> subscript = new List<PdfFormattedTextBlock>();
        private List<PdfFormattedTextBlock> superscript = new List<PdfFormattedTextBlock>();
        private double computedWidth = -1;

        /// <summary>
        /// Creates a text block in Helvetica 12.
        /// </summary>
        /// <param name="text">The text.</param>
        public PdfFormattedTextBlock(string text)
            : this(text, null)
        {
        }

        /// <summary>
        /// Creates a text block.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font; Helvetica 12 when null.</param>
        public PdfFormattedTextBlock(string text, PdfFont font)
        {
            this.text = text ?? string.Empty;
            this.font = font ?? DefaultFont;
            this.textColor = new PdfBrush(new PdfRgbColor(0, 0, 0));
        }

        /// <summary>
        /// Creates a copy of a text block, its superscripts and subscripts included.
        /// </summary>
        /// <param name="source">The block to copy.</param>
        public PdfFormattedTextBlock(PdfFormattedTextBlock source)
        {
            this.text = source.text;
            this.font = source.font;
            this.textColor = source.textColor;
            this.backgroundColor = source.backgroundColor;
            this.action = source.action;
            foreach (PdfFormattedTextBlock block in source.subscript)
            {
                this.subscript.Add(new PdfFormattedTextBlock(block));
            }

            foreach (PdfFormattedTextBlock block in source.superscript)
            {
                this.superscript.Add(new PdfFormattedTextBlock(block));
            }
        }

        private static PdfFont DefaultFont
        {
            get
            {
                if (defaultFont == null)
                {
                    defaultFont = new PdfStandardFont(PdfStandardFontFace.Helvetica, 12);
                }

                return defaultFont;
            }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
        {
            get { return this.text; }
            set { this.text = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        public PdfFont Font
        {
            get { return this.font; }
            set { this.font = value ?? DefaultFont; }
        }

        /// <summary>
        /// Gets or sets the brush the text is filled with.
        /// </summary>
        public PdfBrush TextColor
        {
            get { return this.textColor; }
            set { this.textColor = value; }
        }

        /// <summary>
        /// Gets or sets the brush the text background is filled with; null for none.
        /// </summary>
        public PdfBrush BackgroundColor
        {
            get { return this.backgroundColor; }
            set { this.backgroundColor = value; }
        }

        /// <summary>
        /// Gets or sets the action run when the text is clicked (a link annotation is added over it); null for none.
        /// </summary>
        public PdfAction Action
        {
            get { return this.action; }
            set { this.action = value; }
        }

        /// <summary>
        /// Gets the blocks drawn as subscript after the text.
        /// </summary>
        public List<PdfFormattedTextBlock> Subscript
        {
            get { return this.subscript; }
        }

        /// <summary>
        /// Gets the blocks drawn as superscript after the text.
        /// </summary>
        public List<PdfFormattedTextBlock> Superscript
        {
            get { return this.superscript; }
        }

        /// <summary>
        /// Gets the distance from the baseline down to the bottom of the text background.
        /// </summary>
        public double BackgroundBaselineOffset
        {
            get { return this.Decent; }
        }

        /// <summary>
        /// Gets the width of the text alone.
        /// </summary>
        internal double TextWidth
        {
            get { return this.font.GetTextWidth(this.text); }
        }

        /// <summary>
        /// Gets the total width of the superscript blocks.
        /// </summary>
        internal double SuperscriptWidth
        {
            get { return ScriptWidth(this.superscript); }
        }

        /// <summary>
        /// Gets the total width of the subscript blocks.
        /// </summary>
        internal double SubscriptWidth
        {
            get { return ScriptWidth(this.subscript); }
        }

        /// <summary>
        /// Gets how far the superscript baseline is raised (a third of the font size).
        /// </summary>
        internal double SuperscriptBaselineOffset
        {
            get { return this.font.Size / 3; }
        }

        /// <summary>
        /// Gets how far the subscript baseline is moved, downwards (negative, 15% of the font size).
        /// </summary>
        internal double SubscriptBaselineOffset
        {
            get { return -this.font.Size * 0.15; }
        }

        /// <summary>
        /// Gets the block width: the text followed by the wider of the superscript and subscript runs (same as Width).
        /// </summary>
        internal double BlockWidth
        {
            get { return this.Width; }
        }

        /// <summary>
        /// Gets the width given to the block when its line is justified (same as ComputedWidth).
        /// </summary>
        internal double JustifiedWidth
        {
            get { return this.ComputedWidth; }
        }

        /// <summary>
        /// Gets the block height (same as Height).
        /// </summary>
        internal double BlockHeight
        {
            get { return this.Height; }
        }

        internal override double Width
        {
            get { return this.TextWidth + System.Math.Max(this.SuperscriptWidth, this.SubscriptWidth); }
        }

        /// <summary>
        /// Gets the line height of the font.
        /// </summary>
        internal override double Height
        {
            get { return this.font.LineHeight; }
        }

        /// <summary>
        /// Gets the font descent, as a positive distance below the baseline.
        /// </summary>
        internal override double Decent
        {
            get
            {
                PdfFontMetrics metrics = this.font.Metrics;
                return metrics != null ? System.Math.Abs(metrics.Descent) * this.font.Size / 1000 : 0;
            }
        }

        internal override double ComputedWidth
        {
            get { return this.computedWidth < 0 ? this.Width : this.computedWidth; }
            set { this.computedWidth = value; }
        }

        internal override bool CanShareLine
        {
            get { return true; }
        }

        /// <summary>
        /// Returns a block with the same format holding part of the text; the scripts stay with the part that ends the text.
        /// </summary>
        internal virtual PdfFormattedTextBlock SubBlock(int start, int length)
        {
            PdfFormattedTextBlock block = new PdfFormattedTextBlock(this);
            block.Text = this.text.Substring(start, length);
            if (start + length < this.text.Length)
            {
                block.subscript.Clear();
                block.superscript.Clear();
            }

            return block;
        }

        /// <summary>
        /// Tells whether the next block has the same format, so that both can be drawn as one.
        /// </summary>
        internal override bool TryMerge(PdfFormattedBlock nextBlock)
        {
            PdfFormattedTextBlock next = nextBlock as PdfFormattedTextBlock;
            return next != null
                && next.GetType() == typeof(PdfFormattedTextBlock)
                && this.GetType() == typeof(PdfFormattedTextBlock)
                && this.subscript.Count == 0 && this.superscript.Count == 0
                && next.font == this.font
                && next.textColor == this.textColor
                && next.backgroundColor == this.backgroundColor
                && next.action == this.action;
        }

        internal override void Merge(PdfFormattedBlock nextBlock)
        {
            PdfFormattedTextBlock next = (PdfFormattedTextBlock)nextBlock;
            this.text += next.text;
            this.subscript.AddRange(next.subscript);
            this.superscript.AddRange(next.superscript);
            this.computedWidth = -1;
        }

        public override string ToString()
        {
            return this.text;
        }

        private static double ScriptWidth(List<PdfFormattedTextBlock> blocks)
        {
            double width = 0;
            foreach (PdfFormattedTextBlock block in blocks)
            {
                width += block.Width;
            }

            return width;
        }
    }
}
