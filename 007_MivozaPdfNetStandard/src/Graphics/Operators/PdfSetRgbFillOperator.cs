/*
 * Holds red, green and blue fill components, each kept in 0..1, and writes them as three reals in
 * that order before the base output.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetRgbFillOperator : PdfContentStreamOperator
	{
		private double red;

		private double green;

		private double blue;

		public double R
		{
			get
			{
				double result = red;
				return result;
			}
			set
			{
				// Out-of-range values are pinned to the nearest bound: 1.2 gives 1, -0.1 gives 0
				// and 0.5 stays 0.5. A NaN passes both tests and is stored.
				red = ((value < 0.0) ? 0.0 : ((value > 1.0) ? 1.0 : value));
			}
		}

		public double G
		{
			get
			{
				double result = green;
				return result;
			}
			set
			{
				PdfSetRgbFillOperator pdfSetRgbFillOperator = this;
				double num;
				if (!(value < 0.0))
				{
					num = ((value > 1.0) ? 1.0 : value);
				}
				else
				{
					num = 0.0;
				}
				pdfSetRgbFillOperator.green = num;
			}
		}

		public double B
		{
			get
			{
				double result = blue;
				return result;
			}
			set
			{
				PdfSetRgbFillOperator pdfSetRgbFillOperator = this;
				double num;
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
				pdfSetRgbFillOperator.blue = num;
			}
		}

		public PdfSetRgbFillOperator()
			: base(PdfContentStreamOperatorType.SetRgbFill)
		{
		}

		public PdfSetRgbFillOperator(double r, double g, double b)
			: base(PdfContentStreamOperatorType.SetRgbFill)
		{
			// The constructor assigns through the properties, so all three arguments are clamped
			// the same way.
			R = r;
			G = g;
			B = b;
		}

		internal override void WriteOperator(Stream stream)
		{
			// The fields are read directly because they already hold clamped values.
			PluginSite.WriteReals(stream, new double[3] { red, green, blue });
			base.WriteOperator(stream);
		}
	}
}
