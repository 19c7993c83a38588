/*
 * Lays out, splits and draws a table cell holding plain text in a single font and brush. One-line
 * text is one font size tall plus the margins and half of each border. For multiline text,
 * PdfTextEngine measures the wrapped height within the inner width. Split uses
 * PdfTextEngine.GetStringInBox to cut multiline text where the available height ends and carries
 * the rest into a second cell; single-line text moves whole. Draw builds appearance and layout
 * options from the alignment and margins and passes them to PdfGraphics.DrawString.
 */
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents the text paragraph table cell.
	/// </summary>
	public class PdfFlowTableStringCell : PdfFlowTableCell
	{
		/// <summary>
		/// The cell's text. When it is null or empty, GetCellHeight falls back to the base height;
		/// only null skips the drawing step.
		/// </summary>
		private string _content;

		/// <summary>
		/// Chooses between wrapped measuring, cutting and drawing of the text and a single line
		/// that is one font size tall.
		/// </summary>
		private bool _multiline;
		/// <summary>
		/// Passed to the text engine when multiline text is measured, cut and drawn.
		/// </summary>
		private bool _forceLongWordsWrap;

		// for text color
		private PdfBrush _color;

		// for text
		private PdfFont _font;

		/// <summary>
		/// Represents the PdfFlowTableStringCell class constructor.
		/// </summary>
		public PdfFlowTableStringCell() : this("")
		{ }

		/// <summary>
		/// Represents the PdfFlowTableStringCell class constructor.
		/// </summary>
		/// <param name="content">A string.</param>
		public PdfFlowTableStringCell(string content) : this(content, false)
		{ }

		/// <summary>
		/// Represents the PdfFlowTableStringCell class constructor.
		/// </summary>
		/// <param name="content">A string</param>
		/// <param name="multiline">A bool.</param>
		public PdfFlowTableStringCell(string content, bool multiline)
		{
			// The parameterless constructor passes an empty string, so a new cell never starts
			// with null content. Every new cell gets 10-point Helvetica and a black brush.
			_content = content;
			_multiline = multiline;

			// initialize default text font and color
			_font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
			_color = new PdfBrush(PdfRgbColor.Black);
		}

		/// <summary>
		/// Represents the PdfFlowTableStringCell copy-constructor.
		/// </summary>
		/// <param name="source">PdfFlowTableStringCell source instance for copy.</param>
		public PdfFlowTableStringCell(PdfFlowTableStringCell source)
		{
			// Copies the text, both wrapping flags, the brush and the font, then the shared
			// styling below.
			_content = source._content;
			_multiline = source._multiline;
			_forceLongWordsWrap = source._forceLongWordsWrap;

			// styles properties copying
			Background = source.Background;
			_color = source._color;
			_font = source._font;

			// PdfFlowElement copying
			InnerMargins = new PdfFlowContentMargins(source.InnerMargins);
			// Borders and DrawBorders are taken only from a source that has borders.
			if (source.Borders != null)
			{
				Borders = new PdfFlowContentBorders(source.Borders);
				DrawBorders = source.DrawBorders;
			}
			HorizontalAlign = source.HorizontalAlign;
			// The alignments are copied with their Deploy flags set to false.
			DeployHorizontalAlign = false;
			VerticalAlign = source.VerticalAlign;
			DeployVerticalAlign = false;

			ColSpan = source.ColSpan;
			RowSpan = source.RowSpan;
		}

		/// <summary>
		/// Gets or sets the cell content.
		/// </summary>
		public string Content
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
		/// Gets or sets the value indicating whether text will be drawn multiline.
		/// </summary>
		public bool Multiline
		{
			get
			{
				return _multiline;
			}
			set
			{
				_multiline = value;
			}
		}

		/// <summary>
		/// Gets or sets the value indicating whether long words should wrap.
		/// </summary>
		public bool ForceLongWordsWrap
		{
			get
			{
				return _forceLongWordsWrap;
			}
			set
			{
				_forceLongWordsWrap = value;
			}
		}

		/// <summary>
		/// Gets or sets the text color.
		/// </summary>
		public PdfBrush Color
		{
			get
			{
				return _color;
			}
			set
			{
				_color = value;
			}
		}

		/// <summary>
		/// Gets or sets the text font.
		/// </summary>
		public PdfFont Font
		{
			get
			{
				return _font;
			}
			set
			{
				_font = value;
			}
		}

		/// <summary>
		/// Create clone of this cell.
		/// </summary>
		internal override PdfFlowTableCell Clone()
		{
			return new PdfFlowTableStringCell(this);
		}

		/// <summary>
		/// Creates inverse cell.
		/// </summary>
		internal override PdfFlowTableCell CreateInverseCell()
		{
			var cell = Clone() as PdfFlowTableStringCell;
			// The text is emptied rather than set to null, so GetCellHeight uses the base height
			// while Draw still passes an empty string to DrawString.
			cell._content = "";
			return cell;
		}

		/// <summary>
		/// The result is cached per width in the base fields widthForCellHeight and cellHeight, so
		/// a repeated width returns the stored value.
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

				// determine the height of the cell
				if (!string.IsNullOrEmpty(_content) && _font != null)
				{
					// calculate box height
					cellHeight = InnerMargins.Top + InnerMargins.Bottom +
						cellBorderTopWidthHaLF + cellBorderBottomWidthHaLF;

					// Multiline text is measured at the inner width, that is, the width less both
					// margins and both side border halves. Single-line text uses the font size, so
					// margins of 2 and 2, border halves of 0.5 and 0.5 and a 10-point font give
					// 15.
					if (_multiline)
					{
						// calculate the box height from the text lines and the internal paddings
						cellHeight += PdfTextEngine.GetStringHeight(_content, _font, width - InnerMargins.Left
							- InnerMargins.Right - cellBorderLeftWidthHaLF - cellBorderRightWidthHaLF, _forceLongWordsWrap);
					}
					else
					{
						// One line counts as exactly the font size, with no extra line spacing.
						cellHeight += _font.Size;
					}
				}
				else
				{
					// A cell without text or without a font takes the base class height for this
					// width.
					cellHeight = base.GetCellHeight(width);
				}
			}
			return cellHeight;
		}

		internal override PdfFlowTableCell[] Split(double width, double height)
		{
			PdfFlowTableStringCell cell1 = null;
			PdfFlowTableStringCell cell2 = this;
			// Only multiline text is cut. The box is the inner width and the height left after the
			// top margin and the top border half. No bottom margin is taken off, which matches the
			// first piece, whose bottom margin is set to 0.
			if (_multiline)
			{
				PdfPen cellBorderTop = BorderTop;
				double cellBorderTopWidthHaLF = cellBorderTop != null ? cellBorderTop.Width / 2 : 0;
				PdfPen cellBorderLeft = BorderLeft;
				double cellBorderLeftWidthHaLF = cellBorderLeft != null ? cellBorderLeft.Width / 2 : 0;
				PdfPen cellBorderRight = BorderRight;
				double cellBorderRightWidthHaLF = cellBorderRight != null ? cellBorderRight.Width / 2 : 0;
				string text = PdfTextEngine.GetStringInBox(_content, _font, width - InnerMargins.Left - InnerMargins.Right -
					cellBorderLeftWidthHaLF - cellBorderRightWidthHaLF, height - InnerMargins.Top -
					cellBorderTopWidthHaLF, _forceLongWordsWrap);

				// When some text fits, the first piece keeps that text and the second piece gets
				// the rest.
				if (text != "")
				{
					cell1 = new PdfFlowTableStringCell(this);
					cell1.Content = text;
					cell1.InnerMargins.Bottom = 0;
					cell1.ColSpan = ColSpan;
					cell1.RowSpan = RowSpan;

					cell2 = new PdfFlowTableStringCell(this);
					// This relies on the returned text being a prefix of _content: if 40
					// characters fit, the second piece starts at index 40.
					cell2.Content = _content.Substring(text.Length);
					cell2.InnerMargins.Top = 0;
					cell2.ColSpan = ColSpan;
					cell2.RowSpan = RowSpan;
				}
				else
				{
					// When nothing fits, the first piece is an empty bordered stub and the whole
					// text moves to the second piece.
					cell1 = new PdfFlowTableStringCell(this);
					cell1.Content = "";
					cell1.InnerMargins.Bottom = 0;
					cell1.ColSpan = ColSpan;
					cell1.RowSpan = RowSpan;
					cell1.DeployBorders = true;

					cell2 = new PdfFlowTableStringCell(this);
					cell2.InnerMargins.Top = 0;
					cell2.ColSpan = ColSpan;
					cell2.RowSpan = RowSpan;
				}
			}
			else if (GetCellHeight(width) < height)
			{
				// A single-line cell shorter than the space stays whole in the first piece, and
				// the second piece is an empty bordered continuation.
				cell1 = new PdfFlowTableStringCell(this);
				cell1.InnerMargins.Bottom = 0;
				cell1.ColSpan = ColSpan;
				cell1.RowSpan = RowSpan;

				cell2 = new PdfFlowTableStringCell(this);
				cell2.Content = "";
				cell2.InnerMargins.Top = 0;
				cell2.ColSpan = ColSpan;
				cell2.RowSpan = RowSpan;
				cell2.DeployBorders = true;
			}
			else
			{
				// Otherwise the single line moves whole to the second piece, and the first piece
				// is left empty with borders.
				cell1 = new PdfFlowTableStringCell(this);
				cell1.Content = "";
				cell1.InnerMargins.Bottom = 0;
				cell1.ColSpan = ColSpan;
				cell1.RowSpan = RowSpan;
				cell1.DeployBorders = true;

				cell2 = new PdfFlowTableStringCell(this);
				cell2.InnerMargins.Top = 0;
				cell2.ColSpan = ColSpan;
				cell2.RowSpan = RowSpan;
			}
			return new PdfFlowTableCell[] { cell1, cell2 };
		}

		internal override void Draw(PdfGraphics gfx, int drawCellCnt, double left, double top, double width, double height)
		{
			// Background and borders are handled before the text, so the text is drawn after them.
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

			// print text
			if (_content != null && _font != null && _color != null)
			{
				// A null text, font or brush skips the text; an empty string still goes to
				// DrawString.
				PdfStringAppearanceOptions stringFormat = new PdfStringAppearanceOptions();
				stringFormat.Brush = _color;
				stringFormat.Font = _font;

				PdfStringLayoutOptions pdfStringLayoutOptions = new PdfStringLayoutOptions();
				// The start point is the inner top-left corner. It is used as is for Near
				// alignment and for all multiline text.
				pdfStringLayoutOptions.X = left + InnerMargins.Left + cellBorderLeftWidthHaLF;
				pdfStringLayoutOptions.Y = top + InnerMargins.Top + cellBorderTopWidthHaLF;

				PdfGraphicAlign gA = GetHorizontalAlign(drawCellCnt);

				switch (gA)
				{
					case PdfGraphicAlign.Near:
						pdfStringLayoutOptions.HorizontalAlign = PdfStringHorizontalAlign.Left;
						break;
					case PdfGraphicAlign.Center:
						pdfStringLayoutOptions.HorizontalAlign = PdfStringHorizontalAlign.Center;

						// For one-line text, X becomes the anchor the string is centered on, the
						// middle of the full cell width. Multiline text keeps the left edge and is
						// centered within the Width set below.
						if (!_multiline)
						{
							pdfStringLayoutOptions.X = left + width / 2;
						}
						break;
					case PdfGraphicAlign.Far:
						pdfStringLayoutOptions.HorizontalAlign = PdfStringHorizontalAlign.Right;

						// One-line text is anchored at the inner right edge, and its right end
						// aligns there.
						if (!_multiline)
						{
							pdfStringLayoutOptions.X = left + width - InnerMargins.Right - cellBorderRightWidthHaLF;
						}
						break;
				}

				gA = GetVerticalAlign(drawCellCnt);

				switch (gA)
				{
					case PdfGraphicAlign.Near:
						pdfStringLayoutOptions.VerticalAlign = PdfStringVerticalAlign.Top;
						break;
					case PdfGraphicAlign.Center:
						pdfStringLayoutOptions.VerticalAlign = PdfStringVerticalAlign.Middle;

						if (!_multiline)
						{
							// For one-line text, Y becomes the vertical middle of the whole cell,
							// ignoring the margins.
							pdfStringLayoutOptions.Y = top + height / 2;
						}
						break;
					case PdfGraphicAlign.Far:
						pdfStringLayoutOptions.VerticalAlign = PdfStringVerticalAlign.Bottom;

						if (!_multiline)
						{
							// One-line text is anchored at the inner bottom edge, above the bottom
							// margin and the border half.
							pdfStringLayoutOptions.Y = top + height - InnerMargins.Bottom - cellBorderBottomWidthHaLF;
						}
						break;
				}

				// Multiline text gets the inner box so the engine can wrap and align inside it.
				// Single-line text gets no box here and is aligned around the X and Y anchor set
				// above.
				if (_multiline)
				{
					pdfStringLayoutOptions.Width = width - InnerMargins.Left - InnerMargins.Right - cellBorderLeftWidthHaLF - cellBorderRightWidthHaLF;
					pdfStringLayoutOptions.Height = height - InnerMargins.Top - InnerMargins.Bottom - cellBorderTopWidthHaLF - cellBorderBottomWidthHaLF;
					pdfStringLayoutOptions.ForceLongWordsWrap = _forceLongWordsWrap;
				}

				gfx.DrawString(_content, stringFormat, pdfStringLayoutOptions);
			}
		}
	}
}
