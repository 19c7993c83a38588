/*
 * Writes a dash array and a phase: the array between bytes 91 and 93, then byte 32, then the phase
 * as a real, and finally the base output.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetLineDashPatternOperator : PdfContentStreamOperator
	{
		private double[] dashArray;

		private double dashPhase;

		public double[] DashArray
		{
			get
			{
				double[] result = dashArray;
				return result;
			}
			set
			{
				dashArray = value;
			}
		}

		public double DashPhase
		{
			get
			{
				double result = dashPhase;
				return result;
			}
			set
			{
				dashPhase = value;
			}
		}

		public PdfSetLineDashPatternOperator()
			: base(PdfContentStreamOperatorType.SetLineDashPattern)
		{
		}

		public PdfSetLineDashPatternOperator(double[] dashArray, double dashPhase)
			: base(PdfContentStreamOperatorType.SetLineDashPattern)
		{
			this.dashArray = dashArray;
			this.dashPhase = dashPhase;
		}

		internal override void WriteOperator(Stream stream)
		{
			stream.WriteByte((byte)91);
			// A null array still produces the two enclosing bytes with nothing between them, and
			// the phase is still written.
			if (dashArray != null)
			{
				PluginSite.WriteReals(stream, dashArray);
			}
			stream.WriteByte((byte)93);
			stream.WriteByte((byte)32);
			// The phase is written as given, with no range check.
			PluginSite.WriteReals(stream, new double[1] { dashPhase });
			base.WriteOperator(stream);
		}
	}
}
