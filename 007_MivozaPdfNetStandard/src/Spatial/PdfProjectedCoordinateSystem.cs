/*
 * Wraps a projected coordinate system's COS dictionary, either marking a new one as PROJCS or
 * adopting an existing one.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
	public class PdfProjectedCoordinateSystem : PdfCoordinateSystem
	{
		public PdfProjectedCoordinateSystem()
		{
			cosCoodinateSystem[PdfNames.Type] = PdfNames.PROJCS;
		}

		internal PdfProjectedCoordinateSystem(PdfCosDictionary cosCoodinateSystem)
		{
			// The given dictionary is used as is, without setting or checking its Type.
			this.cosCoodinateSystem = cosCoodinateSystem;
		}
	}
}
