using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// USPS PIC barcode.
    /// </summary>
    public class PdfUspsPicBarcode : PdfCode128CBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Graphics.PdfUspsPicBarcode" /> class.
        /// </summary>
        public PdfUspsPicBarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Graphics.PdfUspsPicBarcode" /> class.
        /// </summary>
        /// <param name="data">Barcode data.</param>
        public PdfUspsPicBarcode(string data) : base(data)
        {
        }

        /// <summary>
        /// Initiazes barcode object.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.allowedSymbols = "0123456789";
            this.requiredLength = new int[]
            {
                21,
                29
            };
            this.showCheckSum = true;
            this.enableCheckSum = true;
        }

        /// <summary>
        /// Gets barcode text
        /// </summary>
        /// <returns>Returns barcode text</returns>
        protected override string GetBarcodeText()
        {
            string dataForChecksum = this.GetDataForChecksum();
            if (dataForChecksum.StartsWith("91") || dataForChecksum.Length == 22)
            {
                return string.Concat(new string[]
                {
                    dataForChecksum.Substring(0, 4),
                    " ",
                    dataForChecksum.Substring(4, 4),
                    " ",
                    dataForChecksum.Substring(8, 4),
                    " ",
                    dataForChecksum.Substring(12, 4),
                    " ",
                    dataForChecksum.Substring(16, 4),
                    " ",
                    dataForChecksum.Substring(20)
                });
            }
            return string.Concat(new string[]
            {
                dataForChecksum.Substring(0, 3),
                " ",
                dataForChecksum.Substring(3, 5),
                " ",
                dataForChecksum.Substring(8, 4),
                " ",
                dataForChecksum.Substring(12, 4),
                " ",
                dataForChecksum.Substring(16, 4),
                " ",
                dataForChecksum.Substring(20, 4),
                " ",
                dataForChecksum.Substring(24, 4),
                " ",
                dataForChecksum.Substring(28)
            });
        }

        /// <summary>
        /// Gets a string that should be used to calculate a checksum for the current barcode.
        /// </summary>
        /// <returns>String that should be used to calculate a checksum for the current barcode.</returns>
        protected internal override string GetDataForChecksum()
        {
            string text = this.data;
            if (text.StartsWith("420"))
            {
                text = text.Substring(8);
            }
            int num = 0;
            int num2 = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (i % 2 == 0)
                {
                    num2 += 3 * (int)(text[i] - '0');
                }
                else
                {
                    num += (int)(text[i] - '0');
                }
            }
            int num3 = (num + num2) % 10;
            num3 = (10 - num3) % 10;
            return this.data + ((char)(num3 + 48)).ToString();
        }

        /// <summary>
        /// Gets barcode symbols
        /// </summary>
        /// <returns>Returns barcode symbols</returns>
        protected override string GetBarcodeSymbols()
        {
            string text = (this.startSymbol != '\0' && this.showStartStopCharacters) ? new string(this.startSymbol, 1) : "";
            string text2 = (this.stopSymbol != '\0' && this.showStartStopCharacters) ? new string(this.stopSymbol, 1) : "";
            string text3 = new string('ð', 1);
            char[] checkSumSymbols = this.GetCheckSumSymbols();
            string dataForChecksum = this.GetDataForChecksum();
            return text + text3 + this.GetDataToEncode(dataForChecksum) + checkSumSymbols[0].ToString() + text2;
        }
    }
}
