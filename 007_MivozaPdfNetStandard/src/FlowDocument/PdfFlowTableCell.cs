/*
 * Base for table cells: it holds the cell's own background, margins, spans, alignment and borders,
 * and resolves each against the row, the table or the column when the cell leaves it unset.
 * Alignment and border setters also record that a value was given, so a cell can tell an unset
 * value from an explicit default or an explicit null. Drawing is split in three steps: PreDraw
 * fills the background, the virtual Draw paints content, and PostDraw strokes the border pens the
 * caller passes in. Cloning, inverse cells, splitting and height measurement are left to derived
 * cells.
 */
using System;
using System.Linq;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents document table cell.
	/// </summary>
	public abstract class PdfFlowTableCell
	{
		/// <summary>
		/// Derived cells share these two fields for the width last used to measure the cell and the
		/// height found for it; the width starts at -1.
		/// </summary>
		protected double widthForCellHeight;
		protected double cellHeight;

		/// <summary>
		/// Set by the owning row; border, background and alignment fallbacks read the row and its
		/// table through it.
		/// </summary>
		PdfFlowTableRow row; // table row where cell is added

		PdfBrush background; //cell background if it is different from default
		PdfFlowContentMargins innerMargins;

		uint rowSpan;
		uint colSpan;

		PdfGraphicAlign horizontalAlign;
		PdfGraphicAlign verticalAlign;

		bool horizontalAlignSpecified;
		bool verticalAlignSpecified;

		PdfFlowContentBorders borders;

		bool bordersSpecified;

		/// <summary>
		/// Exposed as DeployBorders; OccupyLayoutArea reports the opposite.
		/// </summary>
		bool browserIsStarting;

		/// <summary>
		/// Initializes new instance of <see cref="PdfFlowTableCell"/> class.
		/// </summary>
		public PdfFlowTableCell()
		{
			background = null;

			innerMargins = new PdfFlowContentMargins();

			horizontalAlign = PdfGraphicAlign.Near;
			verticalAlign = PdfGraphicAlign.Near;

			widthForCellHeight = -1;
			cellHeight = 0;

			// One row and one column is the smallest span; the setters reject zero.
			rowSpan = colSpan = 1;

			browserIsStarting = false;
        }

        internal virtual bool OccupyLayoutArea
        {
			get { return !browserIsStarting; } 
        }

		/// <summary>
		/// Gets <see cref="PdfFlowTableRow">table row</see> instance where the cell is added.
		/// </summary>
		public PdfFlowTableRow Row
		{
			get { return row; }
			internal set { row = value; }
		}

		/// <summary>
		/// Gets or sets cell background. If null background of rows or columns will be used.
		/// </summary>
		public PdfBrush Background
		{
			get { return background; }
			set { background = value; }
		}

		/// <summary>
		/// Gets or sets cell inner margins.
		/// </summary>
		public PdfFlowContentMargins InnerMargins
		{
			get
			{
				return innerMargins;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(InnerMargins));

				innerMargins = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of rows that the table cell spans (rows that are joined).
		/// </summary>
		public uint RowSpan
		{
			get { return rowSpan; }
			set
			{
				if (value < 1)
					throw new ArgumentOutOfRangeException("RowSpan cannot be less than 1.");
				rowSpan = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of columns that the table cell spans (columns that are joined).
		/// </summary>
		public uint ColSpan
		{
			get { return colSpan; }
			set
			{
				if (value < 1)
					throw new ArgumentOutOfRangeException("ColSpan cannot be less than 1.");
				colSpan = value;
			}
		}

		/// <summary>
		/// Gets or sets horizontal content alignment. If not set table column horizontal alignment will be used.
		/// </summary>
		public PdfGraphicAlign HorizontalAlign
		{
			get { return horizontalAlign; }
			set 
			{ 
				horizontalAlign = value;
				// The flag makes the cell's value win over the column's, even when it is Near.
				horizontalAlignSpecified = true;
			}
		}

		/// <summary>
		/// Gets or sets vertical content alignment. If not set table column vertical alignment will be used.
		/// </summary>
		public PdfGraphicAlign VerticalAlign
		{
			get { return verticalAlign; }
			set 
			{ 
				verticalAlign = value;
				verticalAlignSpecified = true;
			}
		}

		internal bool DeployHorizontalAlign
		{
			get { return horizontalAlignSpecified; }
			set { horizontalAlignSpecified = value;}
		}

		internal bool DeployVerticalAlign
		{
			get { return verticalAlignSpecified; }
			set { verticalAlignSpecified = value;}
		}

		/// <summary>
		/// Gets or sets cell borders. If null table borders or row borders will be used.
		/// </summary>
		public PdfFlowContentBorders Borders
		{
			get { return borders; }
			set
			{
				// The flag is set even for null, so assigning null on purpose turns off the table
				// border fallback for every side.
				borders = value;
				bordersSpecified = true;
			}
		}

		internal bool DrawBorders
		{
			get { return bordersSpecified; }
			set { bordersSpecified = value;}
		}

		internal bool DeployBorders
		{
			get { return browserIsStarting; } 
			set { browserIsStarting = value;}
		}

		internal abstract PdfFlowTableCell Clone();

		internal abstract PdfFlowTableCell CreateInverseCell();

		internal abstract PdfFlowTableCell[] Split(double width, double height);

		internal virtual double GetCellHeight(double width)
		{
			return cellHeight;
		}

		internal virtual void Draw(PdfGraphics graphics, int columnIndex, double left, double top, double width, double height)
		{
			
		}

		/// <summary>
		/// Background is resolved cell, then row, then column; nothing is drawn when all three are
		/// null.
		/// </summary>
		internal void PreDraw(PdfGraphics graphics, int columnIndex, double left, double top, double width, double height)
		{
			PdfBrush cellBackground = GetBackground(columnIndex);

			if (cellBackground != null)
			{
				graphics.DrawRectangle(cellBackground, left, top, width, height);
			}
		}

		/// <summary>
		/// Takes each side's pen separately, so the caller can pass pens from neighbouring cells or
		/// the table in place of the cell's own.
		/// </summary>
		internal void PostDraw(PdfGraphics graphics, PdfPen topBorder, PdfPen rightBorder, PdfPen bottomBorder, PdfPen leftBorder, double left, double top, double width, double height)
		{
			if (topBorder != null)
			{
				// Four equal pens give a single rectangle, so the corners join without line ends.
				if (topBorder == rightBorder && rightBorder == leftBorder && leftBorder == bottomBorder)
				{
					graphics.DrawRectangle(topBorder, left, top, width, height);
					return;
				}
			}

			double rightHalfLineWidth = 0;
			if (topBorder != null)
			{
				graphics.DrawLine(topBorder, left, top, left + width, top);
				// Half the top pen width stretches the vertical sides upward, so their flat ends
				// cover the corner. A 2-point top pen gives 1.
				rightHalfLineWidth = topBorder.Width / 2;
            }

			double leftHalfLineWidth = 0;
			if(bottomBorder != null)
			{
				graphics.DrawLine(bottomBorder, left + width, top + height, left, top + height);
				leftHalfLineWidth = bottomBorder.Width / 2;
			}

			if (rightBorder != null)
			{
				double upperHalfLineWidth = rightHalfLineWidth;
				double lowerHalfLineWidth = leftHalfLineWidth;

				// Round or square caps already reach past the line end, so the extension is
				// dropped.
				if (rightBorder.LineCap != PdfLineCap.Flat)
				{
					upperHalfLineWidth = 0;
					lowerHalfLineWidth = 0;
				}

				// The right side runs from top to bottom; for a 2-point top pen and flat cap it
				// starts 1 above the cell.
				graphics.DrawLine(rightBorder, left + width, top - upperHalfLineWidth, left + width, top + height + lowerHalfLineWidth);
			}

			if (leftBorder != null)
			{
				double upperHalfLineWidth = rightHalfLineWidth;
				double lowerHalfLineWidth = leftHalfLineWidth;

				if (leftBorder.LineCap != PdfLineCap.Flat)
				{
					upperHalfLineWidth = 0;
					lowerHalfLineWidth = 0;
				}

				// The left side runs from bottom to top.
				graphics.DrawLine(leftBorder, left, top + height + lowerHalfLineWidth, left, top - upperHalfLineWidth);
			}
		}

		internal int GetColIndex()
		{
			return row.Table.GetCellColumnIndex(this);
		}

		internal PdfPen BorderTop { get
		{
			PdfPen topBorder = null;
			if (borders != null)
			{
				if (borders.Top != null)
				{
					topBorder = borders.Top;
				}
			}

			// The table border is used when Borders was never assigned, or when the cell has
			// Borders but this side is null and HasBorderTop is false; with Borders explicitly
			// null the result is null.
			if (borders == null && !bordersSpecified || borders != null && borders.Top == null && !borders.HasBorderTop)
			{
				if (row != null)
				{
					if (row.Table != null)
					{
						topBorder = row.Table.Border;
					}
				}
			}

			return topBorder;
		} }

		internal PdfPen BorderRight { get
		{
			PdfPen rightBorder = null;
			if (borders != null)
			{
				if (borders.Right != null)
				{
					rightBorder = borders.Right;
				}
			}

			// Same fallback rule as the top side, applied to the right pen.
			if (borders == null && !bordersSpecified || borders != null && borders.Right == null && !borders.HasBorderRight)
			{
				if (row != null)
				{
					if (row.Table != null)
					{
						rightBorder = row.Table.Border;
					}
				}
			}

			return rightBorder;
		} }

		internal PdfPen BorderBottom { get
		{
			PdfPen bottomBorder = null;
			if (borders != null)
			{
				if (borders.Bottom != null)
				{
					bottomBorder = borders.Bottom;
				}
			}

			// Same fallback rule as the top side, applied to the bottom pen.
			if (borders == null && !bordersSpecified || borders != null && borders.Bottom == null && !borders.HasBorderBottom)
			{
				if (row != null)
				{
					if (row.Table != null)
					{
						bottomBorder = row.Table.Border;
					}
				}
			}

			return bottomBorder;
		} }

		internal PdfPen BorderLeft { get
		{
			PdfPen leftBorder = null;
			if (borders != null)
			{
				if (borders.Left != null)
				{
					leftBorder = borders.Left;
				}
			}

			// Same fallback rule as the top side, applied to the left pen.
			if (borders == null && !bordersSpecified || borders != null && borders.Left == null && !borders.HasBorderLeft)
			{
				if (row != null)
				{
					if (row.Table != null)
					{
						leftBorder = row.Table.Border;
					}
				}
			}

			return leftBorder;
		} }

		internal PdfBrush GetBackground(int columnIndex)
		{
			PdfBrush cellBackground = background;

			if (cellBackground == null)
			{
				if (row != null)
				{
					cellBackground = row.Background;

					if (cellBackground == null)
					{
						// The column is picked by the given index; with a column span this is the
						// index the caller passes.
						cellBackground = row.Table.Columns[columnIndex].Background;
					}
				}
			}

			return cellBackground;
		}

		internal PdfGraphicAlign GetHorizontalAlign(int columnIndex)
		{
			PdfGraphicAlign alignValue = PdfGraphicAlign.Near;

			// Without a specified value, the column alignment applies; Near is returned when the
			// cell is not in a table.
			if (horizontalAlignSpecified)
			{
				alignValue = horizontalAlign;
			}
			else
			{
				if (row != null)
				{
					if (row.Table != null)
					{
						alignValue = row.Table.Columns[columnIndex].HorizontalAlign;
					}
				}
			}

			return alignValue;
		}

		internal PdfGraphicAlign GetVerticalAlign(int columnIndex) 
		{
			PdfGraphicAlign alignValue = PdfGraphicAlign.Near;

			// Follows the same order as the horizontal case: the cell's specified value, then the
			// column, then Near.
			if (verticalAlignSpecified)
			{
				alignValue = verticalAlign;
			}
			else
			{
				if (row != null)
				{
					if (row.Table != null)
					{
						alignValue = row.Table.Columns[columnIndex].VerticalAlign;
					}
				}
			}

			return alignValue;
		}
	}
}
