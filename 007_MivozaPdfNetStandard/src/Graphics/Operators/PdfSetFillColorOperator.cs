/*
 * Carries the numeric components of a fill colour and writes them, in array order, before the base
 * class output.
 */
using System;
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetFillColorOperator : PdfContentStreamOperator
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
				if (value == null)
				{
					throw new ArgumentNullException("ColorComponents");
				}
				colorComponents = value;
			}
		}

		public PdfSetFillColorOperator()
			: base(PdfContentStreamOperatorType.SetFillColor)
		{
		}

		public PdfSetFillColorOperator(double[] colorComponents)
			: base(PdfContentStreamOperatorType.SetFillColor)
		{
			this.colorComponents = colorComponents;
		}

		internal override void WriteOperator(Stream stream)
		{
			// The components go to WriteReals as one array, so the count and order of the written
			// operands match the array exactly.
			PluginSite.WriteReals(stream, colorComponents);
			base.WriteOperator(stream);
		}
	}
}
