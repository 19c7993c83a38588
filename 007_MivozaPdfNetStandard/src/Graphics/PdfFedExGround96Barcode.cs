namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents FedEx Ground 96 bar code.
    /// </summary>
    public class PdfFedExGround96Barcode : PdfCode128CBarcode
    {
        /// <summary>
        /// Initializes a new instance of the PdfFedExGround96Barcode class.
        /// </summary>
        public PdfFedExGround96Barcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfFedExGround96Barcode class.
        /// </summary>
        public PdfFedExGround96Barcode(string data)
            : base(data)
        {
        }

        /// <summary>
        /// Initializes new instance of the PdfFedExGround96Barcode class.
        /// </summary>
        protected override void Initialize()
        {
            // Base defaults are set first so that the assignments below override them.
            base.Initialize();
            this.allowedSymbols = "0123456789";
            // GetDataForChecksum reads Substring(7, 14), which needs all 21 digits; shorter input
            // throws there.
            this.requiredLength = new int[] { 21 };
            this.showCheckSum = true;
            this.enableCheckSum = true;
        }

        /// <summary>
        /// Returns complete text representation of barcode.
        /// </summary>
        /// <returns>Barcode text.</returns>
        protected override string GetBarcodeText()
        {
            string fullData = GetDataForChecksum();

            // Twenty-one digits plus the check digit give 22 characters, shown as "(7) 7 8".
            return "(" + fullData.Substring(0, 7) + ") " + fullData.Substring(7, 7) +
                " " + fullData.Substring(14);
        }

        /// <summary>
        /// Gets data that should be used for checksum.
        /// </summary>
        /// <returns>Data.</returns>
        protected internal override string GetDataForChecksum()
        {
            // Only digits 7 to 20 feed the check digit; the first seven are skipped.
            string encodeData = data.Substring(7, 14);
            int sum1 = 0;
            int sum2 = 0;

            for (int i = 0; i < encodeData.Length; i++)
            {
                // Even offsets in the slice weigh 1, odd offsets weigh 3.
                if (i % 2 == 0)
                {
                    sum1 += encodeData[i] - '0';
                }
                else
                {
                    sum2 += (3 * (encodeData[i] - '0'));
                }
            }

            int sum = (sum1 + sum2) % 10;
            // This maps a remainder of 0 to digit 0 rather than 10. For example, a total of 37
            // gives 7 and then 3.
            sum = (10 - sum) % 10;

            return (data + ((char)(sum + '0')));
        }

        /// <summary>
        /// Constructs barcode symbols.
        /// </summary>
        /// <returns>Barcode symbols.</returns>
        protected override string GetBarcodeSymbols()
        {
            char prefix, checkSymbol;
            string value, encodeValue, result, startSymbol, stopSymbol;

            startSymbol = this.startSymbol != '\0' && this.showStartStopCharacters == true ? new string(this.startSymbol, 1) : "";
            stopSymbol = this.stopSymbol != '\0' && this.showStartStopCharacters == true ? new string(this.stopSymbol, 1) : "";

            prefix = 'ð';

            char[] checksum = GetCheckSumSymbols();

            checkSymbol = checksum[0];

            value = GetDataForChecksum();

            // The order is start, prefix, data with its check digit, Code 128 check symbol, then
            // stop.
            encodeValue = startSymbol + prefix + GetDataToEncode(value) + checkSymbol + stopSymbol;

            result = encodeValue;

            return result;
        }
    }
}
