using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Specifies Coop25 barcode.
	/// </summary>
	public class PdfCoop25Barcode : PdfCode25Barcode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCoop25Barcode" /> class.
		/// </summary>
		public PdfCoop25Barcode()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCoop25Barcode" /> class.
		/// </summary>
		/// <param name="data">The data.</param>
		public PdfCoop25Barcode(string data)
			: base(data)
		{
		}
		/// <summary>
		/// Initialize dependant data for the barcode.
		/// </summary>
		protected override void Initialize()
		{
			// Start and stop have patterns in the table below but are not in allowedSymbols.
			startSymbol = 'þ';
			stopSymbol = 'ÿ';
			allowedSymbols = "0123456789";
			// A wide element (2) is drawn twice as wide as a narrow one (1).
			wideToNarrowRatio = 2;

			// Every digit pattern has five elements, and exactly two of them are wide. For
			// example, '0' is wide, wide, narrow, narrow, narrow.
			previousGenerator['0'] = new FileCollection('0', 0, new byte[5] { 2, 2, 1, 1, 1 });
			previousGenerator['1'] = new FileCollection('1', 1, new byte[5] { 1, 1, 1, 2, 2 });
			previousGenerator['2'] = new FileCollection('2', 2, new byte[5] { 1, 1, 2, 1, 2 });
			previousGenerator['3'] = new FileCollection('3', 3, new byte[5] { 1, 1, 2, 2, 1 });
			previousGenerator['4'] = new FileCollection('4', 4, new byte[5] { 1, 2, 1, 1, 2 });
			previousGenerator['5'] = new FileCollection('5', 5, new byte[5] { 1, 2, 1, 2, 1 });
			previousGenerator['6'] = new FileCollection('6', 6, new byte[5] { 1, 2, 2, 1, 1 });
			previousGenerator['7'] = new FileCollection('7', 7, new byte[5] { 2, 1, 1, 1, 2 });
			previousGenerator['8'] = new FileCollection('8', 8, new byte[5] { 2, 1, 1, 2, 1 });
			previousGenerator['9'] = new FileCollection('9', 9, new byte[5] { 2, 1, 2, 1, 1 });
			// Start and stop use three elements each and carry value 0.
			previousGenerator['þ'] = new FileCollection('þ', 0, new byte[] { 2, 1, 2 });
			previousGenerator['ÿ'] = new FileCollection('ÿ', 0, new byte[] { 1, 2, 2 });
		}
	}
}
