/*
 * A mutable set of string layout settings: alignment in both directions, a position and size,
 * rotation, a line spacing adjustment and a flag for wrapping long words. No setter checks its
 * value, so zero or negative sizes are stored as given.
 */
namespace Mivoza.Pdf.Graphics
{
	public class PdfStringLayoutOptions
	{
		/// <summary>
		/// Defaults to left and top alignment, every number at 0 and no forced wrapping;
		/// lineSpacingAdjustment is not assigned and keeps the field default of 0.
		/// </summary>
		public PdfStringLayoutOptions()
		{
			this.horizontalAlign = PdfStringHorizontalAlign.Left;
			this.verticalAlign = PdfStringVerticalAlign.Top;
			this.x = 0.0;
			this.y = 0.0;
			this.width = 0.0;
			this.height = 0.0;
			this.rotation = 0.0;
			this.forceLongWordsWrap = false;
		}

		/// <summary>
		/// Copies all nine settings through the source's getters; source must not be null, because
		/// it is dereferenced with no check.
		/// </summary>
		public PdfStringLayoutOptions(PdfStringLayoutOptions source)
		{
			this.horizontalAlign = source.HorizontalAlign;
			this.verticalAlign = source.VerticalAlign;
			this.x = source.X;
			this.y = source.Y;
			this.width = source.Width;
			this.height = source.Height;
			this.rotation = source.Rotation;
			this.lineSpacingAdjustment = source.LineSpacingAdjustment;
			this.forceLongWordsWrap = source.ForceLongWordsWrap;
		}

		public PdfStringHorizontalAlign HorizontalAlign
		{
			get
			{
				return this.horizontalAlign;
			}
			set
			{
				this.horizontalAlign = value;
			}
		}

		public PdfStringVerticalAlign VerticalAlign
		{
			get
			{
				return this.verticalAlign;
			}
			set
			{
				this.verticalAlign = value;
			}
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

		public double Height
		{
			get
			{
				return this.height;
			}
			set
			{
				this.height = value;
			}
		}

		public double Rotation
		{
			get
			{
				return this.rotation;
			}
			set
			{
				this.rotation = value;
			}
		}

		public double LineSpacingAdjustment
		{
			get
			{
				return this.lineSpacingAdjustment;
			}
			set
			{
				this.lineSpacingAdjustment = value;
			}
		}

		public bool ForceLongWordsWrap
		{
			get
			{
				return this.forceLongWordsWrap;
			}
			set
			{
				this.forceLongWordsWrap = value;
			}
		}

		private PdfStringHorizontalAlign horizontalAlign;

		private PdfStringVerticalAlign verticalAlign;

		private double x;

		private double y;

		private double width;

		private double height;

		private double rotation;

		private double lineSpacingAdjustment;

		private bool forceLongWordsWrap;
	}
}
