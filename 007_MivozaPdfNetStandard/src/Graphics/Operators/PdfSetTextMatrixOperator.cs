/*
 * Carries the six numbers of a text matrix, stored without checks by the properties and the
 * constructor, and writes them in one call before the base output.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetTextMatrixOperator : PdfContentStreamOperator
	{
		private double m11;

		private double m12;

		private double m21;

		private double m22;

		private double dx;

		private double dy;

		public double M11
		{
			get
			{
				double result = m11;
				return result;
			}
			set
			{
				m11 = value;
			}
		}

		public double M12
		{
			get
			{
				double result = m12;
				return result;
			}
			set
			{
				m12 = value;
			}
		}

		public double M21
		{
			get
			{
				double result = m21;
				return result;
			}
			set
			{
				m21 = value;
			}
		}

		public double M22
		{
			get
			{
				double result = m22;
				return result;
			}
			set
			{
				m22 = value;
			}
		}

		public double DX
		{
			get
			{
				double result = dx;
				return result;
			}
			set
			{
				dx = value;
			}
		}

		public double DY
		{
			get
			{
				double result = dy;
				return result;
			}
			set
			{
				dy = value;
			}
		}

		public PdfSetTextMatrixOperator()
			: base(PdfContentStreamOperatorType.SetTextMatrix)
		{
		}

		/// <summary>
		/// The parameters map one to one onto the fields in the same order.
		/// </summary>
		public PdfSetTextMatrixOperator(double m11, double m12, double m21, double m22, double dx, double dy)
			: base(PdfContentStreamOperatorType.SetTextMatrix)
		{
			this.m11 = m11;
			this.m12 = m12;
			this.m21 = m21;
			this.m22 = m22;
			this.dx = dx;
			this.dy = dy;
		}

		internal override void WriteOperator(Stream stream)
		{
			// The order is fixed as m11, m12, m21, m22, dx, dy. For example, the values 1, 0, 0,
			// 1, 72, 720 are written in exactly that sequence, so swapping fields here changes the
			// meaning of the output.
			PluginSite.WriteReals(stream, new double[6] { m11, m12, m21, m22, dx, dy });
			base.WriteOperator(stream);
		}
	}
}
