using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// USPS horizontal barcode.
    /// </summary>
    public class PdfUspsHorizontalBarcode : Pdf1DBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Graphics.PdfUspsHorizontalBarcode" /> class.
        /// </summary>
        public PdfUspsHorizontalBarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Graphics.PdfUspsHorizontalBarcode" /> class.
        /// </summary>
        /// <param name="data">Barcode data.</param>
        public PdfUspsHorizontalBarcode(string data) : base(data)
        {
        }

        /// <summary>
        /// Initiazes barcode object.
        /// </summary>
        protected override void Initialize()
        {
            this.QuietZones.Bottom = 1.0;
            this.QuietZones.Top = 1.0;
            this.QuietZones.Right = 1.0;
            this.QuietZones.Left = 1.0;
            this.stopSymbol = 'E';
            this.barcodeTextPosition = PdfBarcodeTextPosition.None;
            this.allowedSymbols = "1";
            this.xDimension = 9.0;
            this.yDimension = 72.0;
            this.intercharacterGapSize = 0.0;
            this.previousGenerator['1'] = new FileCollection('1', 1, new byte[]
            {
                1,
                1
            });
            this.previousGenerator['E'] = new FileCollection('E', 1, new byte[]
            {
                1
            });
        }

        /// <summary>
        /// Returns the actual width of the barcode. If barcode is invalid, 0 is returned.
        /// </summary>
        /// <remarks>
        /// If barcode is valid, the actual width is equal or less than barcode width which can be
        /// determined with <see cref="Method:Mivoza.Pdf.Graphics.PdfBarcode.GetBarcodeWidth" /> method.
        /// </remarks>
        /// <returns>Actual width of the barcode</returns>
        protected override double GetActualWidth()
        {
            double num = this.yDimension + (this.EnableLine + this.ViewBookmark) * this.xDimension;
            if (this.barcodeTextPosition == PdfBarcodeTextPosition.Top || this.barcodeTextPosition == PdfBarcodeTextPosition.Bottom)
            {
                if (this.font != null)
                {
                    num += this.font.Size;
                }
            }
            return num;
        }

        /// <summary>
        /// Gets actual height of the barcode.
        /// </summary>
        /// <remarks>
        /// Actual height is the height of the barcode itself and doesn't include height of the barcode text
        /// or barcode quiet zones.
        /// </remarks>
        /// <returns>Actual height of the barcode.</returns>
        protected override double GetActualHeight()
        {
            return this.GetBarcodeWidth() * this.xDimension;
        }

        /// <summary>
        /// Executes barcode rendering
        /// </summary>
        protected internal override void Render()
        {
            string barcodeSymbols = this.GetBarcodeSymbols();
            double actualWidth = this.GetActualWidth();
            if (actualWidth == 0.0)
            {
                return;
            }
            double num = 0.0;
            double num2 = 0.0;
            double num3 = this.Height;
            double num4 = this.Width;
            double num5 = this.previousHandler + this.EnableLine * this.xDimension;
            string barcodeText = this.GetBarcodeText();
            if (this.barcodeTextPosition != PdfBarcodeTextPosition.None)
            {
                num = this.font.GetTextWidth(barcodeText);
                num2 = this.font.Size;
            }
            if (this.backgroundColor != null)
            {
                this.outputAvailable.FillRectangle(this.left, this.previousHandler, num4, num3, this.backgroundColor);
            }
            num3 -= (this.EnableLine + this.ViewBookmark) * this.xDimension;
            if (this.barcodeTextPosition != PdfBarcodeTextPosition.None && (this.barcodeTextPosition == PdfBarcodeTextPosition.Top || this.barcodeTextPosition == PdfBarcodeTextPosition.Bottom) && this.barcodeTextPosition == PdfBarcodeTextPosition.Top)
            {
                num5 = num5 + num2 + 1.0;
            }
            double num6 = this.left + this.AllocateQueue * this.xDimension;
            for (int i = 0; i < barcodeSymbols.Length; i++)
            {
                this.outputAvailable.FillRectangle(num6, num5, this.yDimension, this.xDimension, this.barColor);
                num5 += 2.0 * this.xDimension;
            }
            if (this.barcodeTextPosition != PdfBarcodeTextPosition.None)
            {
                PdfStringVerticalAlign pdfStringVerticalAlign = (this.barcodeTextPosition == PdfBarcodeTextPosition.Top || this.barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded) ? PdfStringVerticalAlign.Bottom : PdfStringVerticalAlign.Top;
                this.outputAvailable.DrawText(barcodeText, this.font, this.left, this.previousHandler + this.EnableLine * this.xDimension, actualWidth, num3, num, pdfStringVerticalAlign, this.textColor, this.backgroundColor);
            }
        }

        /// <summary>
        /// Converts the specified data to a form that can be used by the barcode generator.
        /// </summary>
        /// <param name="originalData">Specified data.</param>
        /// <returns>Generator compatible data.</returns>
        protected override string GetDataToEncode(string originalData)
        {
            return "".PadLeft(originalData.Length - 1, '1');
        }
    }
}
