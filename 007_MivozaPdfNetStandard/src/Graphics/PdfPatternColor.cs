/*
 * A pattern color carries no numeric components, so equality depends only on sharing the same
 * color space instance, and copies reuse that instance.
 */
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics;

public class PdfPatternColor : PdfColor
{
	public PdfPatternColor(PdfPatternColorSpace colorSpace) : base(colorSpace)
	{
	}

	public override bool Equals(object obj)
	{
		if (!(obj is PdfPatternColor objects))
		{
			return false;
		}

		if (!ReferenceEquals(ColorSpace, objects.ColorSpace))
		{
			return false;
		}

		return true;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	internal override int CopyComponents(double[] components, int start)
	{
		// Returns zero without writing into the array, since a pattern color has no components.
		return 0;
	}

	public override PdfColor Copy()
	{
		return new PdfPatternColor(ColorSpace as PdfPatternColorSpace);
	}
}
