/*
 * Holds a stroking gray level clamped to the 0 to 1 range and writes it as a real operand ahead of
 * the base operator output.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetGrayStrokeOperator : PdfContentStreamOperator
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
				PdfSetGrayStrokeOperator pdfSetGrayStrokeOperator = this;
				double num;
				// Out-of-range values are clamped, not rejected: -0.5 stores 0, 1.7 stores 1. NaN
				// passes both tests unchanged.
				if (!(value < 0.0))
				{
					if (!(value > 1.0))
					{
						num = value;
					}
					else
					{
						num = 1.0;
					}
				}
				else
				{
					num = 0.0;
				}
				pdfSetGrayStrokeOperator.gray = num;
			}
		}

		public PdfSetGrayStrokeOperator()
			: base(PdfContentStreamOperatorType.SetGrayStroke)
		{
		}

		public PdfSetGrayStrokeOperator(double g)
			: base(PdfContentStreamOperatorType.SetGrayStroke)
		{
			// Uses the property so constructor input is clamped too.
			G = g;
		}

		internal override void WriteOperator(Stream stream)
		{
			// The operand is written before the base class writes its output.
			PluginSite.WriteReals(stream, new double[1] { gray });
			base.WriteOperator(stream);
		}
	}
}
