using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Encodes barcode according to PostNet specification.
	/// </summary>
	/// <remarks>
	/// This is a two state barcode.
	/// </remarks>
	public class PdfPostNetBarcode : PdfPostalBarcode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPostNetBarcode"/> class.
		/// </summary>
		public PdfPostNetBarcode()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPostNetBarcode"/> class.
		/// </summary>
		/// <param name="data">The text to encode.</param>
		public PdfPostNetBarcode(string data)
			: base(data)
		{

		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			startSymbol = stopSymbol = (char)42;         // start and stop symbol are always '*'

			// enable check sum
			enableCheckSum = true;

			allowedSymbols = "0123456789";

			requiredLength = new int[] { 5, 9, 11  };

			// PostNet has same bar definitions as Planet
			previousGenerator['0'] = new PostalBarcodeSymbol('0', 0, new byte[] { 2, 2, 1, 1, 1 });
			previousGenerator['1'] = new PostalBarcodeSymbol('1', 1, new byte[] { 1, 1, 1, 2, 2 });
			previousGenerator['2'] = new PostalBarcodeSymbol('2', 2, new byte[] { 1, 1, 2, 1, 2 });
			previousGenerator['3'] = new PostalBarcodeSymbol('3', 3, new byte[] { 1, 1, 2, 2, 1 });
			previousGenerator['4'] = new PostalBarcodeSymbol('4', 4, new byte[] { 1, 2, 1, 1, 2 });
			previousGenerator['5'] = new PostalBarcodeSymbol('5', 5, new byte[] { 1, 2, 1, 2, 1 });
			previousGenerator['6'] = new PostalBarcodeSymbol('6', 6, new byte[] { 1, 2, 2, 1, 1 });
			previousGenerator['7'] = new PostalBarcodeSymbol('7', 7, new byte[] { 2, 1, 1, 1, 2 });
			previousGenerator['8'] = new PostalBarcodeSymbol('8', 8, new byte[] { 2, 1, 1, 2, 1 });
			previousGenerator['9'] = new PostalBarcodeSymbol('9', 9, new byte[] { 2, 1, 2, 1, 1 });

			previousGenerator['*'] = new PostalBarcodeSymbol('*', 0, new byte[] { 2 });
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

				for (int i = data.Length - 1; i >= 0; i--)
				{
					int actual = data[i] - '0';
					sum += actual;
				}


				if (sum % 10 == 0)
					symbols[0] = (char)'0';
				else
					symbols[0] = (char)('0' + (10 - sum % 10));

				return symbols;
			}

			return null;
		}
	}
}
