/*
 * Lays out and draws a table cell holding a raster image scaled to fit the cell. GetCellHeight
 * works out half of each border width, has CalculateImageSize fill _imageSize for the given width,
 * and adds the margins and borders. Draw then positions the image by alignment and paints it at
 * that stored size, so the height must be computed first. Split gives the image to one of two new
 * cells depending on whether the whole cell fits, and CreateInverseCell returns a copy without the
 * image.
 */
using System;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents the image paragraph table cell.
	/// </summary>
	public class PdfFlowTableImageCell : PdfFlowTableCell
	{
		/// <summary>
		/// The image to draw. When it is null, Draw paints no image.
		/// </summary>
		private PdfImage _imageSource;
		/// <summary>
		/// The requested image width and height. Zero means not set and negative values are
		/// rejected. Which of them are set picks the rule in CalculateImageSize.
		/// </summary>
		private double _imageWidth;
		private double _imageHeight;
		/// <summary>
		/// The size the image is drawn at, valid for the width held in _widthForImageSize.
		/// </summary>
		private PdfSize _imageSize;

		// for perfomance optimization
		private double _widthForImageSize;

		/// <summary>
		/// Represents the PdfFlowTableImageCell class constructor.
		/// </summary>
		public PdfFlowTableImageCell() : this((PdfImage)null)
		{ }

		/// <summary>
		/// Represents the PdfFlowTableImageCell class constructor.
		/// </summary>
		/// <param name="content">A PdfImage instance.</param>
		public PdfFlowTableImageCell(PdfImage content)
		{
			_imageSource = content;
			_imageSize = new PdfSize();
		}

		/// <summary>
		/// Represents the PdfFlowTableImageCell copy-constructor.
		/// </summary>
		/// <param name="source">PdfFlowTableImageCell source instance for copy.</param>
		public PdfFlowTableImageCell(PdfFlowTableImageCell source)
		{
			// Copies the image and both requested sizes; the width goes through the property,
			// which returns the same field.
			_imageSource = source._imageSource;
			_imageWidth = source.ImageWidth;
			_imageHeight = source._imageHeight;

			// styles properties copying
			Background = source.Background;

			// PdfFlowElement copying
			InnerMargins = new PdfFlowContentMargins(source.InnerMargins);
			// Borders are deep-copied only when the source has some, and only then is DrawBorders
			// copied.
			if (source.Borders != null)
			{
				Borders = new PdfFlowContentBorders(source.Borders);
				DrawBorders = source.DrawBorders;
			}
			HorizontalAlign = source.HorizontalAlign;
			// Alignment values carry over, while both Deploy flags are set to false.
			DeployHorizontalAlign = false;
			VerticalAlign = source.VerticalAlign;
			DeployVerticalAlign = false;

			// The last computed size is copied too, so a copy can be drawn at the source's size
			// before its own GetCellHeight runs.
			_imageSize = new PdfSize(source._imageSize.Width, source._imageSize.Height);
			ColSpan = source.ColSpan;
			RowSpan = source.RowSpan;
		}

		/// <summary>
		/// Gets the value indicating cell is occupy layout area.
		/// </summary>
		internal override bool OccupyLayoutArea
		{
			// PdfFlowTableRow ORs this flag over its cells, so an image cell never makes its row
			// count as occupying layout area.
			get { return false; }
		}

		/// <summary>
		/// Gets or sets the image.
		/// </summary>
		public PdfImage Content
		{
			get
			{
				return _imageSource;
			}
			set
			{
				_imageSource = value;
			}
		}

		/// <summary>
		/// Gets or sets the image width.
		/// </summary>
		public double ImageWidth
		{
			get
			{
				return _imageWidth;
			}
			set
			{
				// Zero is allowed and lets the width follow the image's aspect ratio or the free
				// space.
				if (value < 0.0) throw new ArgumentOutOfRangeException("ImageWidth");
				_imageWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the image height.
		/// </summary>
		public double ImageHeight
		{
			get
			{
				return _imageHeight;
			}
			set
			{
				if (value < 0.0) throw new ArgumentOutOfRangeException("ImageHeight");
				_imageHeight = value;
			}
		}

		private void CalculateImageSize(double width, double leftColumnBorderWidth, double rightColumnBorderWidth)
		{
			// The size is reused while the width is unchanged.
			if (width != _widthForImageSize)
			{
				_widthForImageSize = width;

				// set the image height depending on the image width
				double desiredWidth = width - InnerMargins.Left - InnerMargins.Right -
					leftColumnBorderWidth - rightColumnBorderWidth;

				// Both sizes requested: clamp the width to the free inner width and keep the
				// height as given, which can distort the image.
				if (_imageWidth > 0 && _imageHeight > 0)
				{
					_imageSize = new PdfSize(_imageWidth > desiredWidth ? desiredWidth : _imageWidth, _imageHeight);
					return;
				}

				// With no image, and not both sizes set, _imageSize keeps its previous value.
				if (_imageSource != null)
				{
					// The casts force floating-point division; a 640 by 480 image gives a ratio of
					// about 1.333.
					double imageS = (double)_imageSource.Width / (double)_imageSource.Height;

					// With 200 units free and ImageWidth 300, the width is clamped to 200 and the
					// height becomes 150.
					if (_imageWidth > 0)
					{
						_imageSize = new PdfSize(_imageWidth > desiredWidth ? desiredWidth : _imageWidth, 0);
						_imageSize.Height = _imageSize.Width / imageS;
					}
					else if (_imageHeight > 0)
					{
						// ImageHeight 180 gives a width of 240. That exceeds 200, so the size
						// drops to 200 by 150 and the ratio is kept.
						_imageSize = new PdfSize(_imageHeight * imageS, _imageHeight);
						if (_imageSize.Width > desiredWidth)
						{
							_imageSize.Width = desiredWidth;
							_imageSize.Height = _imageSize.Width / imageS;
						}
					}
					else
					{
						// No size requested: the image spans the free width, so 200 free gives 200
						// by 150.
						_imageSize = new PdfSize(desiredWidth, desiredWidth / imageS);
					}
				}
			}
		}

		/// <summary>
		/// Create clone of this cell.
		/// </summary>
		internal override PdfFlowTableCell Clone()
		{
			return new PdfFlowTableImageCell(this);
		}

		/// <summary>
		/// Creates inverse cell.
		/// </summary>
		internal override PdfFlowTableCell CreateInverseCell()
		{
			// The copy has the same styling, spans and requested sizes but no image.
			var cell = Clone() as PdfFlowTableImageCell;
			cell._imageSource = null;
			return cell;
		}

		/// <summary>
		/// The result is cached per width in the base fields. For example, an image height of 150,
		/// margins of 4 and 4, and border halves of 0.5 each give 159.
		/// </summary>
		internal override double GetCellHeight(double width)
		{
			if (widthForCellHeight != width)
			{
				widthForCellHeight = width;
				cellHeight = 0.0;

				PdfPen cellBorderTop = BorderTop;
				double cellBorderTopWidthHaLF = cellBorderTop != null ? cellBorderTop.Width / 2 : 0;
				PdfPen cellBorderRight = BorderRight;
				double cellBorderRightWidthHaLF = cellBorderRight != null ? cellBorderRight.Width / 2 : 0;
				PdfPen cellBorderBottom = BorderBottom;
				double cellBorderBottomWidthHaLF = cellBorderBottom != null ? cellBorderBottom.Width / 2 : 0;
				PdfPen cellBorderLeft = BorderLeft;
				double cellBorderLeftWidthHaLF = cellBorderLeft != null ? cellBorderLeft.Width / 2 : 0;

				// This refreshes _imageSize, which the height below and Draw both read.
				CalculateImageSize(width, cellBorderLeftWidthHaLF, cellBorderRightWidthHaLF);

				cellHeight = _imageSize.Height + InnerMargins.Top +
					InnerMargins.Bottom + cellBorderTopWidthHaLF + cellBorderBottomWidthHaLF;
			}
			return cellHeight;
		}

		internal override PdfFlowTableCell[] Split(double width, double height)
		{
			PdfFlowTableImageCell cell1 = null;
			PdfFlowTableImageCell cell2 = this;
			// If the full cell fits, the first piece keeps the image and the second is an empty
			// bordered continuation. If not, the first piece is empty and the image moves whole to
			// the second. Images are never cut.
			if (GetCellHeight(width) < height)
			{
				cell1 = new PdfFlowTableImageCell(this);
				cell1.InnerMargins.Bottom = 0;
				cell1.ColSpan = ColSpan;
				cell1.RowSpan = RowSpan;

				cell2 = new PdfFlowTableImageCell(this);
				// Setting Content to null here has the same effect as clearing the field directly.
				cell2.Content = null;
				cell2.InnerMargins.Top = 0;
				cell2.ColSpan = ColSpan;
				cell2.RowSpan = RowSpan;
				cell2.DeployBorders = true;
			}
			else
			{
				cell1 = new PdfFlowTableImageCell(this);
				cell1.Content = null;
				cell1.InnerMargins.Bottom = 0;
				cell1.ColSpan = ColSpan;
				cell1.RowSpan = RowSpan;
				cell1.DeployBorders = true;

				cell2 = new PdfFlowTableImageCell(this);
				cell2.InnerMargins.Top = 0;
				cell2.ColSpan = ColSpan;
				cell2.RowSpan = RowSpan;
			}
			return new PdfFlowTableCell[] { cell1, cell2 };
		}

		internal override void Draw(PdfGraphics gfx, int drawCellCnt, double left, double top, double width, double height)
		{
			// Background and border steps run first, so the image is painted after them.
			PreDraw(gfx, drawCellCnt, left, top, width, height);

			PdfPen cellBorderTop = BorderTop;
			double cellBorderTopWidthHaLF = cellBorderTop != null ? cellBorderTop.Width / 2 : 0;
			PdfPen cellBorderRight = BorderRight;
			double cellBorderRightWidthHaLF = cellBorderRight != null ? cellBorderRight.Width / 2 : 0;
			PdfPen cellBorderBottom = BorderBottom;
			double cellBorderBottomWidthHaLF = cellBorderBottom != null ? cellBorderBottom.Width / 2 : 0;
			PdfPen cellBorderLeft = BorderLeft;
			double cellBorderLeftWidthHaLF = cellBorderLeft != null ? cellBorderLeft.Width / 2 : 0;

			PostDraw(gfx, cellBorderTop, cellBorderRight, cellBorderBottom, cellBorderLeft,
				left, top, width, height);

			if (_imageSource != null)
			{
				// the left edge of the box
				double imageLeft = left + InnerMargins.Left + cellBorderLeftWidthHaLF;
				// the top edge of the box
				double imageTop = top + InnerMargins.Top + cellBorderTopWidthHaLF;

				// Near starts at the inner top-left. Center uses the middle of the full cell box,
				// ignoring the margins. Far aligns the image's right or bottom edge with the inner
				// edge.
				PdfGraphicAlign gA = GetHorizontalAlign(drawCellCnt);

				switch (gA)
				{
					case PdfGraphicAlign.Near:

						break;
					case PdfGraphicAlign.Center:
						imageLeft = left + width / 2 - _imageSize.Width / 2;
						break;
					case PdfGraphicAlign.Far:
						imageLeft = left + width - InnerMargins.Right - cellBorderRightWidthHaLF - _imageSize.Width;
						break;
				}

				gA = GetVerticalAlign(drawCellCnt);

				switch (gA)
				{
					case PdfGraphicAlign.Near:
						break;
					case PdfGraphicAlign.Center:
						imageTop = top + height / 2 - _imageSize.Height / 2;
						break;
					case PdfGraphicAlign.Far:
						imageTop = top + height - InnerMargins.Bottom - cellBorderBottomWidthHaLF - _imageSize.Height;
						break;
				}

				// The image is drawn at the size stored by the last CalculateImageSize run, not at
				// a size derived from the current width.
				PdfSize s = gfx.DrawImage(_imageSource, imageLeft, imageTop, _imageSize.Width, _imageSize.Height);
			}
		}
	}
}
