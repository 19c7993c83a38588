/*
 * Holds an axis-aligned rectangle as a left/top corner plus a width and height that can never be
 * negative, so the far edges are Left + Width and Top + Height. It tests whether another rectangle
 * or a point overlaps it, counting the edges as inside, and formats itself as culture-independent
 * text.
 */
using System;
using System.Globalization;

namespace Mivoza.Pdf.Graphics
{
	public class PdfVisualRectangle
	{
		#region Private or Internal Fields
		private double _left;
		private double _top;
		private double _width;
		private double _height;
		#endregion

		#region Public Constructors
		public PdfVisualRectangle()
		{
		}

		/// <summary>
		/// Width and height go through their setters so a negative value throws, while left and top
		/// may be any value.
		/// </summary>
		public PdfVisualRectangle(double left, double top, double width, double height)
		{
			_left = left;
			_top = top;
			Width = width;
			Height = height;
		}

		/// <summary>
		/// A null source throws, and otherwise all four fields are copied as they are.
		/// </summary>
		public PdfVisualRectangle(PdfVisualRectangle source)
		{
			if (source == null)
				throw new ArgumentNullException(nameof(source));

			_left = source._left;
			_top = source._top;
			_width = source._width;
			_height = source._height;
		}
		#endregion

		#region Public Properties
		public double Left
		{
			get
			{
				return _left;
			}
			set
			{
				_left = value;
			}
		}

		public double Top
		{
			get
			{
				return _top;
			}
			set
			{
				_top = value;
			}
		}

		public double Width
		{
			get
			{
				return _width;
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("Width cannot be less than zero.");

				_width = value;
			}
		}

		public double Height
		{
			get
			{
				return _height;
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("Height cannot be less than zero.");

				_height = value;
			}
		}

		#endregion

		#region Public Methods

		public bool IntersectsWith(PdfVisualRectangle visualRectangle)
		{
			var intersectsWith = false;
			if (visualRectangle != null)
			{
				// Touching edges count as intersecting: this at Left 0, Width 10 and another at
				// Left 10 gives 10 <= 10, true.
				intersectsWith = (visualRectangle.Left <= (this.Left + this.Width) && (visualRectangle.Left + visualRectangle.Width) >= this.Left) && visualRectangle.Top <= (this.Top + this.Height) && (visualRectangle.Top + visualRectangle.Height) >= this.Top;
			}

			return intersectsWith;
		}

		public bool IsPointInRectangle(PdfPoint point)
		{
			if (point == null)
				throw new ArgumentNullException(nameof(point));

			return IsPointInRectangle(point.X, point.Y);
		}

		/// <summary>
		/// All four edges are inside: with Left 0 and Width 10, x = 10 passes but 10.5 fails.
		/// </summary>
		public bool IsPointInRectangle(double x, double y)
		{
			var isPointInRectangle = false;
			if (x >= _left)
			{
				if (x <= _left + _width && y >= _top)
				{
					if (y <= _top + _height)
					{
						isPointInRectangle = true;
					}
				}
			}

			return isPointInRectangle;
		}

		public override string ToString()
		{
			// Prints up to six decimals with no trailing zeros, e.g. "[L:1.5 T:0 W:10 H:2]".
			return string.Format(CultureInfo.InvariantCulture, "[L:{0:0.######} T:{1:0.######} W:{2:0.######} H:{3:0.######}]", _left, _top, _width, _height);
		}
		#endregion
	}
}
