/*
 * Keeps one pattern and builds its color space as an array naming Pattern, then DeviceRGB; created
 * colors ignore the components passed in.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics;

public class PdfPatternColorSpace : PdfColorSpace
{
	private readonly PdfPattern pattern;

	public PdfPatternColorSpace(PdfPattern pattern)
		: base(new PdfCosArray())
	{
		this.pattern = pattern;
		type = PdfColorSpaceType.Pattern;

		// SCN and scn are the PDF operators that accept pattern colors.
		strokeOperator = "SCN";
		fillOperator = "scn";

		ColorSpaceArray.Add(PdfNames.Pattern);
		ColorSpaceArray.Add(PdfNames.DeviceRGB);
	}

	internal PdfCosArray ColorSpaceArray => CosColorSpace as PdfCosArray;

	public PdfPattern Pattern => pattern;

	internal override PdfColor CreateColor(double[] components)
	{
		return new PdfPatternColor(this);
	}
}
