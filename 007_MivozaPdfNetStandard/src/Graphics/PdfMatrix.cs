/*
 * Holds a 2D affine transform as six doubles and applies it to points, vectors, interleaved
 * coordinate arrays and rectangles. A point (x, y) maps to (m11*x + m21*y + tx, m12*x + m22*y +
 * ty), so (m11, m12) is where the unit x vector lands and (tx, ty) is the offset. Translate,
 * Rotate and Scale each build a small matrix and pass it to Multiply, which rewrites all six
 * fields in place, so the order of these calls changes the result. Invert turns the matrix itself
 * into its inverse, while InverseTransformPoint maps back without changing it.
 */
using System;
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics
{
	public class PdfMatrix
	{
		/// <summary>
		/// Starts as the identity, so transforming leaves points unchanged.
		/// </summary>
		public PdfMatrix()
		{
			this.m11 = 1.0;
			this.m12 = 0.0;
			this.m21 = 0.0;
			this.m22 = 1.0;
			this.tx = 0.0;
			this.ty = 0.0;
		}

		public PdfMatrix(double m11, double m12, double m21, double m22, double tx, double ty)
		{
			this.m11 = m11;
			this.m12 = m12;
			this.m21 = m21;
			this.m22 = m22;
			this.tx = tx;
			this.ty = ty;
		}

		/// <summary>
		/// Reads m11, m12, m21, m22, tx, ty from the first six elements in that order; a shorter
		/// array throws IndexOutOfRangeException.
		/// </summary>
		internal PdfMatrix(double[] m)
		{
			this.m11 = m[0];
			this.m12 = m[1];
			this.m21 = m[2];
			this.m22 = m[3];
			this.tx = m[4];
			this.ty = m[5];
		}

		/// <summary>
		/// A null argument leaves the identity set by the chained constructor.
		/// </summary>
		public PdfMatrix(PdfMatrix matrix) : this()
		{
			bool flag = matrix != null;
			if (flag)
			{
				this.m11 = matrix.M11;
				this.m12 = matrix.M12;
				this.m21 = matrix.M21;
				this.m22 = matrix.M22;
				this.tx = matrix.TX;
				this.ty = matrix.TY;
			}
		}

		public double M11
		{
			get
			{
				return this.m11;
			}
			set
			{
				this.m11 = value;
			}
		}

		public double M12
		{
			get
			{
				return this.m12;
			}
			set
			{
				this.m12 = value;
			}
		}

		public double M21
		{
			get
			{
				return this.m21;
			}
			set
			{
				this.m21 = value;
			}
		}

		public double M22
		{
			get
			{
				return this.m22;
			}
			set
			{
				this.m22 = value;
			}
		}

		public double TX
		{
			get
			{
				return this.tx;
			}
			set
			{
				this.tx = value;
			}
		}

		public double TY
		{
			get
			{
				return this.ty;
			}
			set
			{
				this.ty = value;
			}
		}

		/// <summary>
		/// Length of the image of the unit x vector, with a plain absolute value when m11 or m12 is
		/// zero; m11 = 3, m12 = 4 gives 5.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public double XScale
		{
			get
			{
				if (this.m12 == 0.0)
				{
					return (this.m11 > 0.0) ? this.m11 : (-this.m11);
				}
				if (this.m11 == 0.0)
				{
					return (this.m12 > 0.0) ? this.m12 : (-this.m12);
				}
				return Math.Sqrt(this.m11 * this.m11 + this.m12 * this.m12);
			}
		}

		/// <summary>
		/// Same measure for the unit y vector, taken from m21 and m22.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public double YScale
		{
			get
			{
				if (this.m21 == 0.0)
				{
					return (this.m22 > 0.0) ? this.m22 : (-this.m22);
				}
				if (this.m22 == 0.0)
				{
					return (this.m21 > 0.0) ? this.m21 : (-this.m21);
				}
				return Math.Sqrt(this.m21 * this.m21 + this.m22 * this.m22);
			}
		}

		/// <summary>
		/// Square root of the absolute 2x2 determinant, a single scale factor for the area change:
		/// Scale(2, 8) gives sqrt(16) = 4.
		/// </summary>
		internal double Determinant
		{
			get
			{
				return Math.Sqrt(Math.Abs(this.m11 * this.m22 - this.m12 * this.m21));
			}
		}

		/// <summary>
		/// True when both off-diagonal terms are within double machine epsilon of zero (scaling or
		/// flipping only), or when both diagonal terms are (a quarter turn, possibly scaled).
		/// </summary>
		internal bool IsAxisAligned
		{
			get
			{
				bool flag = Math.Abs(this.m12) < 2.220446049250313E-16 && Math.Abs(this.m21) < 2.220446049250313E-16;
				if (flag)
				{
					return true;
				}
				return Math.Abs(this.m11) < 2.220446049250313E-16 && Math.Abs(this.m22) < 2.220446049250313E-16;
			}
		}

		/// <summary>
		/// For a singular matrix the 1/determinant factor is an infinity or NaN and no exception is
		/// raised. Example: m11 = m22 = 2, tx = 10 becomes m11 = m22 = 0.5, tx = -5, and 2x + 10
		/// maps back to x.
		/// </summary>
		public void Invert()
		{
			double num = 1.0 / (this.m11 * this.m22 - this.m12 * this.m21);
			double num2 = this.m22 * num;
			double num3 = -this.m12 * num;
			double num4 = -this.m21 * num;
			double num5 = this.m11 * num;
			// The new offset is the old one pushed through the inverted linear part and negated.
			double num6 = -(this.tx * num2 + this.ty * num4);
			double num7 = -(this.tx * num3 + this.ty * num5);
			this.m11 = num2;
			this.m12 = num3;
			this.m21 = num4;
			this.m22 = num5;
			this.tx = num6;
			this.ty = num7;
		}

		public void Multiply(PdfMatrix matrix)
		{
			this.Multiply(matrix, false);
		}

		/// <summary>
		/// With append false the result applies matrix to a point first and then the old transform;
		/// with append true it applies the old transform first and then matrix. All six values go
		/// into locals before any field is written, because every formula reads the old fields.
		/// matrix must not be null.
		/// </summary>
		public void Multiply(PdfMatrix matrix, bool append)
		{
			double num;
			double num2;
			double num3;
			double num4;
			double num5;
			double num6;
			if (!append)
			{
				num = this.m11 * matrix.m11 + this.m21 * matrix.m12;
				num2 = this.m12 * matrix.m11 + this.m22 * matrix.m12;
				num5 = this.m11 * matrix.tx + this.m21 * matrix.ty + this.tx;
				num3 = this.m11 * matrix.m21 + this.m21 * matrix.m22;
				num4 = this.m12 * matrix.m21 + this.m22 * matrix.m22;
				num6 = this.m12 * matrix.tx + this.m22 * matrix.ty + this.ty;
			}
			else
			{
				num = this.m11 * matrix.m11 + this.m12 * matrix.m21;
				num2 = this.m11 * matrix.m12 + this.m12 * matrix.m22;
				num3 = this.m21 * matrix.m11 + this.m22 * matrix.m21;
				num4 = this.m21 * matrix.m12 + this.m22 * matrix.m22;
				num5 = this.tx * matrix.m11 + this.ty * matrix.m21 + matrix.tx;
				num6 = this.tx * matrix.m12 + this.ty * matrix.m22 + matrix.ty;
			}
			this.m11 = num;
			this.m12 = num2;
			this.m21 = num3;
			this.m22 = num4;
			this.tx = num5;
			this.ty = num6;
		}

		/// <summary>
		/// Prepends, so the shift happens in the current local coordinates: from the identity,
		/// Translate(10, 20) sets tx = 10, ty = 20, but after Scale(2, 2) the same call gives tx =
		/// 20, ty = 40.
		/// </summary>
		public void Translate(double tx, double ty)
		{
			PdfMatrix matrix = new PdfMatrix(1.0, 0.0, 0.0, 1.0, tx, ty);
			this.Multiply(matrix, false);
		}

		/// <summary>
		/// angle is in degrees, and a positive angle turns the x axis toward y: Rotate(90) maps (1,
		/// 0) to about (0, 1), because cos(90°) comes out as a tiny nonzero value.
		/// </summary>
		public void Rotate(double angle)
		{
			double num = Math.Cos(Math.PI * angle / 180.0);
			double num2 = Math.Sin(Math.PI * angle / 180.0);
			PdfMatrix matrix = new PdfMatrix(num, num2, -num2, num, 0.0, 0.0);
			this.Multiply(matrix, false);
		}

		/// <summary>
		/// A zero factor makes the matrix singular, which Invert and the inverse mappings turn into
		/// infinities or NaN.
		/// </summary>
		public void Scale(double sx, double sy)
		{
			PdfMatrix matrix = new PdfMatrix(sx, 0.0, 0.0, sy, 0.0, 0.0);
			this.Multiply(matrix, false);
		}

		/// <summary>
		/// Moves each existing PdfPoint through TransformPointInPlace instead of storing new points
		/// in the array, unlike TransformVectors and InverseTransformPoints.
		/// </summary>
		public void TransformPoints(PdfPoint[] points)
		{
			for (int i = 0; i < points.Length; i++)
			{
				this.TransformPointInPlace(points[i]);
			}
		}

		/// <summary>
		/// Treats the array as x, y pairs; with an odd length the last value stays as is. Example:
		/// identity with tx = 5 turns {1, 2, 3, 4} into {6, 2, 8, 4}.
		/// </summary>
		public void TransformPoints(double[] points)
		{
			for (int i = 0; i < points.Length - 1; i += 2)
			{
				double num = this.m11 * points[i] + this.m21 * points[i + 1] + this.tx;
				double num2 = this.m12 * points[i] + this.m22 * points[i + 1] + this.ty;
				points[i] = num;
				points[i + 1] = num2;
			}
		}

		/// <summary>
		/// Vectors skip tx and ty, so only the linear part applies; each entry is replaced with a
		/// new point.
		/// </summary>
		public void TransformVectors(PdfPoint[] points)
		{
			for (int i = 0; i < points.Length; i++)
			{
				points[i] = this.TransformVector(points[i]);
			}
		}

		public PdfPoint TransformPoint(double x, double y)
		{
			PdfPoint point = new PdfPoint(x, y);
			this.TransformPointInPlace(point);
			return point;
		}

		/// <summary>
		/// Computes in double and narrows the results back to float.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void TransformPoint(ref float x, ref float y)
		{
			double num = this.m11 * (double)x + this.m21 * (double)y + this.tx;
			double num2 = this.m12 * (double)x + this.m22 * (double)y + this.ty;
			x = (float)num;
			y = (float)num2;
		}

		public PdfPoint TransformPoint(PdfPoint point)
		{
			return this.TransformPoint(point.x, point.y);
		}

		public PdfPoint TransformVector(double x, double y)
		{
			return new PdfPoint
			{
				X = this.m11 * x + this.m21 * y,
				Y = this.m12 * x + this.m22 * y
			};
		}

		public PdfPoint TransformVector(PdfPoint point)
		{
			return this.TransformVector(point.X, point.Y);
		}

		public PdfPoint InverseTransformPoint(PdfPoint point)
		{
			return this.InverseTransformPoint(point.X, point.Y);
		}

		/// <summary>
		/// Solves the forward equations directly: X by Cramer's rule, then Y by putting X back into
		/// the x equation when m21 is nonzero, otherwise into the y equation. A zero determinant
		/// gives infinities or NaN.
		/// </summary>
		public PdfPoint InverseTransformPoint(double x, double y)
		{
			return new PdfPoint
			{
				X = (this.m22 * (x - this.tx) - this.m21 * (y - this.ty)) / (this.m22 * this.m11 - this.m21 * this.m12),
				Y = ((this.m21 != 0.0) ? ((x - this.tx - this.m11 * ((this.m22 * (x - this.tx) - this.m21 * (y - this.ty)) / (this.m22 * this.m11 - this.m21 * this.m12))) / this.m21) : ((y - this.ty - this.m12 * ((this.m22 * (x - this.tx) - this.m21 * (y - this.ty)) / (this.m22 * this.m11 - this.m21 * this.m12))) / this.m22))
			};
		}

		public void InverseTransformPoints(PdfPoint[] points)
		{
			for (int i = 0; i < points.Length; i++)
			{
				points[i] = this.InverseTransformPoint(points[i]);
			}
		}

		public static PdfMatrix TranslatedMatrix(double tx, double ty)
		{
			return new PdfMatrix(1.0, 0.0, 0.0, 1.0, tx, ty);
		}

		public static PdfMatrix RotatedMatrix(double angle)
		{
			double num = Math.Cos(Math.PI * angle / 180.0);
			double num2 = Math.Sin(Math.PI * angle / 180.0);
			return new PdfMatrix(num, num2, -num2, num, 0.0, 0.0);
		}

		public static PdfMatrix ScaledMatrix(double sx, double sy)
		{
			return new PdfMatrix(sx, 0.0, 0.0, sy, 0.0, 0.0);
		}

		/// <summary>
		/// Returns the bounding box {minX, minY, maxX, maxY} of the four transformed corners; if x1
		/// is greater than x2 the four inputs come back untransformed. Example: Rotate(90) maps (0,
		/// 0, 2, 1) to corners of about (0,0), (-1,0), (-1,2), (0,2) and returns {-1, 0, 0, 2}.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public double[] TransformRectangle(double x1, double y1, double x2, double y2)
		{
			double[] array = new double[]
			{
				x1,
				y1,
				x2,
				y2
			};
			bool flag = x1 > x2;
			double[] result;
			if (flag)
			{
				result = array;
			}
			else
			{
				PdfPoint pdfPoint = this.TransformPoint(x1, y1);
				PdfPoint pdfPoint2 = this.TransformPoint(x1, y2);
				PdfPoint pdfPoint3 = this.TransformPoint(x2, y2);
				PdfPoint pdfPoint4 = this.TransformPoint(x2, y1);
				array[0] = Math.Min(Math.Min(pdfPoint.X, pdfPoint2.X), Math.Min(pdfPoint3.X, pdfPoint4.X));
				array[1] = Math.Min(Math.Min(pdfPoint.Y, pdfPoint2.Y), Math.Min(pdfPoint3.Y, pdfPoint4.Y));
				array[2] = Math.Max(Math.Max(pdfPoint.X, pdfPoint2.X), Math.Max(pdfPoint3.X, pdfPoint4.X));
				array[3] = Math.Max(Math.Max(pdfPoint.Y, pdfPoint2.Y), Math.Max(pdfPoint3.Y, pdfPoint4.Y));
				result = array;
			}
			return result;
		}

		/// <summary>
		/// Angle in radians, from -π to π, of the transformed x axis.
		/// </summary>
		internal double GetRotationAngle()
		{
			return Math.Atan2(this.m12, this.m11);
		}

		/// <summary>
		/// Removes the rotation: (1, 1) is rotated by the matrix's own angle (rounded through
		/// float) and also sent through this matrix's linear part, and the positive per-component
		/// ratios are the scale factors. A zero rotated component gives 1, and a zero ratio takes
		/// the other one. Example: plain Scale(2, 3) has angle 0, so (2, 3) / (1, 1) gives (2, 3).
		/// </summary>
		internal PdfPoint GetScaleFactors()
		{
			PdfPoint[] array = new PdfPoint[]
			{
				new PdfPoint(1.0, 1.0)
			};
			PdfPoint[] array2 = new PdfPoint[]
			{
				new PdfPoint(1.0, 1.0)
			};
			double num = this.GetRotationAngle() * 180.0 / Math.PI;
			PdfMatrix pdfMatrix = new PdfMatrix();
			pdfMatrix.Rotate((double)((float)num));
			pdfMatrix.TransformVectors(array);
			this.TransformVectors(array2);
			PdfPoint result = new PdfPoint(1.0, 1.0)
			{
				X = ((array[0].X != 0.0) ? Math.Abs(array2[0].X / array[0].X) : 1.0),
				Y = ((array[0].Y != 0.0) ? Math.Abs(array2[0].Y / array[0].Y) : 1.0)
			};
			if (result.Y == 0.0)
			{
				result.Y = result.X;
			}
			if (result.X == 0.0)
			{
				result.X = result.Y;
			}
			return result;
		}

		/// <summary>
		/// Lengths of the transformed unit x and unit y vectors; m11 = 3, m12 = 4 gives an x factor
		/// of 5.
		/// </summary>
		internal PdfPoint GetAxisScaleFactors()
		{
			PdfPoint[] array = new PdfPoint[]
			{
				new PdfPoint(1.0, 0.0)
			};
			this.TransformVectors(array);
			double num = Math.Sqrt(array[0].X * array[0].X + array[0].Y * array[0].Y);
			// Lengths within 1e-7 of 1 snap to exactly 1 to drop rounding noise.
			if (Math.Abs(1.0 - num) < 1E-07)
			{
				num = 1.0;
			}
			PdfPoint[] array2 = new PdfPoint[]
			{
				new PdfPoint(0.0, 1.0)
			};
			this.TransformVectors(array2);
			double num2 = Math.Sqrt(array2[0].X * array2[0].X + array2[0].Y * array2[0].Y);
			if (Math.Abs(1.0 - num2) < 1E-07)
			{
				num2 = 1.0;
			}
			return new PdfPoint(num, num2);
		}

		/// <summary>
		/// Both results are computed before either is stored, because the second still needs the
		/// old x.
		/// </summary>
		internal void TransformPointInPlace(PdfPoint P)
		{
			double num = this.m11 * P.x + this.m21 * P.y + this.tx;
			double num2 = this.m12 * P.x + this.m22 * P.y + this.ty;
			P.x = num;
			P.y = num2;
		}

		/// <summary>
		/// Linear part: a point's x is multiplied by m11 and m12, its y by m21 and m22.
		/// </summary>
		private double m11;

		private double m12;

		private double m21;

		private double m22;

		/// <summary>
		/// Offset added after the linear part.
		/// </summary>
		private double tx;

		private double ty;
	}
}
