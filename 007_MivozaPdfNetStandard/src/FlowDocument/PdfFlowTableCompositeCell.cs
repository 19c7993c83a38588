/*
 * Acts as a table cell whose content is a list of other flow contents stacked top to bottom.
 * GetCellHeight measures that stack for a given width and caches the result. Split divides the
 * list at a height limit into a part that fits and a remainder. Draw paints the background and
 * borders through PreDraw and PostDraw, then lays out and draws each child below the previous one.
 * All three set aside the inner margins plus half the width of each border pen before giving space
 * to the children.
 */
using System;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents flow content package that stores other flow contents.
	/// </summary>
	public class PdfFlowTableCompositeCell : PdfFlowTableCell
	{
		#region Private Fields

		/// <summary>
		/// Child contents in display order; copies made by the copy constructor hold the same child
		/// objects in a new collection.
		/// </summary>
		private PdfFlowContentCollection containerCollection;

		#endregion
		#region Construction

		/// <summary>
		/// Initializes new instance of PdfFlowTableCompositeCell.
		/// </summary>
		public PdfFlowTableCompositeCell()
		{
			containerCollection = new PdfFlowContentCollection();
		}

		/// <summary>
		/// Initializes new instance of PdfFlowTableCompositeCell.
		/// </summary>
		/// <param name="source">An source object to copy.</param>
		/// <remarks>References to included child contents and editors are copied as references not references to clone objects.</remarks>
		public PdfFlowTableCompositeCell(PdfFlowTableCompositeCell source)
			: this()
		{
			Background = source.Background;
			// Margins and borders get new objects, so Split can zero a copy's top or bottom margin
			// without changing the source cell.
			InnerMargins = new PdfFlowContentMargins(source.InnerMargins);

			if (source.Borders != null)
			{
				Borders = new PdfFlowContentBorders(source.Borders);
				DrawBorders = source.DrawBorders;
			}

			HorizontalAlign = source.HorizontalAlign;
			// Alignment values are copied, but both deploy flags are set to false rather than
			// taken from the source.
			DeployHorizontalAlign = false;
			VerticalAlign = source.VerticalAlign;
			DeployVerticalAlign = false;
			ColSpan = source.ColSpan;
			RowSpan = source.RowSpan;

			for (int i = 0; i < source.containerCollection.Count; i++)
				containerCollection.Add(source.containerCollection[i]);
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// Gets collection of child blocks.
		/// </summary>
		public PdfFlowContentCollection Content
		{
			get
			{
				return containerCollection;
			}
		}

		#endregion
		#region Internal Methods

		internal override PdfFlowTableCell Clone()
		{
			return new PdfFlowTableCompositeCell(this);
		}

		/// <summary>
		/// Gives a cell with this cell's formatting and an empty child list, which Split uses for
		/// halves that it fills itself or leaves empty.
		/// </summary>
		internal override PdfFlowTableCell CreateInverseCell()
		{
			PdfFlowTableCompositeCell newCell = Clone() as PdfFlowTableCompositeCell;
			newCell.containerCollection.Clear();
			return newCell;
		}

		/// <summary>
		/// Recomputes only when the width differs from the last measured one stored in
		/// widthForCellHeight; otherwise it returns the cached cellHeight.
		/// </summary>
		internal override double GetCellHeight(double propStoreID)
		{
			if (widthForCellHeight != propStoreID)
			{
				widthForCellHeight = propStoreID;

				cellHeight = 0;
				PdfPen leftBorderPen = BorderTop;
				double leftBorderWidth = leftBorderPen == null ? 0 : leftBorderPen.Width / 2;
				PdfPen topBorderPen = BorderRight;
				double topBorderWidth = topBorderPen == null ? 0 : topBorderPen.Width / 2;
				PdfPen rightBorderPen = BorderBottom;
				double rightBorderWidth = rightBorderPen == null ? 0 : rightBorderPen.Width / 2;
				PdfPen bottomBorderPen = BorderLeft;
				double bottomBorderWidth = bottomBorderPen == null ? 0 : bottomBorderPen.Width / 2;

				// Vertical overhead is the top and bottom inner margins plus half the BorderTop
				// and BorderBottom pen widths; a null pen adds nothing.
				cellHeight = InnerMargins.Top + InnerMargins.Bottom + leftBorderWidth + rightBorderWidth;

				// Children get the width minus the left and right margins and half of each side
				// pen, e.g. 200 - 4 - 4 - 1 - 1 = 190 for 2-unit pens.
				double contentWidth = propStoreID - InnerMargins.Left - InnerMargins.Right - bottomBorderWidth - topBorderWidth;

				for (int i = 0; i < containerCollection.Count; i++)
				{
					// Each child's layout is restarted before it is measured.
					containerCollection[i].BeginLayout();
					cellHeight += containerCollection[i].GetContentHeight(contentWidth);
				}
			}

			return cellHeight;
		}

		/// <summary>
		/// Returns a pair: the part that fits in the given height (first) and the part carried over
		/// (second).
		/// </summary>
		internal override PdfFlowTableCell[] Split(double propStoreID, double keywordsList)
		{
			PdfFlowTableCompositeCell fulfilledCell = null;
			PdfFlowTableCompositeCell unfulfilledCell = this;

			PdfPen leftBorderPen = BorderTop;
			double leftBorderWidth = leftBorderPen == null ? 0 : leftBorderPen.Width / 2;
			PdfPen topBorderPen = BorderBottom;
			double topBorderWidth = topBorderPen == null ? 0 : topBorderPen.Width / 2;
			PdfPen rightBorderPen = BorderLeft;
			double rightBorderWidth = rightBorderPen == null ? 0 : rightBorderPen.Width / 2;
			PdfPen bottomBorderPen = BorderRight;
			double bottomBorderWidth = bottomBorderPen == null ? 0 : bottomBorderPen.Width / 2;

			double contentWidth = propStoreID - InnerMargins.Left - InnerMargins.Right - rightBorderWidth - bottomBorderWidth;

			// Only the top margin is subtracted here, e.g. limit 100, margin 5, 2-unit pens: 100 -
			// 5 - 1 - 1 = 93.
			double availableHeight = keywordsList - InnerMargins.Top - leftBorderWidth - topBorderWidth;
			double fulfilledHeight = 0;
			double contentHeight = 0;

			int availableContentIndex = 0;

			// Stops at the first child that would overflow; if every child fits, the index ends
			// equal to Count. With heights 40, 50, 30 and 93 available, it stops at index 2 with
			// 90 used.
			for (availableContentIndex = 0; availableContentIndex < containerCollection.Count; availableContentIndex++)
			{
				contentHeight = containerCollection[availableContentIndex].GetContentHeight(contentWidth);

				if (fulfilledHeight + contentHeight > availableHeight)
					break;

				fulfilledHeight += contentHeight;
			}

			// Margins and borders alone exceed the space, so the fitting part is an empty bordered
			// cell and the whole cell moves on.
			if (availableHeight < 0)
			{
				fulfilledCell = (PdfFlowTableCompositeCell)CreateInverseCell();
				fulfilledCell.DeployBorders = true;

				unfulfilledCell = this;
			}
			else if (availableContentIndex < containerCollection.Count)
			{
				PdfFlowContent[] splittedFlowContent = containerCollection[availableContentIndex].Split(contentWidth, availableHeight - fulfilledHeight);

				// The first child cannot place anything in the space left, so this is handled the
				// same way as having no space.
				if (splittedFlowContent[0] == null && availableContentIndex == 0)
				{
					fulfilledCell = (PdfFlowTableCompositeCell)CreateInverseCell();
					fulfilledCell.DeployBorders = true;
					unfulfilledCell = this;
				}
				else
				{
					fulfilledCell = (PdfFlowTableCompositeCell)CreateInverseCell();
					// The seam between the halves gets no margin: the upper half drops its bottom
					// margin and the lower half drops its top margin.
					fulfilledCell.InnerMargins.Bottom = 0;

					unfulfilledCell = (PdfFlowTableCompositeCell)CreateInverseCell();
					unfulfilledCell.InnerMargins.Top = 0;

					for (int j = 0; j < availableContentIndex; j++)
					{
						// Children before the split point go whole into the fitting part. The
						// split child's two pieces go one to each half, and the later children go
						// to the remainder.
						fulfilledCell.Content.Add(containerCollection[j]);
					}

					if (splittedFlowContent[0] != null)
						fulfilledCell.Content.Add(splittedFlowContent[0]);

					if (splittedFlowContent[1] != null)
						unfulfilledCell.Content.Add(splittedFlowContent[1]);

					for (int j = availableContentIndex + 1; j < containerCollection.Count; j++)
					{
						unfulfilledCell.Content.Add(containerCollection[j]);
					}
				}
			}
			else
			{
				// Everything fits. The fitting part is a full copy and the remainder is an empty
				// cell.
				fulfilledCell = (PdfFlowTableCompositeCell)Clone();
				fulfilledCell.InnerMargins.Bottom = 0;

				unfulfilledCell = (PdfFlowTableCompositeCell)CreateInverseCell();
			}

			return new PdfFlowTableCell[] { fulfilledCell, unfulfilledCell };
		}

		/// <summary>
		/// Draws at left colorLength and top filterDisposed within a cell of width childData and
		/// height windowEnabled.
		/// </summary>
		internal override void Draw(PdfGraphics propStoreID, int keywordsList, double colorLength, double filterDisposed, double childData, double windowEnabled)
		{
			PreDraw(propStoreID, keywordsList, colorLength, filterDisposed, childData, windowEnabled);

			PdfPen leftBorderPen = BorderTop;
			double leftBorderWidth = leftBorderPen == null ? 0 : leftBorderPen.Width / 2;
			PdfPen topBorderPen = BorderRight;
			double topBorderWidth = topBorderPen == null ? 0 : topBorderPen.Width / 2;
			PdfPen rightBorderPen = BorderBottom;
			double rightBorderWidth = rightBorderPen == null ? 0 : rightBorderPen.Width / 2;
			PdfPen bottomBorderPen = BorderLeft;
			double bottomBorderWidth = bottomBorderPen == null ? 0 : bottomBorderPen.Width / 2;

			double width = childData - InnerMargins.Left - InnerMargins.Right - bottomBorderWidth - topBorderWidth;
			double height = windowEnabled - InnerMargins.Top - InnerMargins.Bottom - leftBorderWidth - rightBorderWidth;

			// Pens are passed in top, right, bottom, left order.
			PostDraw(propStoreID, leftBorderPen, topBorderPen, rightBorderPen, bottomBorderPen, colorLength, filterDisposed, childData, windowEnabled);

			double contentLeftOffset = colorLength + InnerMargins.Left + bottomBorderWidth;
			double contentTop = filterDisposed + InnerMargins.Top + leftBorderWidth;
			double x;
			PdfVisualRectangle[] layoutInfoWidth;

			switch (VerticalAlign)
			{
				case PdfGraphicAlign.Center:
					// Offsets content by half the spare height, e.g. cell 100 and content 60 give
					// 20. Far uses the full 40.
					contentTop = filterDisposed + (windowEnabled - GetCellHeight(childData)) / 2 + InnerMargins.Top + leftBorderWidth;
					break;
				case PdfGraphicAlign.Far:
					contentTop = filterDisposed + windowEnabled - GetCellHeight(childData) + InnerMargins.Top + leftBorderWidth;
					break;
				default:
					break;
			}

			// x starts at 0 once before the loop. After each Layout, contentTop advances by the
			// value left in x.
			x = 0;
			layoutInfoWidth = new PdfVisualRectangle[3]
			{
				new PdfVisualRectangle(colorLength, filterDisposed, 0, 0),
				new PdfVisualRectangle(),
				new PdfVisualRectangle(),
			};

			for (int i = 0; i < containerCollection.Count; i++)
			{
				// Reset for every child because the image branch below may move it.
				contentLeftOffset = colorLength + InnerMargins.Left + bottomBorderWidth;

				containerCollection[i].BeginLayout();
				int result = containerCollection[i].Layout(contentLeftOffset, contentTop, width, height, 
					layoutInfoWidth, ref x);

				// Only image content is aligned horizontally here, using the width that Layout
				// stored in rectangle 2. Rectangles 0 and 1 then add the child's outer and inner
				// left margins to the new offset.
				if (containerCollection[i] is PdfFlowImageContent)
				{
					switch (HorizontalAlign)
					{
						case PdfGraphicAlign.Center:
							// For example, cell width 200 and image width 80 place the image 60
							// units from the cell's left edge.
							contentLeftOffset = colorLength + (childData - layoutInfoWidth[2].Width) / 2;
							break;
						case PdfGraphicAlign.Far:
							contentLeftOffset = colorLength + childData - layoutInfoWidth[2].Width;
							break;
						default:
							break;
					}

					layoutInfoWidth[0].Left = contentLeftOffset + containerCollection[i].OuterMargins.Left;
					layoutInfoWidth[1].Left = contentLeftOffset + containerCollection[i].OuterMargins.Left + containerCollection[i].InnerMargins.Left;
					layoutInfoWidth[2].Left = contentLeftOffset;
				}

				containerCollection[i].Draw(propStoreID, contentLeftOffset, contentTop, width,
							height, layoutInfoWidth);

				contentTop += x;
			}
		}
		#endregion
	}
}
