/*
 * Draws postal barcodes in which each symbol is a row of one-module bars that differ in height and
 * vertical position rather than in width. Initialize turns the checksum on, and Render paints a
 * background and each symbol's bars, then optionally the full text above or below them.
 * RenderCharacter reads each symbol's pattern from previousGenerator as UnitBarcodeCharacter
 * entries, so subclasses must register patterns of that type.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents abstract base class of POSTNET barcode and PLANET barcode.
    /// </summary>
    public abstract class PdfPostalBarcode : Pdf1DBarcode
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PdfPostalBarcode class.
        /// </summary>
        public PdfPostalBarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfPostalBarcode class.
        /// </summary>
        public PdfPostalBarcode(string data)
            : base(data)
        {
        }


        /// <summary>
        /// Initializes new instance of the PdfPostalBarcode class.
        /// </summary>
        protected override void Initialize()
        {
            // Unlike the EAN class, this Initialize sets only the checksum flag; symbols, allowed
            // characters and patterns are left to subclasses.
            this.enableCheckSum = true;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Performs component specific render operations.
        /// </summary>
        protected internal override void Render()
        {
            // The symbols are built before the width check, so an empty barcode returns before
            // anything is drawn.
            string barcodeSymbols = GetBarcodeSymbols();

            if (GetBarcodeWidth() == 0)
            {
                return;
            }

            double fontHeight = 0;
            double keywords = 0;
            double height = Height;
            // The bar area is the full height minus the EnableLine and ViewBookmark margins, both
            // counted in X-dimension units.
            double actualHeight = height - (EnableLine + ViewBookmark) * this.xDimension;
            double width = Width;
            double top = previousHandler + EnableLine * this.xDimension;

            string barcode = GetBarcodeText();
            if ((barcodeTextPosition != PdfBarcodeTextPosition.None))
            {
                keywords = this.font.GetTextWidth(barcode);
                fontHeight = this.font.Size;

                // Any text position reserves the font height plus 1 point, including the embedded
                // ones; Top and TopEmbedded also move the bars below the text.
                actualHeight = actualHeight - fontHeight - 1;
                if ((barcodeTextPosition == PdfBarcodeTextPosition.Top) ||
                    (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded))
                {
                    top = previousHandler + EnableLine * this.xDimension + fontHeight + 1;
                }
            }

            if (backgroundColor != null)
            {
                outputAvailable.FillRectangle(left, previousHandler, width, height,
                    backgroundColor);
            }

            // Starts after the AllocateQueue margin, relative to this.left, which RenderCharacter
            // adds.
            double left1 = AllocateQueue * this.xDimension;

            // draw barcode
            for (int i = 0; i < barcodeSymbols.Length; i++)
            {
                double symbolWidth = RenderCharacter(barcodeSymbols[i], left1, top, actualHeight,
                    this.xDimension);
                // Each symbol is followed by intercharacterGapSize modules.
                left1 = left1 + symbolWidth + (intercharacterGapSize * xDimension);
            }

            // The text is drawn across the whole width and the margin-free height, aligned to the
            // top or bottom edge.
            if (barcodeTextPosition != PdfBarcodeTextPosition.None)
            {
                PdfStringVerticalAlign alignment =
                    (barcodeTextPosition == PdfBarcodeTextPosition.Top ||
                     barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded)
                        ? PdfStringVerticalAlign.Top
                        : PdfStringVerticalAlign.Bottom;

                // Draw text
                outputAvailable.DrawText(barcode, this.font, left,
                    previousHandler + EnableLine * xDimension, Width,
                    height - (EnableLine + ViewBookmark) * xDimension, keywords,
                    alignment,
                    textColor, backgroundColor);
            }
        }

        /// <summary>
        /// Draws barcode symbol.
        /// </summary>
        /// <param name="symbol">Symbol to draw.</param>
        /// <param name="left">X coordinate.</param>
        /// <param name="top">Y Coordinate.</param>
        /// <param name="height">Symbol height.</param>
        /// <param name="xDimension">X dimension.</param>
        /// <returns>Returns symbol width.</returns>
        internal override double RenderCharacter(char symbol, double left, double top, double height,
            double xDimension)
        {
            // A key with no pattern draws nothing and returns 0.
            UnitBarcodeCharacter barcodeSymbol = (UnitBarcodeCharacter)(object)this.previousGenerator[symbol];
            double actualLeft = left;
            left = this.left + left;
            if (barcodeSymbol != null)
            {
                double barHeight = 0;

                for (int j = 0; j < barcodeSymbol.Bars.Length; j++)
                {
                    // Bars are chosen by their pattern value: a value of 1 fills the lower half of
                    // the height.
                    if (barcodeSymbol.Bars[j] == 1)
                    {
                        barHeight = height / 2;
                        outputAvailable.FillRectangle(left + (this.barWidthReduction / 2), top +
                                    (double)barHeight, xDimension - this.barWidthReduction,
                                    barHeight, barColor);
                    }

                    // A value of 2 fills the full height.
                    if (barcodeSymbol.Bars[j] == 2)
                    {
                        barHeight = height;
                        outputAvailable.FillRectangle(left + (this.barWidthReduction / 2), top,
                                    xDimension - this.barWidthReduction, barHeight,
                                    barColor);
                    }

                    // A value of 3 fills the top 62.5% of the height.
                    if (barcodeSymbol.Bars[j] == 3)
                    {
                        barHeight = 0.625 * height;
                        outputAvailable.FillRectangle(left + (this.barWidthReduction / 2), top,
                                    xDimension - this.barWidthReduction,
                                    barHeight, barColor);
                    }

                    // A value of 0 fills a band from 37.5% to 62.5% of the height. Values not
                    // listed here draw nothing but still advance.
                    if (barcodeSymbol.Bars[j] == 0)
                    {
                        barHeight = 0.25 * height;
                        outputAvailable.FillRectangle(left + (this.barWidthReduction / 2),
                                    top + 0.375 * height, xDimension -
                                    this.barWidthReduction, barHeight,
                                    barColor);
                    }

                    // A value of 6 fills from 37.5% of the height down to the bottom.
                    if (barcodeSymbol.Bars[j] == 6)
                    {
                        barHeight = 0.625 * height;
                        outputAvailable.FillRectangle(left + (this.barWidthReduction / 2),
                                    top + 0.375 * height, xDimension -
                                    this.barWidthReduction, barHeight,
                                    barColor);
                    }

                    // Each bar takes one module, and a one-module space follows every bar except
                    // the last. Five bars therefore advance 9 modules.
                    left += xDimension;
                    if (j != barcodeSymbol.Bars.Length - 1)
                    {
                        left += xDimension;
                    }
                }
            }

            // Returns the width advanced, excluding the page offset and the starting position.
            return (left - this.left - actualLeft);
        }

        #endregion Methods
    }
}
