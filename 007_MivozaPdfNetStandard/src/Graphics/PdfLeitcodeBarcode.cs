namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Encodes barcode according to leitcode specification. This barcode is similar to Code25 
	/// but data has dots and spaces in text.
	/// </summary>
	public class PdfLeitcodeBarcode : PdfCode25InterleavedBarcode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfLeitcodeBarcode"/> class.
		/// </summary>
		public PdfLeitcodeBarcode()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfLeitcodeBarcode"/> class.
		/// </summary>
		/// <param name="data">The text to encode.</param>
		public PdfLeitcodeBarcode(string data)
			: base(data)
		{

		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			// Thirteen digits plus the check digit make the 14 characters that GetBarcodeText
			// slices.
			requiredLength = new int[] { 13 };

			// check sum should always be calculated and displayed
			showCheckSum = true;
		}

		/// <summary>
		/// Gets the check sum symbols.
		/// </summary>
		/// <returns>The check sum symbols.</returns>
		internal protected override char[] GetCheckSumSymbols()
		{
			char[] symbols = new char[1];
			int sum = 0;

			// weights alternate between 4 and 9
			int[] weight = new int[] { 4 , 9 };

			int actual = 0;
			for (int i = 0; i < data.Length; i++)
			{
				actual = data[i] - '0';
				// Weight 4 falls on even indexes and 9 on odd ones, counted from the left.
				sum += actual * weight[i % 2];            // weight the char value
			}


			
			// %10 -> Get mod10 of sum
			sum = sum %10;

			// mod10 is subtracted from 10
			sum = (10 - sum) % 10;	
			
			// The final % 10 turns a remainder of 0 into '0' rather than 10, so this is always one
			// digit. "12" gives 1*4+2*9=22, remainder 2, check digit '8'.
			symbols[0] = (char)('0' + sum);
			return symbols;
		}

		/// <summary>
		/// Gets the text to display on barcode.
		/// </summary>
		/// <returns>The text to display on barcode.</returns>
		/// <remarks>
		/// Splits text in groups separated by dots and spaces.
		/// </remarks>
		protected override string GetBarcodeText()
		{
			string text = base.GetBarcodeText();

			// Needs at least 14 characters or Substring throws. "12345678901234" becomes
			// "12345.678 901.23 4".
			text = text.Substring(0, 5) +  "." + text.Substring(5, 3) + " " + text.Substring(8, 3) + "." + text.Substring(11, 2) + " " + text.Substring(13, 1);

			return text;
		}
	}
}
