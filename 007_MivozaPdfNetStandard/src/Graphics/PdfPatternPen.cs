/*
 * The pen counterpart of the pattern brush: Color must be a non-null pattern color, and an
 * uncolored-pattern paint color can be kept alongside it.
 */
using System;

namespace Mivoza.Pdf.Graphics
{
	public class PdfPatternPen : PdfPen
	{
		/// <summary>
		/// The base constructor assigns this.Color, which dispatches to the override below, so a
		/// null color throws here even though the plain PdfPen setter would accept it.
		/// </summary>
		public PdfPatternPen(PdfPatternColor color, double width) : base(color, width)
		{
		}

		public PdfPatternPen(PdfPatternPen pen) : base(pen)
		{
		}

		public override PdfColor Color
		{
			get
			{
				return this.color;
			}
			set
			{
				bool flag = value == null;
				if (flag)
				{
					throw new ArgumentNullException("Color", "Pattern color cannot be null.");
				}
				bool flag2 = !(value is PdfPatternColor);
				if (flag2)
				{
					throw new ArgumentException("Only a pattern color can be used with a pattern pen.");
				}
				this.color = value;
			}
		}

		public PdfColor UncoloredPatternPaintColor
		{
			get
			{
				return this.uncoloredColor;
			}
			set
			{
				bool flag = value is PdfPatternColor;
				if (flag)
				{
					throw new ArgumentException("The paint color for an uncolored pattern cannot be another pattern color.");
				}
				this.uncoloredColor = value;
			}
		}

		private PdfColor uncoloredColor;
	}
}
