namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Encodes barcode according to ISSN (International Standard Serial Number) specification.
	/// </summary>
	public class PdfIssnBarcode : PdfEanBarcode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfIssnBarcode"/> class.
		/// </summary>
		public PdfIssnBarcode()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfIssnBarcode"/> class.
		/// </summary>
		/// <param name="data">The text to encode.</param>
		public PdfIssnBarcode(string data)
			: base(data)
		{

		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			// Called first so the ISSN values assigned below replace the base defaults. Moving it
			// after them would let the base settings win, including the nine-digit required length
			// and the group sizes.
			base.Initialize();

			// this mode has no check digit
			separateCheckDigit = false;

			// split data in parts of groupEncodeCount length
			splitData = true;

			// set lenght of data to encode
			requiredLength = new int[] { 9 };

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
			// ISSN numbers start with 977
			return "977";
		}
	}
}
