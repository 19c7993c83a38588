/*
 * Holds a gray level for fills, kept in 0..1, and writes it as a single real before the base
 * output.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetGrayFillOperator : PdfContentStreamOperator
	{
		private double gray;

		public double G
		{
			get
			{
				double result = gray;
				return result;
			}
			set
			{
				PdfSetGrayFillOperator pdfSetGrayFillOperator = this;
				double num;
				// Out-of-range values are clamped: 1.5 becomes 1 and -0.3 becomes 0. The
				// constructor assigns through this setter, so its argument is clamped too.
				if (!(value < 0.0))
				{
					num = ((value > 1.0) ? 1.0 : value);
				}
				else
				{
					num = 0.0;
				}
				pdfSetGrayFillOperator.gray = num;
			}
		}

		public PdfSetGrayFillOperator()
			: base(PdfContentStreamOperatorType.SetGrayFill)
		{
		}

		public PdfSetGrayFillOperator(double g)
			: base(PdfContentStreamOperatorType.SetGrayFill)
		{
			G = g;
		}

		internal override void WriteOperator(Stream stream)
		{
			PluginSite.WriteReals(stream, new double[1] { gray });
			base.WriteOperator(stream);
		}
	}
}
