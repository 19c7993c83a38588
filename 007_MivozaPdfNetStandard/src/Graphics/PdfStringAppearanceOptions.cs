/*
 * Groups the font, pen and brush used to draw a string; the options only hold references and copy
 * nothing.
 */
namespace Mivoza.Pdf.Graphics
{
	public class PdfStringAppearanceOptions
	{
		public PdfStringAppearanceOptions()
		{
			this.font = null;
			this.pen = null;
			// By default there is no font and no pen, and the brush is made from PdfRgbColor(0, 0,
			// 0).
			this.brush = new PdfBrush(new PdfRgbColor(0, 0, 0));
		}

		public PdfStringAppearanceOptions(PdfFont font, PdfPen pen, PdfBrush brush)
		{
			this.font = font;
			this.pen = pen;
			this.brush = brush;
		}

		public PdfFont Font
		{
			get
			{
				return this.font;
			}
			set
			{
				this.font = value;
			}
		}

		public PdfPen Pen
		{
			get
			{
				return this.pen;
			}
			set
			{
				this.pen = value;
			}
		}

		public PdfBrush Brush
		{
			get
			{
				return this.brush;
			}
			set
			{
				this.brush = value;
			}
		}

		private PdfFont font;

		private PdfPen pen;

		private PdfBrush brush;
	}
}
