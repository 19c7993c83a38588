namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Encodes barcode according to UPC-A specification.
	/// </summary>
	public class PdfUpcaBarcode : PdfEanBarcode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfUpcaBarcode"/> class.
		/// </summary>
		public PdfUpcaBarcode()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfUpcaBarcode"/> class.
		/// </summary>
		/// <param name="data">The text to encode.</param>
		public PdfUpcaBarcode(string data)
			: base(data)
		{

		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			// Called first so the values below replace the base defaults. Here separateCheckDigit
			// is true, unlike in the ISSN and JAN-13 classes.
			base.Initialize();

			// UPC-A has check sum always
			separateCheckDigit = true;

			// split data in parts of groupEncodeCount length
			splitData = true;

			// set lenght of data to encode
			requiredLength = new int[] { 11 };

			// set size of parts to encode
			groupEncodeCount = 6;

			// set size of parts to encode (0 in barcode text parts)
			groupDisplayCount = 5;
		}

		/// <summary>
		/// Gets the text to display on barcode.
		/// </summary>
		/// <returns>The text to display on barcode.</returns>
		protected override string GetBarcodeText()
		{
			char[] symbols = null;
			string checkSum = "";

			// data + check sum
			if (enableCheckSum)
			{
				// Without enableCheckSum the text is the 11 data digits alone. When it is set,
				// GetCheckSumSymbols must return a non-empty array, because index 0 is read.
				symbols = GetCheckSumSymbols();
				checkSum += symbols[0];
			}

			return data + checkSum;
		}

		/// <summary>
		/// Returns the text to encode.
		/// </summary>
		protected override string GetBarcodeSymbols()
		{
			string header = startSymbol != (char)'\0' && showStartStopCharacters ? new string(startSymbol, 1) : "";
			string end = stopSymbol != (char)'\0' && showStartStopCharacters ? new string(stopSymbol, 1) : "";

			string text = GetBarcodeText();

			// The leading "0" turns 11 data digits plus the check digit into the 13 digits of an
			// EAN-13 encoding.
			return header + GetDataToEncode("0" + text) + end;
		}

	}
}
