namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// The EAN 13 Barcode represents 13 digit EAN data.
	/// </summary>
	public class PdfEan13Barcode : PdfEanBarcode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfEan13Barcode"/> class.
		/// </summary>
		public PdfEan13Barcode()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfEan13Barcode"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		public PdfEan13Barcode(string data)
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
			// Twelve digits are supplied, one fewer than the 13 the symbol carries.
			requiredLength = new[] { 12 };

			// The digits are encoded and displayed as two groups of six.
			groupEncodeCount = 6;
			groupDisplayCount = 6;
		}
	}
}
