using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Encodes barcode according to Pharmazentralnummer (PZN) specification.
	/// </summary>
	public class PdfPznBarcode : PdfCode39Barcode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPznBarcode"/> class.
		/// </summary>
		public PdfPznBarcode()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPznBarcode"/> class.
		/// </summary>
		/// <param name="data">The text to encode.</param>
		public PdfPznBarcode(string data)
		{
			Data = data;
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			// allow numeric data in string
			allowedSymbols = "0123456789";

			// should be exactly 6 chars in length
			requiredLength = new int[] { 6 };

			// check sum is required
			showCheckSum = true;
		}

		/// <summary>
		/// Gets the check sum symbols.
		/// </summary>
		/// <returns>The check sum symbols.</returns>
		/// <remarks>
		/// Check sum is a weighted modulo 11 sum, not the Code39 one. Therefore it's calculation is overriden.
		/// </remarks>
		protected internal override char[] GetCheckSumSymbols()
		{
			int sum = 0, factor = 2;
			string textToEncode = GetDataToEncode(data);

			for (int i = 0; i < textToEncode.Length; i++)
			{
				FileCollection ch = previousGenerator[textToEncode[i]];
				sum += ch.Value * factor;
				factor++;
			}

			// calculate check sum
			sum %= 11;

			// check sum 10 has no symbol
			if (sum != 10)
			{
				// otherwise simply use the correct symbol
				char symbol = GetSymbolByValue(sum);
				if (symbol != (char)'\0')
					return new char[] { symbol };
			}

			return null;
		}



		/// <summary>
		/// Returns the text to encode.
		/// </summary>
		protected override string GetBarcodeSymbols()
		{
			return base.GetBarcodeSymbols().Insert(1, "-");
		}

		/// <summary>
		/// Gets the text to display on barcode.
		/// </summary>
		/// <returns>The text to display on barcode.</returns>
		protected override string GetBarcodeText()
		{
			// check sum
			char checkSum = (char)'\0';

			if (showCheckSum)
			{
				char[] symbols = GetCheckSumSymbols();

				if (symbols != null)
					checkSum = symbols[0];
			}


			string text = "PZN-" + data;

			if (checkSum != (char)'\0')
				text += checkSum.ToString();

			return text;
		}
	}
}
