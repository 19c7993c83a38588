/*
 * Holds stroke colour operands that may be numeric components, a pattern name or both, and writes
 * them before the base class output. Neither value is validated and either may be null.
 */
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetStrokeColorNOperator : PdfContentStreamOperator
	{
		private double[] colorComponents;

		private PdfCosName patternID;

		public double[] ColorComponents
		{
			get
			{
				double[] result = colorComponents;
				return result;
			}
			set
			{
				colorComponents = value;
			}
		}

		public PdfCosName PatternID
		{
			get
			{
				PdfCosName result = patternID;
				return result;
			}
			set
			{
				patternID = value;
			}
		}

		public PdfSetStrokeColorNOperator()
			: base(PdfContentStreamOperatorType.SetStrokeColorN)
		{
		}

		public PdfSetStrokeColorNOperator(double[] colorComponents, PdfCosName patternID)
			: base(PdfContentStreamOperatorType.SetStrokeColorN)
		{
			this.colorComponents = colorComponents;
			this.patternID = patternID;
		}

		internal override void WriteOperator(Stream stream)
		{
			// Components come first, then the name followed by byte 32; if both are null, only the
			// base output is written.
			if (colorComponents != null)
			{
				PluginSite.WriteReals(stream, colorComponents);
			}
			if (patternID != null)
			{
				PluginSite.WriteString(stream, patternID.Value);
				stream.WriteByte((byte)32);
			}
			base.WriteOperator(stream);
		}
	}
}
