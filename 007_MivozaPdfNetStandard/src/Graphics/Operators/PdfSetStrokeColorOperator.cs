/*
 * Carries the numeric components of a stroke colour and writes them, as one array of reals, ahead
 * of the base class output.
 */
using System;
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetStrokeColorOperator : PdfContentStreamOperator
	{
		private double[] colorComponents;

		public double[] ColorComponents
		{
			get
			{
				double[] result = colorComponents;
				return result;
			}
			set
			{
				// The property rejects null, but the array's length and contents are not checked,
				// so the array decides how many operands appear.
				if (value == null)
				{
					throw new ArgumentNullException("ColorComponents");
				}
				colorComponents = value;
			}
		}

		public PdfSetStrokeColorOperator()
			: base(PdfContentStreamOperatorType.SetStrokeColor)
		{
		}

		public PdfSetStrokeColorOperator(double[] colorComponents)
			: base(PdfContentStreamOperatorType.SetStrokeColor)
		{
			this.colorComponents = colorComponents;
		}

		internal override void WriteOperator(Stream stream)
		{
			PluginSite.WriteReals(stream, colorComponents);
			base.WriteOperator(stream);
		}
	}
}
