/*
 * Carries one flatness value and writes it as a single real before the base class output.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetFlatnessToleranceOperator : PdfContentStreamOperator
	{
		private double flatness;

		public double I
		{
			get
			{
				double result = flatness;
				return result;
			}
			set
			{
				double num;
				// The setter clamps to 0..100: -5 becomes 0, 150 becomes 100 and 40 stays 40; a
				// NaN fails both tests and is kept as is.
				if (!(value < 0.0))
				{
					num = ((value > 100.0) ? 100.0 : value);
				}
				else
				{
					num = 0.0;
				}
				flatness = num;
			}
		}

		public PdfSetFlatnessToleranceOperator()
			: base(PdfContentStreamOperatorType.SetFlatnessTolerance)
		{
		}

		public PdfSetFlatnessToleranceOperator(double i)
			: base(PdfContentStreamOperatorType.SetFlatnessTolerance)
		{
			flatness = i;
		}

		internal override void WriteOperator(Stream stream)
		{
			PluginSite.WriteReals(stream, new double[1] { flatness });
			base.WriteOperator(stream);
		}
	}
}
