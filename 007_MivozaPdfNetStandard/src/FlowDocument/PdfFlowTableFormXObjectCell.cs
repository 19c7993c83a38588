/*
 * Lays out and draws a table cell whose content is a PDF form XObject, scaled to fit the cell's
 * width. GetCellHeight works out half of each border width, has CalculateFormXObjectSize store the
 * drawn size in _formXObjectSize for the given width, and adds the vertical margins and borders.
 * Draw later reads that stored size, so the height for a width must be computed before the cell is
 * drawn. Split hands the content to either the first or the second of two new cells, and Draw
 * positions the content according to the cell's alignment.
 */
using System;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents the form XObject paragraph table cell.
	/// </summary>
	public class PdfFlowTableFormXObjectCell : PdfFlowTableCell
	{
		/// <summary>
		/// The content of the cell. It is null in an inverse cell and in the empty piece of a
		/// split, and in that case Draw skips the content step.
		/// </summary>
		private PdfFormXObject _content;
		/// <summary>
		/// The requested drawing sizes. Zero means not set, and the setters reject negative values.
		/// Which of them are set decides the sizing rule in CalculateFormXObjectSize.
		/// </summary>
		private double _formXObjectWidth;
		private double _formXObjectHeight;
		/// <summary>
		/// The size that is actually drawn, computed for the width held in
		/// _widthForFormXObjectSize.
		/// </summary>
		private PdfSize _formXObjectSize;

		// for perfomance optimization
		private double _widthForFormXObjectSize;

		/// <summary>
		/// Represents the PdfFlowTableFormXObjectCell class constructor.
		/// </summary>
		public PdfFlowTableFormXObjectCell() : this((PdfFormXObject)null)
		{ }

		/// <summary>
		/// Represents the PdfFlowTableFormXObjectCell class constructor.
		/// </summary>
		/// <param name="content">A PdfFormXObject instance.</param>
		public PdfFlowTableFormXObjectCell(PdfFormXObject content)
		{
			_content = content;
			_formXObjectSize = new PdfSize();
		}

		/// <summary>
		/// Represents the PdfFlowTableFormXObject copy-constructor.
		/// </summary>
		/// <param name="source">PdfFlowTableFormXObject source instance for copy.</param>
		public PdfFlowTableFormXObjectCell(PdfFlowTableFormXObjectCell source)
		{
			// Copies the content and the requested sizes but not the computed size. That size is
			// reset below and is worked out again by the next GetCellHeight.
			_content = source._content;
			_formXObjectWidth = source._formXObjectWidth;
			_formXObjectHeight = source._formXObjectHeight;

			// styles properties copying
			Background = source.Background;

			// PdfFlowElement copying
			InnerMargins = new PdfFlowContentMargins(source.InnerMargins);
			// Borders are deep-copied only when the source has some. Otherwise the copy keeps
			// whatever borders and DrawBorders value the base constructor left.
			if (source.Borders != null)
			{
				Borders = new PdfFlowContentBorders(source.Borders);
				DrawBorders = source.DrawBorders;
			}
			HorizontalAlign = source.HorizontalAlign;
			// The alignment values carry over, but both Deploy flags are set to false whatever the
			// source had.
			DeployHorizontalAlign = false;
			VerticalAlign = source.VerticalAlign;
			DeployVerticalAlign = false;

			_formXObjectSize = new PdfSize();
			ColSpan = source.ColSpan;
			RowSpan = source.RowSpan;
		}

		/// <summary>
		/// Gets the value indicating cell is occupy layout area.
		/// </summary>
		internal override bool OccupyLayoutArea
		{
			// PdfFlowTableRow.OccupyLayoutArea ORs this flag across its cells, so this cell type
			// never makes a row report that it occupies layout area.
			get { return false; }
		}

		/// <summary>
		/// Gets or sets the form XObject.
		/// </summary>
		public PdfFormXObject Content
		{
			get
			{
				return _content;
			}
			set
			{
				_content = value;
			}
		}

		/// <summary>
		/// Gets or sets the form XObject width.
		/// </summary>
		public double FormXObjectWidth
		{
			get
			{
				return _formXObjectWidth;
			}
			set
			{
				// Zero is accepted. It means the width is taken from the content's aspect ratio or
				// from the available space.
				if (value < 0.0) throw new ArgumentOutOfRangeException("FormXObjectWidth");
				_formXObjectWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the form XObject height.
		/// </summary>
		public double FormXObjectHeight
		{
			get
			{
				return _formXObjectHeight;
			}
			set
			{
				if (value < 0.0) throw new ArgumentOutOfRangeException("FormXObjectHeight");
				_formXObjectHeight = value;
			}
		}

		private void CalculateFormXObjectSize(double width, double leftColumnBorderWidth, double rightColumnBorderWidth)
		{
			// The size is recomputed only when the width differs from the last width used;
			// otherwise the stored size is kept.
			if (width != _widthForFormXObjectSize)
			{
				_widthForFormXObjectSize = width;

				// set the form XObject height depending on the form XObject width
				double desiredWidth = width - InnerMargins.Left - InnerMargins.Right -
					leftColumnBorderWidth - rightColumnBorderWidth;

				// The available width is the cell width minus both inner margins and half of each
				// side border. With both sizes requested, the width is clamped to that space and
				// the height is kept, so the aspect ratio can change. For example, width 120,
				// margins of 5 and border halves of 0.5 leave 109, so a 150 by 40 request becomes
				// 109 by 40.
				if (_formXObjectWidth > 0 && _formXObjectHeight > 0)
				{
					_formXObjectSize = new PdfSize(_formXObjectWidth > desiredWidth ? desiredWidth : _formXObjectWidth, _formXObjectHeight);
					return;
				}

				// With no content, and not both sizes requested, nothing is assigned and the
				// previous size stays.
				if (_content != null)
				{
					// The aspect ratio is width over height; a 200 by 100 form gives 2.
					double imageS = (_content.Width) / (_content.Height);

					// Width only: clamp it to the available width, then derive the height. A
					// request of 300 with 109 available gives 109 by 54.5.
					if (_formXObjectWidth > 0)
					{
						_formXObjectSize = new PdfSize(_formXObjectWidth > desiredWidth ? desiredWidth : _formXObjectWidth, 0);
						_formXObjectSize.Height = _formXObjectSize.Width / imageS;
					}
					else if (_formXObjectHeight > 0)
					{
						// Height only: derive the width from it. If that width overflows the
						// available space, shrink to the available width and derive the height
						// again. Height 80 gives 160 wide, which is cut to 109 by 54.5.
						_formXObjectSize = new PdfSize(_formXObjectHeight * imageS, _formXObjectHeight);
						if (_formXObjectSize.Width > desiredWidth)
						{
							_formXObjectSize.Width = desiredWidth;
							_formXObjectSize.Height = _formXObjectSize.Width / imageS;
						}
					}
					else
					{
						// Neither size requested: fill the available width, giving 109 by 54.5 for
						// a ratio of 2.
						_formXObjectSize = new PdfSize(desiredWidth, desiredWidth / imageS);
					}
				}
			}
		}

		/// <summary>
		/// Create clone of this cell.
		/// </summary>
		internal override PdfFlowTableCell Clone()
		{
			return new PdfFlowTableFormXObjectCell(this);
		}

		/// <summary>
		/// Creates inverse cell.
		/// </summary>
		internal override PdfFlowTableCell CreateInverseCell()
		{
			// The copy keeps the styling, spans and requested sizes but drops the content.
			var cell = Clone() as PdfFlowTableFormXObjectCell;
			cell._content = null;
			return cell;
		}

		/// <summary>
		/// The result is cached per width in the base fields widthForCellHeight and cellHeight. It
		/// is the drawn height plus the top and bottom margins and half of each horizontal border,
		/// e.g. 54.5 + 5 + 5 + 0.5 + 0.5 = 65.5.
		/// </summary>
		internal override double GetCellHeight(double width)
		{
			if (widthForCellHeight != width)
			{
				widthForCellHeight = width;
				cellHeight = 0.0;

				PdfPen cellBorderTop = BorderTop;
				// Only half of each border pen's width is counted inside the cell, and a missing
				// border counts as 0.
				double cellBorderTopWidthHaLF = cellBorderTop != null ? cellBorderTop.Width / 2 : 0;
				PdfPen cellBorderRight = BorderRight;
				double cellBorderRightWidthHaLF = cellBorderRight != null ? cellBorderRight.Width / 2 : 0;
				PdfPen cellBorderBottom = BorderBottom;
				double cellBorderBottomWidthHaLF = cellBorderBottom != null ? cellBorderBottom.Width / 2 : 0;
				PdfPen cellBorderLeft = BorderLeft;
				double cellBorderLeftWidthHaLF = cellBorderLeft != null ? cellBorderLeft.Width / 2 : 0;

				// This call must come before the sum below, because it refreshes _formXObjectSize.
				CalculateFormXObjectSize(width, cellBorderLeftWidthHaLF, cellBorderRightWidthHaLF);

				cellHeight = _formXObjectSize.Height + InnerMargins.Top +
					InnerMargins.Bottom + cellBorderTopWidthHaLF + cellBorderBottomWidthHaLF;
			}
			return cellHeight;
		}

		internal override PdfFlowTableCell[] Split(double width, double height)
		{
			PdfFlowTableFormXObjectCell cell1 = null;
			PdfFlowTableFormXObjectCell cell2 = this;
			// If the whole cell fits in the remaining height, the first piece takes the content
			// and the second is an empty continuation. Otherwise the first piece is empty and the
			// content moves to the second. In both cases the margins at the cut are set to 0.
			if (GetCellHeight(width) < height)
			{
				cell1 = new PdfFlowTableFormXObjectCell(this);
				cell1.InnerMargins.Bottom = 0;
				cell1.ColSpan = ColSpan;
				cell1.RowSpan = RowSpan;

				cell2 = new PdfFlowTableFormXObjectCell(this);
				cell2._content = null;
				cell2.InnerMargins.Top = 0;
				cell2.ColSpan = ColSpan;
				cell2.RowSpan = RowSpan;
				// Only the empty piece gets DeployBorders set.
				cell2.DeployBorders = true;
			}
			else
			{
				cell1 = new PdfFlowTableFormXObjectCell(this);
				cell1._content = null;
				cell1.InnerMargins.Bottom = 0;
				cell1.ColSpan = ColSpan;
				cell1.RowSpan = RowSpan;
				cell1.DeployBorders = true;

				cell2 = new PdfFlowTableFormXObjectCell(this);
				cell2.InnerMargins.Top = 0;
				cell2.ColSpan = ColSpan;
				cell2.RowSpan = RowSpan;
			}
			return new PdfFlowTableCell[] { cell1, cell2 };
		}

		internal override void Draw(PdfGraphics gfx, int drawCellCnt, double left, double top, double width, double height)
		{
			// The base pre- and post-draw steps run before the content, so the content is drawn
			// after whatever they paint.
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

			if (_content != null)
			{
				// the left edge of the box
				double imageLeft = left + InnerMargins.Left + cellBorderLeftWidthHaLF;
				// the top edge of the box
				double imageTop = top + InnerMargins.Top + cellBorderTopWidthHaLF;

				// Near keeps the inner top-left start. Center centers on the full cell width and
				// ignores the margins. Far puts the right edge at the inner right edge.
				PdfGraphicAlign gA = GetHorizontalAlign(drawCellCnt);

				switch (gA)
				{
					case PdfGraphicAlign.Near:

						break;
					case PdfGraphicAlign.Center:
						imageLeft = left + (width) / 2 - _formXObjectSize.Width / 2;
						break;
					case PdfGraphicAlign.Far:
						imageLeft = left + width - InnerMargins.Right - cellBorderRightWidthHaLF - _formXObjectSize.Width;
						break;
				}

				gA = GetVerticalAlign(drawCellCnt);

				switch (gA)
				{
					case PdfGraphicAlign.Near:
						break;
					case PdfGraphicAlign.Center:
						imageTop = top + height / 2 - _formXObjectSize.Height / 2;
						break;
					case PdfGraphicAlign.Far:
						imageTop = top + height - InnerMargins.Bottom - cellBorderBottomWidthHaLF - _formXObjectSize.Height;
						break;
				}

				// The content is drawn at the size stored by the last GetCellHeight call for this
				// cell.
				gfx.DrawFormXObject(_content, imageLeft, imageTop,
					_formXObjectSize.Width, _formXObjectSize.Height);
			}
		}
	}
}
