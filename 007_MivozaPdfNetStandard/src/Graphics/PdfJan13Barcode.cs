namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Encodes barcode according to JAN-13 specification.
	/// </summary>
	public class PdfJan13Barcode : PdfEanBarcode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfJan13Barcode"/> class.
		/// </summary>
		public PdfJan13Barcode()
		{ 
		
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfJan13Barcode"/> class.
		/// </summary>
		/// <param name="data">The text to encode.</param>
		public PdfJan13Barcode(string data)
			: base(data)
		{
 			 
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			// Called first so the JAN-13 values assigned below replace the base defaults. Moving
			// it after them would let the base settings win, including the ten-digit required
			// length and the group sizes.
			base.Initialize();

			// this mode has no check digit
			separateCheckDigit = false;

			// split data in parts of groupEncodeCount length
			splitData = true;

			// set lenght of data to encode
			requiredLength = new int[] { 10 };

			// set size of parts to encode
			groupEncodeCount = 6;

			// set size of parts to encode (0 in barcode text parts)
			groupDisplayCount = 6;
		}


		/// <summary>
		/// Gets the string to prefix data.
		/// </summary>
		/// <returns>The string to prefix data.</returns>
		protected override string GetDataPrefix()
		{
			// JAN-13 numbers start with 49
			return "49";
		}
	}
}
