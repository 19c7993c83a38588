/*
 * A mutable 2D point with double coordinates, a copy constructor and a ToString that uses the
 * invariant culture.
 */
using System;
using System.Globalization;

namespace Mivoza.Pdf.Graphics
{
	public class PdfPoint
	{
		public PdfPoint()
		{
			this.x = 0.0;
			this.y = 0.0;
		}

		public PdfPoint(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		public PdfPoint(PdfPoint point)
		{
			bool flag = point == null;
			if (flag)
			{
				throw new ArgumentNullException("point");
			}
			this.x = point.x;
			this.y = point.y;
		}

		public double X
		{
			get
			{
				return this.x;
			}
			set
			{
				this.x = value;
			}
		}

		public double Y
		{
			get
			{
				return this.y;
			}
			set
			{
				this.y = value;
			}
		}

		public override string ToString()
		{
			// Shows up to eight decimals and drops trailing zeros, so (1.5, 2) gives "X: 1.5; Y:
			// 2".
			return string.Format(CultureInfo.InvariantCulture, "X: {0:0.########}; Y: {1:0.########}", new object[]
			{
				this.x,
				this.y
			});
		}

		/// <summary>
		/// Internal so that code in the same assembly can use the coordinates directly.
		/// </summary>
		internal double x;

		internal double y;
	}
}
