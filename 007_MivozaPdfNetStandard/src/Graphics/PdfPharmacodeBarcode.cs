using System.Text;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Encodes the barcode according to Pharmacode specification.
	/// </summary>
	public class PdfPharmacodeBarcode : Pdf1DBarcode
	{
		/// <summary>
		/// Wide bar - small bar ratio.
		/// </summary>
		protected double wideToNarrowRatio;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPharmacodeBarcode"/> class.
		/// </summary>
		public PdfPharmacodeBarcode()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPharmacodeBarcode"/> class.
		/// </summary>
		/// <param name="data">The text to encode.</param>
		public PdfPharmacodeBarcode(string data)
			: base(data)
		{

		}

		/// <summary>
		/// Gets or sets the wide bar - small bar ratio.
		/// </summary>
		public double WideToNarrowRatio
		{
			get { return wideToNarrowRatio; }
			set { wideToNarrowRatio = value; }
		}

		/// <summary>
		/// Gets or sets the distance between characters.
		/// </summary>
		public double IntercharacterSpaceSize
		{
			get { return intercharacterGapSize; }
			set { intercharacterGapSize = value; }
		}



		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			startSymbol = '\0';

			stopSymbol = '\0';

			// bar width
			xDimension = 1.44f;

			wideToNarrowRatio = 3.0;

			// this is the distance between each character
			intercharacterGapSize = 2.8f;

			allowedSymbols = "0123456789";
			previousGenerator['0'] = new BarcodeSymbol('0', 0, new byte[] { 3 });
			previousGenerator['1'] = new BarcodeSymbol('1', 1, new byte[] { 1 });
		}

		/// <summary>
		/// Encodes a character.
		/// </summary>
		/// <param name="symbol">The character to encode.</param>
		/// <param name="x">Point to begin drawing at.</param>
		/// <param name="y">Point to begin drawing at.</param>
		/// <param name="height">Distance of cross-inline direction (y - axis when horizontal)</param>
		/// <param name="width">Distance of inline progression (x - axis when horizontal)</param>
		/// <returns>The width of encoded character.</returns>
		internal override double RenderCharacter(char symbol, double x, double y, double height, double width)
		{
			BarcodeSymbol character = (BarcodeSymbol)previousGenerator[symbol];

			double startX = x;

			// character width modifier
			x += left;

			// draw character
			if (character.Widths[0] > 1)
			{
				outputAvailable.FillRectangle(x + barWidthReduction / 2.0, y, width * wideToNarrowRatio - barWidthReduction, height, barColor);
				x += width * wideToNarrowRatio;
			}
			else
			{
				outputAvailable.FillRectangle(x + barWidthReduction / 2.0, y, width - barWidthReduction, height, barColor);
				x += width;
			}

			// return total width of character
			return x - left - startX;
		}

		/// <summary>
		/// Converts numerical value to binary value string.
		/// </summary>
		/// <param name="originalData">The original data.</param>
		/// <returns>The text to encoded.</returns>
		protected override string GetDataToEncode(string originalData)
		{
			StringBuilder sb = new StringBuilder();
			int num = int.Parse(originalData);

			while (num != 0)
			{
				if (num % 2 == 0)
				{
					sb.Insert(0, "0");

					// even should be subtracted by 2 and divided by 2
					// result is 0 if the next position is the right-most position
					num = (num - 2) / 2;
				}
				else
				{
					sb.Insert(0, "1");

					// odd numbers should be subtracted by 1 and divided by 2
					// result is 0 if the next position is the right-most position
					num = (num - 1) / 2;
				}
			}

			// return the binary code
			return sb.ToString();
		}

		/// <summary>
		/// Validates the text to encode.
		/// </summary>
		protected internal override bool ValidateData(string rawData)
		{
			bool val = base.ValidateData(rawData);

			if (val)
			{
                int num = int.Parse(rawData);
				val = num >= 3 && num <= 131070;
			}

			return val;
		}
	}
}
