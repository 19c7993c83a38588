/*
 * Holds a miter limit, stored as given by M and by the constructor, and writes it as one real
 * operand ahead of the base output.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetMiterLimitOperator : PdfContentStreamOperator
	{
		private double miterLimit;

		/// <summary>
		/// No range is enforced, so zero or negative values reach the output unchanged.
		/// </summary>
		public double M
		{
			get
			{
				double result = miterLimit;
				return result;
			}
			set
			{
				miterLimit = value;
			}
		}

		public PdfSetMiterLimitOperator()
			: base(PdfContentStreamOperatorType.SetMiterLimit)
		{
		}

		public PdfSetMiterLimitOperator(double m)
			: base(PdfContentStreamOperatorType.SetMiterLimit)
		{
			miterLimit = m;
		}

		internal override void WriteOperator(Stream stream)
		{
			PluginSite.WriteReals(stream, new double[1] { miterLimit });
			base.WriteOperator(stream);
		}
	}
}
