/*
 * Holds a line width and writes it as one real before the base output. W and the constructor store
 * any value, including zero and negatives.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetLineWidthOperator : PdfContentStreamOperator
	{
		private double lineWidth;

		public double W
		{
			get
			{
				double result = lineWidth;
				return result;
			}
			set
			{
				lineWidth = value;
			}
		}

		public PdfSetLineWidthOperator()
			: base(PdfContentStreamOperatorType.SetLineWidth)
		{
		}

		public PdfSetLineWidthOperator(double w)
			: base(PdfContentStreamOperatorType.SetLineWidth)
		{
			lineWidth = w;
		}

		internal override void WriteOperator(Stream stream)
		{
			// The value is wrapped in a one-element array because WriteReals takes an array.
			PluginSite.WriteReals(stream, new double[1] { lineWidth });
			base.WriteOperator(stream);
		}
	}
}
