/*
 * Stores a rectangle as a four-number PDF array ordered lower-left x, lower-left y, upper-right x,
 * upper-right y, and reads every coordinate from that array on demand. The array-based
 * constructors swap values so lower-left is never right of or above upper-right, but the LL, UR
 * and coordinate setters store values as given. Width and Height come from the stored corners, and
 * their setters move only the upper-right corner.
 */
using System;
using System.Globalization;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	public class PdfStandardRectangle
	{
		/// <summary>
		/// Four zeros, which IsEmpty reports as empty.
		/// </summary>
		public PdfStandardRectangle()
		{
			this.data = new PdfCosArray(new double[4]);
		}

		public PdfStandardRectangle(double llx, double lly, double urx, double ury) : this(new double[]
		{
			llx,
			lly,
			urx,
			ury
		})
		{
		}

		public PdfStandardRectangle(PdfPoint ll, PdfPoint ur) : this()
		{
			this.LL = ll;
			this.UR = ur;
		}

		/// <summary>
		/// Normalizes by swapping elements of newData itself and then keeps that same array, so the
		/// caller's array is changed and shared with this rectangle. Both checks use values read
		/// before any swap.
		/// </summary>
		internal PdfStandardRectangle(PdfCosArray newData)
		{
			double[] array = newData.ToDoubleArray();
			bool flag = array[0] > array[2];
			if (flag)
			{
				PdfCosObject value = newData[0];
				newData[0] = newData[2];
				newData[2] = value;
			}
			bool flag2 = array[1] > array[3];
			if (flag2)
			{
				PdfCosObject value2 = newData[1];
				newData[1] = newData[3];
				newData[3] = value2;
			}
			this.data = newData;
		}

		/// <summary>
		/// Swaps in the caller's array too: {10, 5, 0, 0} becomes {0, 0, 10, 5} before being
		/// wrapped.
		/// </summary>
		internal PdfStandardRectangle(double[] newData)
		{
			bool flag = newData[0] > newData[2];
			if (flag)
			{
				double num = newData[0];
				newData[0] = newData[2];
				newData[2] = num;
			}
			bool flag2 = newData[1] > newData[3];
			if (flag2)
			{
				double num2 = newData[1];
				newData[1] = newData[3];
				newData[3] = num2;
			}
			this.data = new PdfCosArray(newData);
		}

		internal PdfCosArray CosArray
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}

		public double LLX
		{
			get
			{
				return this.data.GetElementAsNumber(0);
			}
			internal set
			{
				this.data[0] = new PdfCosNumber(value);
			}
		}

		public double LLY
		{
			get
			{
				return this.data.GetElementAsNumber(1);
			}
			internal set
			{
				this.data[1] = new PdfCosNumber(value);
			}
		}

		public PdfPoint LL
		{
			get
			{
				return new PdfPoint(this.data.GetElementAsNumber(0), this.data.GetElementAsNumber(1));
			}
			set
			{
				bool flag = value == null;
				if (flag)
				{
					throw new ArgumentNullException("LL");
				}
				this.data[0] = new PdfCosNumber(value.X);
				this.data[1] = new PdfCosNumber(value.Y);
			}
		}

		public double URX
		{
			get
			{
				return this.data.GetElementAsNumber(2);
			}
			internal set
			{
				this.data[2] = new PdfCosNumber(value);
			}
		}

		public double URY
		{
			get
			{
				return this.data.GetElementAsNumber(3);
			}
			internal set
			{
				this.data[3] = new PdfCosNumber(value);
			}
		}

		public PdfPoint UR
		{
			get
			{
				return new PdfPoint(this.data.GetElementAsNumber(2), this.data.GetElementAsNumber(3));
			}
			set
			{
				bool flag = value == null;
				if (flag)
				{
					throw new ArgumentNullException("UR");
				}
				this.data[2] = new PdfCosNumber(value.X);
				this.data[3] = new PdfCosNumber(value.Y);
			}
		}

		/// <summary>
		/// Negative only if corners were stored out of order through the setters. The setter keeps
		/// LLX and moves URX: LLX = 3 with Width = 4 gives URX = 7.
		/// </summary>
		public double Width
		{
			get
			{
				return this.URX - this.LLX;
			}
			internal set
			{
				bool flag = value < 0.0;
				if (flag)
				{
					throw new ArgumentOutOfRangeException("Width cannot be less than zero.");
				}
				this.URX = this.LLX + value;
			}
		}

		public double Height
		{
			get
			{
				return this.URY - this.LLY;
			}
			internal set
			{
				bool flag = value < 0.0;
				if (flag)
				{
					throw new ArgumentOutOfRangeException("Height cannot be less than zero.");
				}
				this.URY = this.LLY + value;
			}
		}

		/// <summary>
		/// Invariant culture and at most six decimals, so the text does not depend on the current
		/// locale.
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "[LLX:{0:0.######} LLY:{1:0.######} URX:{2:0.######} URY:{3:0.######} W:{4:0.######} H:{5:0.######} ]", new object[]
			{
				this.LLX,
				this.LLY,
				this.URX,
				this.URY,
				this.Width,
				this.Height
			});
		}

		public bool IsPointInRectangle(PdfPoint point)
		{
			bool flag = point == null;
			if (flag)
			{
				throw new ArgumentNullException("point");
			}
			return this.IsPointInRectangle(point.X, point.Y);
		}

		/// <summary>
		/// Edges count as inside: for (0, 0, 10, 5) the point (10, 5) is inside and (10.1, 5) is
		/// not.
		/// </summary>
		public bool IsPointInRectangle(double x, double y)
		{
			bool flag = x >= this.LLX;
			bool result;
			if (flag)
			{
				bool flag2 = x <= this.URX;
				if (flag2)
				{
					bool flag3 = y >= this.LLY;
					if (flag3)
					{
						result = (y <= this.URY);
						return result;
					}
				}
			}
			result = false;
			return result;
		}

		internal double[] ToArray()
		{
			return this.data.ToDoubleArray();
		}

		/// <summary>
		/// A zero-size rectangle away from the origin, such as (5, 5, 5, 5), is not empty.
		/// </summary>
		internal bool IsEmpty
		{
			get
			{
				return this.data == null || (this.LLX == 0.0 && this.LLY == 0.0 && this.URX == 0.0 && this.URY == 0.0);
			}
		}

		internal PdfPoint[] ClipPolygon(PdfPoint[] points)
		{
			return PdfContentStreamExtensions.Transform(new PdfPoint[]
			{
				new PdfPoint(this.LLX, this.LLY),
				new PdfPoint(this.URX, this.URY)
			}, points);
		}

		private PdfCosArray data;
	}
}
