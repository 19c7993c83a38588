namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Encodes barcode according to GS1-128 specification. 
	/// </summary>
	/// <remarks>
	/// There is no way of guaranteeing if scanner supports reading GS1-128 code
	/// therefore symbol is encoded before starting symbol, so that every scanner will read
	/// the data as they would read Code128 barcode. +1 will be appended to the data length
	/// for encoding, scanners which support GS1-128 symbols will read all 18 symbols as one
	/// block.
	/// </remarks>
	public class PdfScc14Barcode : PdfCode128CBarcode
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfScc14Barcode"/> class.
		/// </summary>
		public PdfScc14Barcode()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfScc14Barcode"/> class.
		/// </summary>
		/// <param name="data">The text to encode.</param>
		/// <remarks>
		/// Data must be 13 chars or less in length.
		/// </remarks>
		public PdfScc14Barcode(string data)
			: base(data)
		{

		}


		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			// this mode supports only numbers
			allowedSymbols = "0123456789";
			// Thirteen data digits plus the check digit make 14, shown after the "(01)" prefix.
			requiredLength = new int[] { 13 };

			// show and -always- calculate check sum
			showCheckSum = true;
			// GetCheckSumSymbols returns a digit only while this is true.
			enableCheckSum = true;
		}

		/// <summary>
		/// Gets the check sum symbols.
		/// </summary>
		/// <returns>The check sum symbols.</returns>
		internal protected override char[] GetCheckSumSymbols()
		{
			if (enableCheckSum)
			{
				// total character value
				char[] symbols = new char[1];
				int sum = 0;
				bool value = true;
				// Weights run 3, 1, 3, ... from the rightmost digit leftwards, so they follow
				// distance from the end, not data length. "123" gives 3*3+2*1+1*3=14, check digit
				// 10-4=6.
				for (int i = data.Length - 1; i >= 0; i--)
				{
					// weight the char value
					int weightFactor = value ? 3 : 1;

					int actual = data[i] - '0';
					sum += actual * weightFactor;
					value = !value;
				}

				// during calculation of the check sum, do not check for data length!

				if (sum % 10 == 0)
					symbols[0] = (char)'0';
				else
					symbols[0] = (char)('0' + (10 - sum % 10));

				// The separate zero branch keeps the result a single digit, since 10 - 0 would
				// give 10.
				return symbols;
			}

			// Null means no check digit; GetBarcodeText tests for it before use.
			return null;
		}

		/// <summary>
		/// Gets the text to display on barcode.
		/// </summary>
		/// <returns>The text to display on barcode.</returns>
		protected override string GetBarcodeText()
		{
			// check sum
			string checkSum = "";

			// The check digit is added only when showCheckSum is set; with it, the text reads
			// "(01)" followed by 14 digits.
			if (showCheckSum)
			{
				char[] symbols = GetCheckSumSymbols();

				if (symbols != null)
					checkSum = new string(symbols[0], 1);
			}

			// scc 14 starts with 01 symbol
			return "(01)" + data + checkSum;
		}

		/// <summary>
		/// Gets the text to encode.
		/// </summary>
		/// <returns>The text to encode.</returns>
		/// <remarks>
		/// Different appendices are included (Start, stop, shift, check sum).
		/// </remarks>
		protected override string GetBarcodeSymbols()
		{
			// get appendices to encoded string
			string header = startSymbol != (char)'\0' && showStartStopCharacters ? new string(startSymbol, 1) : "";
			// Start and stop are omitted when set to '\0' or when showStartStopCharacters is
			// false.
			string end = stopSymbol != (char)'\0' && showStartStopCharacters ? new string(stopSymbol, 1) : "";

			// GS1-128 symbol
			string version = new string((char)240, 1);

			// get check sum if needed
			string sum = new string(GetCheckSumSymbols()[0], 1);

			// SCC 14 always starts with 01!
			return header + version + "01" + data + sum + end;
		}
	}
}
