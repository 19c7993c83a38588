/*
 * Holds a horizontal scaling value and writes it as one real before the base output.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetTextHorizontalScalingOperator : PdfContentStreamOperator
	{
		private double horizontalScaling;

		public double HorizontalScaling
		{
			get
			{
				double result = horizontalScaling;
				return result;
			}
			set
			{
				// The value is stored as given, with no range or sign check, so zero or negative
				// values are written too.
				horizontalScaling = value;
			}
		}

		public PdfSetTextHorizontalScalingOperator()
			: base(PdfContentStreamOperatorType.SetTextHorizontalScaling)
		{
		}

		public PdfSetTextHorizontalScalingOperator(double horizontalScaling)
			: base(PdfContentStreamOperatorType.SetTextHorizontalScaling)
		{
			this.horizontalScaling = horizontalScaling;
		}

		internal override void WriteOperator(Stream stream)
		{
			PluginSite.WriteReals(stream, new double[1] { horizontalScaling });
			base.WriteOperator(stream);
		}
	}
}
