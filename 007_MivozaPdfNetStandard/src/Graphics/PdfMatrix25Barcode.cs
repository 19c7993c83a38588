using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Encodes the barcode according to Matrix 2of5 specification.
	/// </summary>
	public class PdfMatrix25Barcode :PdfCode25Barcode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfMatrix25Barcode"/> class.
		/// </summary>
		public PdfMatrix25Barcode()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfMatrix25Barcode"/> class.
		/// </summary>
		/// <param name="data">The text to encode.</param>
		public PdfMatrix25Barcode(string data)
			: base(data)
		{

		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			startSymbol = stopSymbol = (char)255;

			allowedSymbols = "0123456789";

			wideToNarrowRatio = 2.0;

			previousGenerator['0'] = new BarcodeSymbol('0', 0, new byte[] { 1, 1, 2, 2, 1 });
			previousGenerator['1'] = new BarcodeSymbol('1', 1, new byte[] { 2, 1, 1, 1, 2 });
			previousGenerator['2'] = new BarcodeSymbol('2', 2, new byte[] { 1, 2, 1, 1, 2 });
			previousGenerator['3'] = new BarcodeSymbol('3', 3, new byte[] { 2, 2, 1, 1, 1 });
			previousGenerator['4'] = new BarcodeSymbol('4', 4, new byte[] { 1, 1, 2, 1, 2 });
			previousGenerator['5'] = new BarcodeSymbol('5', 5, new byte[] { 2, 1, 2, 1, 1 });
			previousGenerator['6'] = new BarcodeSymbol('6', 6, new byte[] { 1, 2, 2, 1, 1 });
			previousGenerator['7'] = new BarcodeSymbol('7', 7, new byte[] { 1, 1, 1, 2, 2 });
			previousGenerator['8'] = new BarcodeSymbol('8', 8, new byte[] { 2, 1, 1, 2, 1 });
			previousGenerator['9'] = new BarcodeSymbol('9', 9, new byte[] { 1, 2, 1, 2, 1 });

			previousGenerator[(char)255] = new BarcodeSymbol((char)255, 0, new byte[] { 2, 1, 1, 1, 1 });
		}
	}
}
