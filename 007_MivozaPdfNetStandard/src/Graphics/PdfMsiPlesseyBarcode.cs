using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Encodes barcode according to MSI Plessey specification.
	/// </summary>
	public class PdfMsiPlesseyBarcode :Pdf1DBarcode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfMsiPlesseyBarcode"/> class.
		/// </summary>
		public PdfMsiPlesseyBarcode()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfMsiPlesseyBarcode"/> class.
		/// </summary>
		/// <param name="data">The text to encode.</param>
		public PdfMsiPlesseyBarcode(string data)
			: base(data)
		{

		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			startSymbol = (char)254;

			stopSymbol = (char)255;

			enableCheckSum = true;

			allowedSymbols = "0123456789";

			// this is the distance between each character
			intercharacterGapSize = 0;

			previousGenerator['0'] = new BarcodeSymbol('0', 0, new byte[] { 1, 2, 1, 2, 1, 2, 1, 2 });
			previousGenerator['1'] = new BarcodeSymbol('1', 1, new byte[] { 1, 2, 1, 2, 1, 2, 2, 1 });
			previousGenerator['2'] = new BarcodeSymbol('2', 2, new byte[] { 1, 2, 1, 2, 2, 1, 1, 2 });
			previousGenerator['3'] = new BarcodeSymbol('3', 3, new byte[] { 1, 2, 1, 2, 2, 1, 2, 1 });
			previousGenerator['4'] = new BarcodeSymbol('4', 4, new byte[] { 1, 2, 2, 1, 1, 2, 1, 2 });
			previousGenerator['5'] = new BarcodeSymbol('5', 5, new byte[] { 1, 2, 2, 1, 1, 2, 2, 1 });
			previousGenerator['6'] = new BarcodeSymbol('6', 6, new byte[] { 1, 2, 2, 1, 2, 1, 1, 2 });
			previousGenerator['7'] = new BarcodeSymbol('7', 7, new byte[] { 1, 2, 2, 1, 2, 1, 2, 1 });
			previousGenerator['8'] = new BarcodeSymbol('8', 8, new byte[] { 2, 1, 1, 2, 1, 2, 1, 2 });
			previousGenerator['9'] = new BarcodeSymbol('9', 9, new byte[] { 2, 1, 1, 2, 1, 2, 2, 1 });

			previousGenerator[(char)254] = new BarcodeSymbol((char)254, 0, new byte[] { 2, 1 });
			previousGenerator[(char)255] = new BarcodeSymbol((char)255, 0, new byte[] { 1, 2, 1 });
		}

		/// <summary>
		/// Gets the check sum symbols.
		/// </summary>
		/// <returns>The check sum symbols.</returns>
		protected internal override char[] GetCheckSumSymbols()
		{
			if (enableCheckSum)
			{
				// total character value
				char[] symbols = new char[1];
				int sum = 0;

				// Weight Factor
				// weighting factors are represented by factor 2 to 7 (instead of 1 to 6)
				int weightFactor = 2;


				for (int i = data.Length - 1; i >= 0; i--)
				{
					int actual = data[i] - '0';
					
					// Each binary digit is weighted according to the position of digit and summed
					sum += actual * weightFactor;

					// increase weighting factor
					weightFactor++;

					// must remain between 2 and 7
					if (weightFactor > 7)
						weightFactor = 2;
				}


				// Divide the sum by  11 to calculate the modulus number
				if (sum % 11 == 0)
					symbols[0] = '0';
				else if (sum % 11 == 1)
					symbols = new char[] { '1', '0' };
				else
					symbols[0] = (char)('0' + (11 - sum % 11));

				return symbols;
			}

			return null;
		}
	}
}
