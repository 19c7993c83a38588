namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents PDF Code 25 barcode.
    /// </summary>
    public class PdfCode25Barcode : Pdf1DBarcode
    {
        /// <summary>
        /// The wide to narrow ratio.
        /// </summary>
        protected double wideToNarrowRatio;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode25Barcode"/> class.
        /// </summary>
        public PdfCode25Barcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode25Barcode"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfCode25Barcode(string data)
            : base(data)
        {
        }

        #region Property
        /// <summary>
        ///  Gets or sets the wide to narrow ratio.
        ///  <remarks> 
        /// The narrow bar width is a standard measurement set by the symbology to be the narrowest width.
        /// The ratio of wide to narrow is generally adjustable from 2 to 3.
        /// </remarks>
        /// </summary>
        public double WideToNarrowRatio
        {
            get { return wideToNarrowRatio; }
            set { wideToNarrowRatio = value; }
        }
        #endregion

        #region Method
        /// <summary>
        /// Initialize instance.
        /// </summary>
        protected override void Initialize()
        {
            startSymbol = '\u00fe';
            stopSymbol = '\u00ff';
            allowedSymbols = "0123456789";
            wideToNarrowRatio = 3;

            previousGenerator['0'] = new Mivoza.Pdf.NetStandard.FileCollection('0', 0, new byte[] { 1, 1, 1, 1, 3, 1, 3, 1, 1 });
            previousGenerator['1'] = new Mivoza.Pdf.NetStandard.FileCollection('1', 1, new byte[] { 3, 1, 1, 1, 1, 1, 1, 1, 3 });
            previousGenerator['2'] = new Mivoza.Pdf.NetStandard.FileCollection('2', 2, new byte[] { 1, 1, 3, 1, 1, 1, 1, 1, 3 });
            previousGenerator['3'] = new Mivoza.Pdf.NetStandard.FileCollection('3', 3, new byte[] { 3, 1, 3, 1, 1, 1, 1, 1, 1 });
            previousGenerator['4'] = new Mivoza.Pdf.NetStandard.FileCollection('4', 4, new byte[] { 1, 1, 1, 1, 3, 1, 1, 1, 3 });
            previousGenerator['5'] = new Mivoza.Pdf.NetStandard.FileCollection('5', 5, new byte[] { 3, 1, 1, 1, 3, 1, 1, 1, 1 });
            previousGenerator['6'] = new Mivoza.Pdf.NetStandard.FileCollection('6', 6, new byte[] { 1, 1, 3, 1, 3, 1, 1, 1, 1 });
            previousGenerator['7'] = new Mivoza.Pdf.NetStandard.FileCollection('7', 7, new byte[] { 1, 1, 1, 1, 1, 1, 3, 1, 3 });
            previousGenerator['8'] = new Mivoza.Pdf.NetStandard.FileCollection('8', 8, new byte[] { 3, 1, 1, 1, 1, 1, 3, 1, 1 });
            previousGenerator['9'] = new Mivoza.Pdf.NetStandard.FileCollection('9', 9, new byte[] { 1, 1, 3, 1, 1, 1, 3, 1, 1 });

            previousGenerator['\u00fe'] = new Mivoza.Pdf.NetStandard.FileCollection('\u00fe', 0, new byte[] { 3, 1, 3, 1, 1 });
            previousGenerator['\u00ff'] = new Mivoza.Pdf.NetStandard.FileCollection('\u00ff', 0, new byte[] { 3, 1, 1, 1, 3 });
        }

        /// <summary>
        /// Generates the checksum.
        /// </summary>
        /// <returns>Checksum.</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            if (this.enableCheckSum)
            {
                char[] checkSum = new char[1];
                int result = 0;
                bool isEven = true;

                for (int i = data.Length - 1; i >= 0; i--)
                {
                    int weight = isEven ? 3 : 1;
                    int intChar = (int)data[i] - '0';
                    result += intChar * weight;
                    isEven = !isEven;
                }

                if (result % 10 == 0)
                {
                    checkSum[0] = '0';
                }
                else
                {
                    checkSum[0] = (char)(10 - result % 10 + '0');
                }

                return checkSum;
            }

            return null;
        }

        /// <summary>
        /// Gets the width of a symbol.
        /// </summary>
        /// <param name="symbol">The symbol.</param>
        /// <returns>Width.</returns>
        internal override double GetCharacterSize(char symbol)
        {
            Mivoza.Pdf.NetStandard.FileCollection  fileCollection = this.previousGenerator[symbol];

            if (fileCollection == null)
            {
                return 0;
            }

            return fileCollection.GetTotalSize(wideToNarrowRatio);
        }

        /// <summary>
        /// Builds the path and returns the character width.
        /// </summary>
        /// <param name="symbol">The symbol.</param>
        /// <param name="x">The character X position.</param>
        /// <param name="y">The character Y position.</param>
        /// <param name="barHeight">The height.</param>
        /// <param name="barWidth">The bar width.</param>
        /// <returns>Width.</returns>
        internal override double RenderCharacter(char symbol, double x, double y, double barHeight, double barWidth)
        {
            Mivoza.Pdf.NetStandard.FileCollection fileCollection = this.previousGenerator[symbol];
            double oldX = x;
            x = left + x;

            if (fileCollection != null)
            {
                for (int i = 0; i < fileCollection.Bars.Length; i++)
                {
                    // draw a bar
                    if (i % 2 == 0)
                    {
                        // wide bar
                        if (fileCollection.Bars[i] > 1)
                        {
                            this.outputAvailable.FillRectangle(x + (this.barWidthReduction / 2), y, (barWidth * wideToNarrowRatio) - this.barWidthReduction, barHeight, this.barColor);
                            x += barWidth * wideToNarrowRatio;
                        }

                        // narrow bar
                        else
                        {
                            this.outputAvailable.FillRectangle(x + (this.barWidthReduction / 2), y, barWidth - this.barWidthReduction, barHeight, this.barColor);
                            x += barWidth;
                        }
                    }

                    // skip a space
                    else
                    {
                        // wide space
                        if (fileCollection.Bars[i] > 1)
                        {
                            x += barWidth * wideToNarrowRatio;
                        }

                        // narrow space
                        else
                        {
                            x += barWidth;
                        }
                    }
                }
            }

            return x - left - oldX;
        }
        #endregion
    }
}
