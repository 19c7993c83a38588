/*
 * Holds red, green and blue stroke components in 0..1 and writes them as three reals, red first,
 * ahead of the base output.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetRgbStrokeOperator : PdfContentStreamOperator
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
				// All three setters clamp alike: 2 becomes 1, -3 becomes 0 and 0.25 is kept. A NaN
				// compares false both ways and is stored as is.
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
				PdfSetRgbStrokeOperator pdfSetRgbStrokeOperator = this;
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
				pdfSetRgbStrokeOperator.green = num;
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
				PdfSetRgbStrokeOperator pdfSetRgbStrokeOperator = this;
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
				pdfSetRgbStrokeOperator.blue = num;
			}
		}

		public PdfSetRgbStrokeOperator()
			: base(PdfContentStreamOperatorType.SetRgbStroke)
		{
		}

		public PdfSetRgbStrokeOperator(double r, double g, double b)
			: base(PdfContentStreamOperatorType.SetRgbStroke)
		{
			// Assigning through R, G and B makes constructor arguments follow the same clamp, so a
			// call with 0.5, 1.4 and -1 stores 0.5, 1 and 0.
			R = r;
			G = g;
			B = b;
		}

		internal override void WriteOperator(Stream stream)
		{
			PluginSite.WriteReals(stream, new double[3] { red, green, blue });
			base.WriteOperator(stream);
		}
	}
}
