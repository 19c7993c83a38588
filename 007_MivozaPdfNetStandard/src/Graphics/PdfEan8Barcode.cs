using System.Text;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// The EAN 8 Barcode represents 8 digit EAN data.
	/// </summary>
	public class PdfEan8Barcode : PdfEanBarcode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfEan8Barcode"/> class.
		/// </summary>
		public PdfEan8Barcode()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfEan8Barcode"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		public PdfEan8Barcode(string data)
			: base(data)
		{
		}
		/// <summary>
		/// Initialize dependant data for the barcode.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			separateCheckDigit = false;
			splitData = true;
			// Seven digits are supplied, one fewer than the 8 the symbol carries.
			requiredLength = new[] { 7 };

			// The digits are encoded and displayed as two groups of four.
			groupEncodeCount = 4;
			groupDisplayCount = 4;
		}
		/// <summary>
		/// Gets the first digit.
		/// </summary>
		/// <returns></returns>
		protected override string GetFirstDigit()
		{
			// EAN-8 has no leading digit outside the bar groups.
			return string.Empty;
		}
		/// <summary>
		/// Gets the data to encode from the specified original data.
		/// </summary>
		/// <param name="originalData">The original data.</param>
		/// <returns></returns>
		protected override string GetDataToEncode(string originalData)
		{
			StringBuilder result = new StringBuilder();

			// Input must have at least four characters, or the indexer throws.
			for (int i = 0; i < 4; i++)
			{
				// The left four digits become raw values 0–9 (for example, '3' becomes '\x0003'),
				// while the right half stays as digit characters.
				int value = originalData[i] - '0';

				result.Append((char)value);
			}

			// The middle symbol separates the left half from the right half, which is appended
			// unchanged.
			result.Append(middleSymbol);
			result.Append(originalData.Substring(4));

			return result.ToString();
		}
	}
}
