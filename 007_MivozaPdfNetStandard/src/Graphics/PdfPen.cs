/*
 * Holds stroke settings: color, width, line join, line cap and an optional dash pattern with its
 * offset. Color is virtual so PdfPatternPen can replace this class's rule, which refuses pattern
 * colors but allows null.
 */
using System;

namespace Mivoza.Pdf.Graphics
{
	public class PdfPen
	{
		public PdfPen(PdfColor color, double width)
		{
			this.Color = color;
			this.Width = width;
			this.LineJoin = PdfLineJoin.Miter;
			this.LineCap = PdfLineCap.Flat;
			this.DashOffset = 0.0;
			this.DashPattern = null;
		}

		public PdfPen() : this(new PdfRgbColor(), 1.0)
		{
		}

		public PdfPen(PdfPen pen)
		{
			bool flag = pen == null;
			if (flag)
			{
				throw new ArgumentNullException("pen");
			}
			// A plain pen cannot copy a pattern pen, but a PdfPatternPen copying one passes this
			// check.
			bool flag2 = pen is PdfPatternPen && !(this is PdfPatternPen);
			if (flag2)
			{
				throw new ArgumentException("A pen cannot created from a pattern pen.");
			}
			// A null source color is skipped and stays null; otherwise the copy goes through the
			// virtual setter and its checks.
			bool flag3 = pen.Color != null;
			if (flag3)
			{
				this.Color = pen.Color.Copy();
			}
			this.Width = pen.Width;
			this.LineJoin = pen.LineJoin;
			this.LineCap = pen.LineCap;
			bool flag4 = pen.DashPattern != null;
			if (flag4)
			{
				// Cloned so that later edits to one pen's dash array do not change the other's.
				this.DashPattern = (double[])pen.DashPattern.Clone();
			}
			this.DashOffset = pen.DashOffset;
		}

		public virtual PdfColor Color
		{
			get
			{
				return this.color;
			}
			set
			{
				bool flag = value is PdfPatternColor;
				if (flag)
				{
					throw new ArgumentException("A pattern color can be used only with a pattern pen.");
				}
				this.color = value;
			}
		}

		public double Width
		{
			get
			{
				return this.width;
			}
			set
			{
				this.width = value;
			}
		}

		public PdfLineJoin LineJoin
		{
			get
			{
				return this.lineJoin;
			}
			set
			{
				this.lineJoin = value;
			}
		}

		public PdfLineCap LineCap
		{
			get
			{
				return this.lineCap;
			}
			set
			{
				this.lineCap = value;
			}
		}

		public double DashOffset
		{
			get
			{
				return this.dashOffset;
			}
			set
			{
				this.dashOffset = value;
			}
		}

		public double[] DashPattern
		{
			get
			{
				return this.dashPattern;
			}
			set
			{
				// Clearing the pattern also resets the offset: with offset 3, setting the pattern
				// to null makes the offset read back 0.
				this.dashPattern = value;
				bool flag = this.dashPattern == null;
				if (flag)
				{
					this.dashOffset = 0.0;
				}
			}
		}

		protected PdfColor color;

		private double width;

		private PdfLineJoin lineJoin;

		private PdfLineCap lineCap;

		private double dashOffset;

		private double[] dashPattern;
	}
}
