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

		strokeOperator = "SCN";
		fillOperator = "scn";

		OrderPartition.Add(PdfNames.Pattern);
		OrderPartition.Add(PdfNames.DeviceRGB);
	}

	internal PdfCosArray OrderPartition => HideStore as PdfCosArray;

	public PdfPattern Pattern => pattern;

	internal override PdfColor ReplaceRegistry(double[] components)
	{
		return new PdfPatternColor(this);
	}
}
