/*
 * Lays out a grid of cells as flowing PDF content that can be broken across successive layout
 * areas, with optional header rows repeated at the top of each part. BeginLayout resets state and
 * builds a working row list and a per-position map recording which grid positions hold their own
 * cell, are covered by a spanned cell, or start one; it must run before Layout and Draw. Each
 * Layout call resumes after the last row placed, computes column widths and row heights, places as
 * many rows as fit, and may cut a row or row-spanning cells at the boundary. Draw paints the part
 * just laid out from the same shared state, and Split turns a partial layout into two separate
 * tables.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Table content holding columns, body rows and a separate header table, whose layout can
    /// continue over several areas.
    /// </summary>
    public class PdfFlowTableContent : PdfFlowContent
    {
        #region Private Members
        /// <summary>
        /// Shared by reference with the header table, so both always lay out against the same
        /// column settings.
        /// </summary>
        private PdfFlowTableColumn[] columns;
        /// <summary>
        /// A second table holding the header rows; it is null on a header table itself.
        /// </summary>
        private PdfFlowTableContent headerRows;
        private PdfFlowTableRowCollection rows;
        private double minRowHeight;
        private PdfFlowTableCell defaultCell;
        private PdfPen border;
        /// <summary>
        /// Spanned cells keyed by the cell object, giving each one's origin and extent in rowMap
        /// coordinates.
        /// </summary>
        private Dictionary<PdfFlowTableCell, SpannedCellInfo> collisionMap;
        /// <summary>
        /// Working row list for the current layout; Layout inserts split halves here, and rowYs and
        /// cellToPos stay index-aligned with it.
        /// </summary>
        private PdfFlowTableRowCollection rowMap;
        /// <summary>
        /// Height of each row in rowMap, indexed like rowMap.
        /// </summary>
        private double[] rowYs;
        /// <summary>
        /// Computed width of each column, filled by CalculateColumnWidths.
        /// </summary>
        private double[] colXs;
        /// <summary>
        /// First and last rowMap indexes placed by the latest Layout call, which Draw then paints.
        /// </summary>
        private int firstRowIndex;
        private int lastRowIndex;
        /// <summary>
        /// Number of parts placed since BeginLayout; zero means the next part is the first and gets
        /// top margins.
        /// </summary>
        private int layoutCount;
        /// <summary>
        /// Number of consecutive Layout calls that placed no row; reset to zero whenever a part is
        /// placed.
        /// </summary>
        private int previousNotFittedRowCount;
        /// <summary>
        /// One byte per row and column: 0 for a position holding its own cell, 1 for a position
        /// covered by a span, 2 for the position where a span starts.
        /// </summary>
        private List<byte[]> cellToPos;
        #endregion Private Members

        #region Construction & Destruction
        /// <summary>
        /// Shared setup for all constructors; the default cell is a string cell whose inner margins
        /// are built from the value 1, and CreateCell copies its style.
        /// </summary>
        protected PdfFlowTableContent() : base()
        {
            rows = new PdfFlowTableRowCollection(this);
            collisionMap = new Dictionary<PdfFlowTableCell, SpannedCellInfo>();
            defaultCell = new PdfFlowTableStringCell();
            defaultCell.InnerMargins = new PdfFlowContentMargins(1d);
            layoutCount = 0;
            previousNotFittedRowCount = 0;
        }

        /// <summary>
        /// Builds columnCount equal percentage columns; for example 4 columns each get Width 25,
        /// relative to the table, so each later receives a quarter of the available width. Zero or
        /// negative counts throw.
        /// </summary>
        public PdfFlowTableContent(int columnCount) : this()
        {
            if (columnCount <= 0)
                throw new ArgumentOutOfRangeException("columnCount");

            columns = new PdfFlowTableColumn[columnCount];
            for (int i = 0; i < columnCount; i++)
            {
                columns[i] = new PdfFlowTableColumn();
                columns[i].Width = 100d / columnCount;
                columns[i].WidthIsRelativeToTable = true;
            }
            colXs = new double[columnCount];
            // The header table is built through the private constructor with isHeaderRows true, so
            // it shares this columns array and gets no header table of its own.
            headerRows = new PdfFlowTableContent(columns, true);
        }

        public PdfFlowTableContent(PdfFlowTableColumn[] columns) : this(columns, false)
        {
        }

        /// <summary>
        /// Validates the array and every element before storing it; the array itself is kept by
        /// reference, so later changes to it affect this table and its header.
        /// </summary>
        private PdfFlowTableContent(PdfFlowTableColumn[] columns, bool isHeaderRows) : this()
        {
            if (columns == null)
                throw new ArgumentNullException("columns");

            if (columns.Length == 0)
                throw new ArgumentOutOfRangeException("columns.Length");

            for (int i = 0; i < columns.Length; i++)
            {
                if (columns[i] == null)
                    throw new ArgumentNullException("columns[" + i + "]");
            }
            this.columns = columns;
            colXs = new double[columns.Length];

            if (!isHeaderRows)
                headerRows = new PdfFlowTableContent(columns, true);
        }
        #endregion Construction & Destruction

        #region Public Properties

        public PdfFlowTableColumn[] Columns
        {
            get { return columns; }
            internal set { columns = value; }
        }

        /// <summary>
        /// Returns the widths computed by the latest CalculateColumnWidths call, not the configured
        /// Width values.
        /// </summary>
        internal double[] ColumnWidths
        {
            get { return colXs; }
        }

        /// <summary>
        /// Header rows are stored in the separate header table, so rows added here go to that
        /// table.
        /// </summary>
        public PdfFlowTableRowCollection HeaderRows
        {
            get { return headerRows.Rows; }
        }

        public PdfFlowTableRowCollection Rows
        {
            get { return rows; }
        }

        public double MinRowHeight
        {
            get { return minRowHeight; }
            // Negative values throw; the value is passed on to both tables that Split creates.
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("MinRowHeight");

                minRowHeight = value;
            }
        }

        public PdfFlowTableCell DefaultCell
        {
            get { return defaultCell; }
            set { defaultCell = value; }
        }

        public PdfPen Border
        {
            get { return border; }
            set { border = value; }
        }
        #endregion Public Properties

        #region Public methods
        /// <summary>
        /// Makes a new cell styled like DefaultCell. The default's concrete type decides which kind
        /// of cell is built, and cellContent replaces the content only when it suits that kind: any
        /// non-null object for string cells through ToString, a PdfImage for image cells, a
        /// PdfFormXObject for form cells. For string cells, a null cellContent leaves the default's
        /// Content in place.
        /// </summary>
        public PdfFlowTableCell CreateCell(object cellContent)
        {
            if (defaultCell == null)
                throw new NullReferenceException("A new cell cannot be created when DefaultCell is null.");

            PdfFlowTableCell newCell = null;

            PdfFlowTableStringCell strCell = defaultCell as PdfFlowTableStringCell;

            if (strCell != null)
            {
                PdfFlowTableStringCell stringCell = new PdfFlowTableStringCell();
                stringCell.Background = strCell.Background;
                stringCell.Color = strCell.Color;
                stringCell.Content = strCell.Content;
                stringCell.Font = strCell.Font;
                stringCell.HorizontalAlign = strCell.HorizontalAlign;
                stringCell.DeployHorizontalAlign = strCell.DeployHorizontalAlign;
                stringCell.VerticalAlign = strCell.VerticalAlign;
                stringCell.DeployVerticalAlign = strCell.DeployVerticalAlign;
                // Margins are copied into a new object, so changing the new cell's margins does
                // not alter the default cell's.
                stringCell.InnerMargins = new PdfFlowContentMargins(strCell.InnerMargins);
                stringCell.Multiline = strCell.Multiline;

                if (cellContent != null)
                    stringCell.Content = cellContent.ToString();

                newCell = stringCell;
            }
            else
            {
                PdfFlowTableImageCell imageCell = defaultCell as PdfFlowTableImageCell;

                if (imageCell != null)
                {
                    PdfFlowTableImageCell nImageCell = new PdfFlowTableImageCell(imageCell);

                    PdfImage image = cellContent as PdfImage;

                    if (image != null)
                        nImageCell.Content = image;

                    newCell = nImageCell;
                }
                else
                {
                    PdfFlowTableFormXObjectCell formXObjectCell = defaultCell as PdfFlowTableFormXObjectCell;

                    if (formXObjectCell != null)
                    {
                        PdfFlowTableFormXObjectCell nFormXObjectCell = new PdfFlowTableFormXObjectCell(formXObjectCell);

                        PdfFormXObject formXObject = cellContent as PdfFormXObject;

                        if (formXObject != null)
                            nFormXObjectCell.Content = formXObject;

                        newCell = nFormXObjectCell;
                    }
                }
            }

            // Borders are copied side by side into a fresh borders object, so the new cell can
            // change which sides it has without touching DefaultCell's borders.
            if (defaultCell.Borders != null)
            {
                newCell.Borders = new PdfFlowContentBorders();
                newCell.Borders.Top = defaultCell.Borders.Top;
                newCell.Borders.HasBorderTop = defaultCell.Borders.HasBorderTop;
                newCell.Borders.Bottom = defaultCell.Borders.Bottom;
                newCell.Borders.HasBorderBottom = defaultCell.Borders.HasBorderBottom;
                newCell.Borders.Left = defaultCell.Borders.Left;
                newCell.Borders.HasBorderLeft = defaultCell.Borders.HasBorderLeft;
                newCell.Borders.Right = defaultCell.Borders.Right;
                newCell.Borders.HasBorderRight = defaultCell.Borders.HasBorderRight;
            }

            return newCell;
        }

        /// <summary>
        /// Measures the full table height for a width by running a layout with a practically
        /// unbounded height and taking the outer rectangle's height. The result is cached per width
        /// in the base fields, so repeated calls with the same width skip the layout. Because it
        /// calls BeginLayout, it resets any layout in progress on this table.
        /// </summary>
        public override double GetContentHeight(double width)
        {
            if (this.widthForContentHeight != width)
            {
                this.widthForContentHeight = width;

                double width0 = 0;
                PdfVisualRectangle[] layoutRectangles = new PdfVisualRectangle[] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };
                BeginLayout();
                Layout(0, 0, width, 999999999, layoutRectangles, ref width0);
                this.contentHeight = layoutRectangles[2].Height;
            }
            return this.contentHeight;
        }

        /// <summary>
        /// Lays the table into the given area and turns the outcome into a pair: -1 gives (null,
        /// this) when no row fits, 1 gives (this, null) when everything fits, and 0 builds two new
        /// tables holding the rows placed and the rows left over.
        /// </summary>
        internal override PdfFlowContent[] Split(double availableWidth, double availableHeight)
        {
            PdfFlowContent[] result = new PdfFlowContent[2];

            double w = 0;
            PdfVisualRectangle[] layoutRectangles = new PdfVisualRectangle[] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };
            BeginLayout();
            int res = Layout(0, 0, availableWidth, availableHeight, layoutRectangles, ref w);
            if (res == -1)
            {
                result[0] = null;
                result[1] = this;
            }
            else if (res == 0)
            {
                // partial content

                // first
                PdfFlowTableContent firstTableContent = new PdfFlowTableContent(columns);
                // The first part copies this table's default cell, background, border pen and
                // minimum row height.
                firstTableContent.DefaultCell = defaultCell;
                firstTableContent.Background = this.Background;
                firstTableContent.Border = border;
                firstTableContent.MinRowHeight = this.MinRowHeight;

                // Margins are copied into new objects before their bottom is zeroed, so this
                // table's margins stay as they were; the first part ends without bottom spacing
                // because the table continues.
                if (OuterMargins != null)
                {
                    firstTableContent.OuterMargins = new PdfFlowContentMargins(OuterMargins);
                    firstTableContent.OuterMargins.Bottom = 0;
                }

                if (InnerMargins != null)
                {
                    firstTableContent.InnerMargins = new PdfFlowContentMargins(InnerMargins);
                    firstTableContent.InnerMargins.Bottom = 0;
                }

                // Rows come from rowMap rather than Rows, so a row that Layout cut in two gives
                // its first half to this table and its second half to the next; each row is
                // cloned.
                for (int i = 0; i <= this.lastRowIndex; i++)
                {
                    firstTableContent.Rows.Add(this.rowMap[i].Clone());
                }

                // second
                PdfFlowTableContent secondTableContent = new PdfFlowTableContent(columns);
                secondTableContent.DefaultCell = defaultCell;
                secondTableContent.Background = this.Background;
                secondTableContent.Border = border;
                secondTableContent.MinRowHeight = this.MinRowHeight;
                // The second part keeps the bottom margins but drops the top ones, so it continues
                // without leading space.
                if (OuterMargins != null)
                {
                    secondTableContent.OuterMargins = new PdfFlowContentMargins(OuterMargins);
                    secondTableContent.OuterMargins.Top = 0;
                }

                if (InnerMargins != null)
                {
                    secondTableContent.InnerMargins = new PdfFlowContentMargins(InnerMargins);
                    secondTableContent.InnerMargins.Top = 0;
                }

                // Every row after the last one placed, including an inserted second half, goes to
                // the remainder table.
                for (int i = this.lastRowIndex + 1; i < this.rowMap.Count; i++)
                {
                    secondTableContent.Rows.Add(this.rowMap[i].Clone());
                }

                result[0] = firstTableContent;
                result[1] = secondTableContent;
            }
            else
            {
                result[0] = this;
                result[1] = null;
            }
            return result;
        }

        /// <summary>
        /// Resets all per-layout state so the next Layout starts at row 0. lastRowIndex is set to
        /// -1 so firstRowIndex becomes 0, the part counter is cleared, and row heights start from
        /// each row's MinHeight. If the header table has rows, it first takes this table's
        /// background and border pen and is reset too.
        /// </summary>
        internal override void BeginLayout()
        {
            if (headerRows != null)
            {
                if (headerRows.Rows.Count > 0)
                {
                    this.headerRows.Background = this.Background;
                    this.headerRows.Border = border;
                    this.headerRows.BeginLayout();
                }
            }

            this.layoutCount = 0;
            this.firstRowIndex = 0;
            this.lastRowIndex = -1;

            rowYs = new double[rows.Count];
            for (int i = 0; i < rowYs.Length; i++)
                rowYs[i] = rows[i].MinHeight;

            // Rebuilt from Rows on every BeginLayout, so split halves inserted by an earlier
            // layout are not carried over into rowMap.
            rowMap = new PdfFlowTableRowCollection(this);

            for (int i = 0; i < rows.Count; i++)
            {
                rowMap.Add(rows[i]);
            }

            // Rebuilds the span map and position codes from Rows, replacing any spans that an
            // earlier layout cut.
            FillCellMapping();
        }
        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Places the next run of rows into an area of layoutWidth by layoutHeight at (x, y) and
        /// fills controlData with three rectangles: [0] the rows inside both margins, [1] inside
        /// the outer margins only, used for the background, and [2] the whole area including
        /// margins. Returns -1 when nothing was placed, 0 when rows remain for another call, and 1
        /// when the last row was placed; lastLayoutedControlHeight receives the height used.
        /// </summary>
        internal override int Layout(double x, double y, double layoutWidth, double layoutHeight, PdfVisualRectangle[] controlData, ref double lastLayoutedControlHeight)
        {
            double layoutedHeight = 0;
            double maxLayoutedHeight = layoutHeight;

            if (headerRows != null)
            {
                if (headerRows.Rows.Count > 0)
                {
                    // The header is reset and laid out again on every call so it repeats on each
                    // part. It takes this table's margins without the bottom, and on parts after
                    // the first also without the top, because the body follows directly below it.
                    headerRows.BeginLayout();
                    headerRows.OuterMargins = new PdfFlowContentMargins(this.OuterMargins);
                    headerRows.OuterMargins.Bottom = 0;
                    headerRows.InnerMargins = new PdfFlowContentMargins(this.InnerMargins);
                    headerRows.InnerMargins.Bottom = 0;

                    if (this.layoutCount > 0)
                    {
                        headerRows.OuterMargins.Top = 0;
                        headerRows.InnerMargins.Top = 0;
                    }

                    // The header's outer height is removed from the space left for rows and added
                    // back to the reported height further on. The header writes into the same
                    // controlData, which the body's values then overwrite.
                    int res = headerRows.Layout(x, y, layoutWidth, layoutHeight, controlData, ref lastLayoutedControlHeight);
                    maxLayoutedHeight -= controlData[2].Height;
                    layoutedHeight = controlData[2].Height;
                }
            }

            // Resumes after the last row placed by the previous call; right after BeginLayout,
            // lastRowIndex is -1, so this gives 0.
            this.firstRowIndex = lastRowIndex + 1;
            // Columns are sized against the width left inside the left and right outer and inner
            // margins; for example, 500 wide with 10 outer and 5 inner on each side leaves 470.
            double widthB4RootMargins = layoutWidth - (OuterMargins.Left + OuterMargins.Right) - (InnerMargins.Left + InnerMargins.Right);

            double tableWidth = CalculateColumnWidths(widthB4RootMargins);
            // Heights are recomputed from firstRowIndex on every call, so an inserted second half
            // that starts at height 0 gets its real height before it is placed.
            CalculateRowHeights(maxLayoutedHeight);

            // Top margins count against the space only on the first part without a header; with a
            // header, the header's height already includes them, and later parts have no top
            // margins.
            double layoutedRowHeight = OuterMargins.Top + InnerMargins.Top;
            if (this.layoutCount > 0 || (headerRows != null && headerRows.Rows.Count > 0))
                layoutedRowHeight = 0;
            int j = 0;
            double rowHeight = 0;

            for (j = firstRowIndex; j < rowMap.Count; j++)
            {
                rowHeight = rowYs[j];

                // The row does not fit in what is left of the area.
                if (layoutedRowHeight + rowHeight > maxLayoutedHeight)
                {
                    if (j == firstRowIndex)
                    {
                        // A first row that cannot fit and cannot be split throws on later parts,
                        // or once three earlier calls in a row have placed nothing, because a
                        // fresh area would not help. On the first part it falls through, which can
                        // return -1 so the caller can try another area.
                        if (!(rowMap[j].OccupyLayoutArea && rowMap[j].EnableRowSplit))
                        {
                            if (this.layoutCount > 0 || this.previousNotFittedRowCount > 2)
                                throw new PdfInvalidFlowLayoutException("Table layout cannot be performed because a row cannot be fitted in the available space.");
                        }
                    }

                    bool splitRow = false;

                    // A row is split only when more than its MinHeight is left and it allows
                    // splitting; a null first half from SplitRow means the whole row moves to the
                    // next part.
                    double remainingHeight = maxLayoutedHeight - layoutedRowHeight;
                    if (remainingHeight > rowMap[j].MinHeight)
                    {
                        if (rowMap[j].EnableRowSplit)
                        {
                            PdfFlowTableRow[] splittedRows = SplitRow(rowMap[j], remainingHeight);
                            if (splittedRows[0] != null)
                            {
                                // The first half takes exactly the remaining height, and the
                                // second half is inserted after it with height 0 and is measured
                                // on the next call. The map row is duplicated so both halves share
                                // one coverage pattern. Incrementing j makes j - 1 the first half,
                                // the last row of this part.
                                rowYs[j] = remainingHeight;
                                DuplicateCellMapRow(j);
                                InsertRowHeight(j + 1, 0);
                                rowMap[j] = splittedRows[0];
                                rowMap.Insert(j + 1, splittedRows[1]);
                                layoutedRowHeight = maxLayoutedHeight;
                                splitRow = true;
                                j++;
                            }
                        }
                    }

                    // Row-spanning cells that cross the boundary after row j - 1 are cut, so the
                    // rows below get their own starting cell.
                    SplitSpannedCells(j - 1, splitRow);
                    break;
                }

                layoutedRowHeight += rowHeight;
            }

            layoutedRowHeight = layoutedRowHeight + layoutedHeight;

            // j is 0 only when the table's very first row did not fit; the count of consecutive
            // empty calls feeds the check above.
            if (j == 0)
            {
                previousNotFittedRowCount = previousNotFittedRowCount + 1;
                return -1;
            }

            // On the first part the rectangles start below the top margins and lose that much
            // height; later parts have no top margins, so they start at y.
            controlData[0].Left = x + OuterMargins.Left + InnerMargins.Left;
            controlData[0].Top = y;
            controlData[0].Width = tableWidth;
            controlData[0].Height = layoutedRowHeight;
            if (layoutCount == 0)
            {
                controlData[0].Top = controlData[0].Top + OuterMargins.Top + InnerMargins.Top;
                controlData[0].Height = controlData[0].Height - (OuterMargins.Top + InnerMargins.Top);
            }

            controlData[1].Left = x + OuterMargins.Left;
            controlData[1].Top = y;
            controlData[1].Width = tableWidth + InnerMargins.Left + InnerMargins.Right;
            controlData[1].Height = layoutedRowHeight;
            if (layoutCount == 0)
            {
                controlData[1].Top = controlData[1].Top + OuterMargins.Top;
                controlData[1].Height = controlData[1].Height - OuterMargins.Top;
            }

            controlData[2].Left = x;
            controlData[2].Top = y;
            controlData[2].Width = tableWidth + InnerMargins.Left + InnerMargins.Right + OuterMargins.Left + OuterMargins.Right;
            controlData[2].Height = layoutedRowHeight;

            lastLayoutedControlHeight = layoutedRowHeight;

            // Success clears the empty-call count and records the last row, so the next call
            // starts at lastRowIndex + 1.
            layoutCount++;
            previousNotFittedRowCount = 0;
            lastRowIndex = j - 1;

            // Rows remain, so no bottom margins are added because the table continues in another
            // area.
            if (j < rowMap.Count)
                return 0;

            // Final part: bottom margins are added after the fit check, so the result is clamped
            // to the area height. For example, 290 of rows plus 15 of margins in an area of 300 is
            // reported as 300.
            controlData[1].Height = controlData[1].Height + InnerMargins.Bottom;
            if (controlData[1].Height > layoutHeight)
                controlData[1].Height = layoutHeight;

            controlData[2].Height = controlData[2].Height + InnerMargins.Bottom + OuterMargins.Bottom;
            if (controlData[2].Height > layoutHeight)
                controlData[2].Height = layoutHeight;

            lastLayoutedControlHeight = controlData[2].Height;

            return 1;
        }

        /// <summary>
        /// Paints the part placed by the most recent Layout call using the rectangles it filled, so
        /// Layout must run first and no other layout of this table may run in between. The
        /// background fills rectangle [1], and the header is drawn before the body.
        /// </summary>
        internal override void Draw(PdfGraphics graphics, double x, double y, double layoutWidth, double layoutHeight, PdfVisualRectangle[] controlData)
        {
            if (Background != null)
                graphics.DrawRectangle(Background, controlData[1].Left, controlData[1].Top, controlData[1].Width, controlData[1].Height);

            double headerOffset = 0;

            if (headerRows != null)
            {
                if (headerRows.Rows.Count > 0)
                {
                    headerRows.Draw(graphics, x, y, layoutWidth, layoutHeight, controlData);

                    // The body starts below the header by the header's returned height minus its
                    // own four margins, because only the header's rows sit above the body inside
                    // rectangle [0].
                    headerOffset = headerRows.RecalculateContentHeight(layoutWidth);
                    headerOffset = headerOffset - headerRows.OuterMargins.Top - headerRows.OuterMargins.Bottom - headerRows.InnerMargins.Top - headerRows.InnerMargins.Bottom;
                }
            }

            PdfFlowTableCell cell = null;

            double yToBeUsed = controlData[0].Top + headerOffset;
            double rowHeight = 0;

            // Each position asks the map for its cell. Positions covered by a span return null and
            // are skipped, but x still advances by the column width so later cells land in their
            // columns. A spanned cell is drawn with its combined width and its height across all
            // its rows.
            for (int i = firstRowIndex; i <= lastRowIndex; i++)
            {
                double xToBeUsed = controlData[0].Left;
                rowHeight = rowYs[i];

                for (int j = 0; j < columns.Length; j++)
                {
                    cell = GetCellFromMap(i, j);
                    if (cell != null)
                    {
                        double width = colXs[j];
                        double height = rowHeight;

                        SpannedCellInfo _data = null;
                        if (collisionMap.ContainsKey(cell))
                        {
                            _data = collisionMap[cell];
                            width = _data.layoutedWidth;
                            height = _data.rowTheHeightsSum;
                        }

                        cell.Draw(graphics, j, xToBeUsed, yToBeUsed, width, height);
                    }

                    xToBeUsed += colXs[j];
                }

                yToBeUsed += rowHeight;
            }
        }
        #endregion Internal Methods

        #region Private Methods
        /// <summary>
        /// Builds cellToPos and records each spanned cell's origin and extent in collisionMap. A
        /// row's cell list holds only cells at uncovered positions, so a cell's column is found by
        /// counting the positions not marked 1.
        /// </summary>
        private void FillCellMapping()
        {
            collisionMap.Clear();
            cellToPos = new List<byte[]>();
            for (int i = 0; i < rows.Count; i++)
            {
                cellToPos.Add(new byte[columns.Length]);
            }

            int cellIndex, columnIndex, rowIndex;
            PdfFlowTableRow row;
            PdfFlowTableCell cell;
            bool cancelCollision = false;

            for (rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                row = rows[rowIndex];
                for (cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                {
                    cell = row.Cells[cellIndex];
                    if (cell.ColSpan > 1 || cell.RowSpan > 1)
                    {
                        columnIndex = -1;
                        int mapCellIndex = -1;
                        // Finds the column of the cellIndex-th listed cell by counting positions
                        // not already covered; for example, with the row map at [2,1,0], the
                        // listed cell at index 1 lands in column 2. A cell beyond the available
                        // positions is skipped.
                        for (int i = 0; i < columns.Length; i++)
                        {
                            if (cellToPos[rowIndex][i] != 1)
                            {
                                mapCellIndex++;
                                if (mapCellIndex == cellIndex)
                                {
                                    columnIndex = i;
                                    break;
                                }
                            }
                        }

                        if (columnIndex < 0)
                            continue;

                        // Spans are clipped at the table edges; for example, RowSpan 5 on row 8 of
                        // 10 rows covers rows 8 and 9 only. A span clipped down to a single
                        // position is not recorded.
                        int rowCount = Math.Min(rows.Count, rowIndex + (int)cell.RowSpan);
                        int columnCount = Math.Min(columns.Length, columnIndex + (int)cell.ColSpan);

                        if (rowCount - rowIndex > 1 || columnCount - columnIndex > 1)
                        {
                            // The span is registered only if none of its positions is already
                            // marked by another span.
                            for (int i = rowIndex; i < rowCount && !cancelCollision; i++)
                            {
                                for (int j = columnIndex; j < columnCount && !cancelCollision; j++)
                                {
                                    cancelCollision = cellToPos[i][j] != 0;
                                }
                            }

                            if (!cancelCollision)
                            {
                                for (int i = rowIndex; i < rowCount; i++)
                                {
                                    for (int j = columnIndex; j < columnCount; j++)
                                    {
                                        cellToPos[i][j] = 1;
                                    }
                                }

                                // The origin is set to 2 after the whole block was marked 1, so
                                // the span's start stays distinguishable from the positions it
                                // covers.
                                cellToPos[rowIndex][columnIndex] = 2;

                                SpannedCellInfo data = new SpannedCellInfo();
                                data.cell = cell;
                                data.rowIndex = rowIndex;
                                data.columnIndex = columnIndex;
                                data.rowCount = rowCount - rowIndex;
                                data.columnCount = columnCount - columnIndex;
                                collisionMap[cell] = data;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns column settings into widths in colXs. Columns not relative to the table keep their
        /// Width, relative ones get that percentage of layoutWidth, and columns whose Width is 0
        /// share what is left equally. For example, at 500 with a fixed 100, a 50 percent column
        /// and a zero-width column, the widths are 100, 250 and 150. The returned value is the
        /// fixed plus relative total, 350 here, computed before the zero-width share.
        /// </summary>
        private double CalculateColumnWidths(double layoutWidth)
        {
            double lenB4ColumnsDefined = 0;
            double lenParentWidth = 0;
            double notRealativeColumnCount = 0;

            for (int i = 0; i < columns.Length; i++)
            {
                if (!columns[i].WidthIsRelativeToTable)
                {
                    colXs[i] = columns[i].Width;
                    lenB4ColumnsDefined = lenB4ColumnsDefined + colXs[i];
                }

                if (columns[i].Width == 0)
                {
                    notRealativeColumnCount++;
                }
            }

            // Fixed widths alone wider than the space throw before any percentages are applied.
            if (lenB4ColumnsDefined > layoutWidth)
            {
                throw new PdfInvalidFlowLayoutException("Table layout cannot be performed because the column widths are larger than table width.");
            }

            lenParentWidth = lenB4ColumnsDefined;

            for (int i = 0; i < columns.Length; i++)
            {
                if (columns[i].WidthIsRelativeToTable)
                {
                    colXs[i] = (layoutWidth * columns[i].Width) / 100;
                    lenParentWidth = lenParentWidth + colXs[i];
                }
            }

            // The 0.1 allowance absorbs rounding in percentages, such as three columns of 100/3
            // each.
            if ((lenParentWidth - layoutWidth) > 0.1)
            {
                throw new PdfInvalidFlowLayoutException("Table layout cannot be performed because the column widths are larger than table width.");
            }

            if (notRealativeColumnCount > 0)
            {
                double notRealTiveWidth = (layoutWidth - lenParentWidth) / notRealativeColumnCount;
                for (int i = 0; i < columns.Length; i++)
                {
                    if (columns[i].Width == 0)
                    {
                        colXs[i] = notRealTiveWidth;
                    }
                }
            }
            return lenParentWidth;
        }

        /// <summary>
        /// Computes heights for rows from firstRowIndex on, starting each from its MinHeight and
        /// raising it to the tallest cell that starts in that row and covers only that row. A cell
        /// spanning several rows does not raise its first row; its needed height is stored, and in
        /// the second pass any shortfall against the spanned rows' total is added to the last
        /// spanned row.
        /// </summary>
        private void CalculateRowHeights(double propHeight)
        {
            double rowHeight;
            double height = 0;
            int i, j, k, limit;
            SpannedCellInfo _data = null;

            for (i = firstRowIndex; i < rowMap.Count; i++)
            {
                rowYs[i] = rowMap[i].MinHeight;
            }

            for (i = firstRowIndex; i < rowMap.Count; i++)
            {
                rowHeight = rowYs[i];
                height = 0;

                for (j = 0; j < columns.Length; j++)
                {
                    PdfFlowTableCell cell = GetCellFromMap(i, j);
                    if (cell != null)
                    {
                        height = 0;
                        double widthToBeUsed = 0;
                        // A cell is measured at the combined width of the columns it spans,
                        // clipped at the last column.
                        limit = Math.Min(j + (int)cell.ColSpan, columns.Length);
                        for (k = j; k < limit; k++)
                        {
                            widthToBeUsed = widthToBeUsed + colXs[k];
                        }

                        height = cell.GetCellHeight(widthToBeUsed);

                        if (collisionMap.ContainsKey(cell))
                        {
                            _data = collisionMap[cell];
                            _data.layoutedWidth = widthToBeUsed;
                            _data.rowTheHeightsSum = 0;

                            // The sum uses current heights, so rows below i still hold their
                            // MinHeight here; the second pass corrects this once all rows are
                            // known.
                            limit = Math.Min(i + (int)cell.RowSpan, rowMap.Count);
                            for (k = i; k < limit; k++)
                            {
                                _data.rowTheHeightsSum = _data.rowTheHeightsSum + rowYs[k];
                            }

                            if (_data.rowTheHeightsSum < height)
                            {
                                _data.rowTheHeightsSum = height;
                            }

                            // A span covering only columns still raises its own row, since only
                            // multi-row spans are zeroed.
                            if (_data.rowCount > 1)
                            {
                                height = 0;
                            }
                        }
                    }

                    if (height > rowHeight)
                    {
                        rowHeight = height;
                    }
                }

                if (rowHeight > rowYs[i])
                {
                    rowYs[i] = rowHeight;
                }
            }

            double row2Height = 0;
            // Example: a cell needing 60 over rows of 20 and 25 sums to 45, so the last row grows
            // by 15 to 40. If the rows already total more than the cell needs, the stored height
            // grows to match the rows instead.
            foreach (KeyValuePair<PdfFlowTableCell, SpannedCellInfo> kvp in collisionMap)
            {
                _data = kvp.Value;

                // make sure that cell data is filled with correct updated heights
                row2Height = 0;
                for (i = _data.rowIndex; i < _data.rowIndex + _data.rowCount; i++)
                {
                    row2Height = row2Height + rowYs[i];
                }

                if (_data.rowTheHeightsSum < row2Height)
                {
                    _data.rowTheHeightsSum = row2Height;
                }
                else
                {
                    // increase the last row height
                    rowYs[_data.rowIndex + _data.rowCount - 1] = rowYs[_data.rowIndex + _data.rowCount - 1] + (_data.rowTheHeightsSum - row2Height);
                }
            }
        }

        /// <summary>
        /// Inserts one height at rowIndex and shifts later entries, keeping rowYs aligned with
        /// rowMap after a split; [10,20,30] with 0 inserted at 1 becomes [10,0,20,30].
        /// </summary>
        private void InsertRowHeight(int rowIndex, double rowHeight)
        {
            double[] newRowYs = new double[rowYs.Length + 1];
            Array.Copy(rowYs, 0, newRowYs, 0, rowIndex);
            Array.Copy(rowYs, rowIndex, newRowYs, rowIndex + 1, rowYs.Length - rowIndex);
            newRowYs[rowIndex] = rowHeight;
            rowYs = newRowYs;
        }

        /// <summary>
        /// The inserted copy gives the second half of a split row the same coverage codes as the
        /// first.
        /// </summary>
        private void DuplicateCellMapRow(int rowIndex)
        {
            byte[] mapRow = new byte[columns.Length];
            Array.Copy(cellToPos[rowIndex], mapRow, mapRow.Length);
            cellToPos.Insert(rowIndex + 1, mapRow);
        }

        /// <summary>
        /// In the map row after rowIndex, turns the first covered position of each run that follows
        /// an uncovered position, or the row start, into a span start, so a span continued onto the
        /// next part has an origin there. For example, [0,1,1,0] becomes [0,2,1,0]; an existing 2
        /// means the run already has an origin and is left unchanged.
        /// </summary>
        private void MarkSplitCellStarts(int rowIndex)
        {
            byte[] mapRow = cellToPos[rowIndex + 1];
            bool spanStart = true;
            for (int i = 0; i < mapRow.Length; i++)
            {
                if (mapRow[i] == 2)
                {
                    spanStart = false;
                }

                if (mapRow[i] == 1 && spanStart)
                {
                    mapRow[i] = 2;
                    spanStart = false;
                }

                if (mapRow[i] == 0)
                {
                    spanStart = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds collisionMap for a cut after rowIndex, the last row of the current part. Spans
        /// that do not reach rowIndex are kept, and those below move down one row when a split
        /// inserted a second half above them. A span ending exactly at rowIndex is kept unless that
        /// row was split; every other span covering rowIndex is cut into a piece ending at rowIndex
        /// and a piece starting at rowIndex + 1.
        /// </summary>
        private void SplitSpannedCells(int rowIndex, bool splitRow)
        {
            Dictionary<PdfFlowTableCell, SpannedCellInfo> newCollisionMap = new Dictionary<PdfFlowTableCell, SpannedCellInfo>();
            List<SpannedCellInfo> collidedCells = new List<SpannedCellInfo>();

            foreach (KeyValuePair<PdfFlowTableCell, SpannedCellInfo> kvp in collisionMap)
            {
                SpannedCellInfo savedData = kvp.Value;
                if (savedData.rowIndex <= rowIndex && rowIndex < savedData.rowIndex + savedData.rowCount)
                {
                    if (rowIndex == savedData.rowIndex + savedData.rowCount - 1 && !splitRow)
                    {
                        newCollisionMap[kvp.Key] = kvp.Value;
                    }
                    else
                    {
                        collidedCells.Add(savedData);
                    }
                }
                else
                {
                    if (savedData.rowIndex > rowIndex)
                    {
                        if (splitRow)
                            savedData.rowIndex = savedData.rowIndex + 1;
                    }

                    newCollisionMap[kvp.Key] = kvp.Value;
                }
            }

            // Cut spans are handled in column order, matching the left-to-right order in which
            // span starts are counted in the next row.
            collidedCells.Sort(new SpannedCellInfoComparer());

            int i;
            int j;
            int k;
            PdfFlowTableCell[] cellMapped;

            for (i = 0; i < collidedCells.Count; i++)
            {
                SpannedCellInfo cellData = collidedCells[i];
                if (cellData.rowIndex <= rowIndex && rowIndex < cellData.rowIndex + cellData.rowCount)
                {
                    // This is the height of the spanned rows placed in this part; the cell is
                    // split at that height, and the remainder goes to the second piece. If Split
                    // gives no first piece, CreateInverseCell supplies one.
                    double y2toBeUsed = 0;
                    for (j = cellData.rowIndex; j <= rowIndex; j++)
                    {
                        y2toBeUsed = y2toBeUsed + rowYs[j];
                    }

                    cellMapped = cellData.cell.Split(cellData.layoutedWidth, y2toBeUsed);
                    if (cellMapped[0] == null)
                    {
                        cellMapped[0] = cellData.cell.CreateInverseCell();
                    }

                    SpannedCellInfo cell1Data = new SpannedCellInfo();
                    cell1Data.cell = cellMapped[0];
                    cell1Data.columnIndex = cellData.columnIndex;
                    cell1Data.columnCount = cellData.columnCount;
                    cell1Data.rowIndex = cellData.rowIndex;
                    // Example: a span starting at row 3 over 4 rows and cut after row 4 gives a
                    // first piece of 2 rows and a second of 2 starting at row 5. When row 4 itself
                    // was split, the inserted half adds a row, so the second piece covers 3.
                    cell1Data.rowCount = rowIndex - cellData.rowIndex + 1;
                    cell1Data.layoutedWidth = cellData.layoutedWidth;
                    cell1Data.rowTheHeightsSum = y2toBeUsed;

                    // Both pieces get ColSpan and RowSpan matching their recorded extent, so their
                    // own span values agree with the map.
                    cell1Data.cell.ColSpan = (uint)cell1Data.columnCount;
                    cell1Data.cell.RowSpan = (uint)cell1Data.rowCount;

                    SpannedCellInfo cell2Data = new SpannedCellInfo();
                    cell2Data.cell = cellMapped[1];
                    cell2Data.columnIndex = cellData.columnIndex;
                    cell2Data.columnCount = cellData.columnCount;
                    cell2Data.rowIndex = rowIndex + 1;
                    cell2Data.rowCount = cellData.rowCount - cell1Data.rowCount;
                    if (splitRow)
                        cell2Data.rowCount++;
                    cell2Data.layoutedWidth = cellData.layoutedWidth;
                    cell2Data.rowTheHeightsSum = cellData.rowTheHeightsSum - y2toBeUsed;

                    cell2Data.cell.ColSpan = (uint)cell2Data.columnCount;
                    cell2Data.cell.RowSpan = (uint)cell2Data.rowCount;

                    newCollisionMap[cellMapped[0]] = cell1Data;
                    newCollisionMap[cellMapped[1]] = cell2Data;

                    // The second piece is inserted into the next row's cell list at the i-th span
                    // start, counting listed positions (0 or 2) to get the list index; nulls pad
                    // the list when it is shorter than that index.
                    MarkSplitCellStarts(rowIndex);
                    byte[] mapRow = cellToPos[rowIndex + 1];
                    int writeCellIndex = -1;
                    int mapCellIndex = 0;
                    for (k = 0; k < mapRow.Length; k++)
                    {
                        if (mapRow[k] == 2)
                        {
                            writeCellIndex++;
                            mapCellIndex++;
                            if (i == mapCellIndex - 1)
                            {
                                while (writeCellIndex > rowMap[rowIndex + 1].Cells.Count)
                                {
                                    rowMap[rowIndex + 1].Cells.Add(null);
                                }

                                rowMap[rowIndex + 1].Cells.Insert(writeCellIndex, cell2Data.cell);
                            }
                        }

                        if (mapRow[k] == 0)
                        {
                            writeCellIndex++;
                        }
                    }

                    // The first piece replaces the original cell in the row where the span starts;
                    // when that row is earlier than rowIndex, the row is cloned first and the
                    // clone is put into rowMap.
                    if (cellData.rowIndex == rowIndex)
                    {
                        int index = rowMap[rowIndex].Cells.IndexOf(cellData.cell);
                        rowMap[rowIndex].Cells[index] = cell1Data.cell;
                    }
                    else
                    {
                        PdfFlowTableRow row = rowMap[cellData.rowIndex];
                        row = row.Clone();
                        int index = rowMap[cellData.rowIndex].Cells.IndexOf(cellData.cell);
                        rowMap[cellData.rowIndex] = row;
                        row.Cells[index] = cell1Data.cell;
                    }
                }
            }

            collisionMap = newCollisionMap;
        }

        /// <summary>
        /// Finds the cell at a grid position. A position inside a registered span gives the span's
        /// cell at its origin and null elsewhere; otherwise the row's list is indexed by the count
        /// of positions up to the column not marked 1. For example, with the map at [2,1,0], column
        /// 2 counts columns 0 and 2 and returns Cells[1]. Positions past the table, or past the end
        /// of the row's list, give null.
        /// </summary>
        private PdfFlowTableCell GetCellFromMap(int row, int column)
        {
            PdfFlowTableCell tableCell = null;

            foreach (KeyValuePair<PdfFlowTableCell, SpannedCellInfo> savedCell in collisionMap)
            {
                if (row < savedCell.Value.rowIndex)
                    continue;

                if (row >= savedCell.Value.rowIndex + savedCell.Value.rowCount)
                    continue;

                if (column < savedCell.Value.columnIndex)
                    continue;

                if (column >= savedCell.Value.columnIndex + savedCell.Value.columnCount)
                    continue;

                if (row == savedCell.Value.rowIndex && column == savedCell.Value.columnIndex)
                    return savedCell.Key;
                else
                    return null;
            }

            if (row >= rowMap.Count || column >= this.columns.Length)
                return null;

            int writeCellIndex = -1;
            for (int i = 0; i <= column; i++)
            {
                if (this.cellToPos[row][i] != 1)
                {
                    writeCellIndex++;
                }
            }

            if (writeCellIndex >= 0)
            {
                if (writeCellIndex < rowMap[row].Cells.Count)
                {
                    tableCell = rowMap[row].Cells[writeCellIndex];
                }
            }

            return tableCell;
        }

        /// <summary>
        /// Counts the listed positions (0 or 2) of the cell's row in rowMap until the count reaches
        /// the cell's index in its row's list, returning that index when the row has enough listed
        /// positions and -1 otherwise.
        /// </summary>
        internal int GetCellColumnIndex(PdfFlowTableCell cell)
        {
            int cellIndex = -1;
            int rowIndex = rowMap.IndexOf(cell.Row);
            int cellZeroBasedIndex = cell.Row.Cells.IndexOf(cell);

            for (int i = 0; i < columns.Length; i++)
            {
                if (cellToPos[rowIndex][i] == 2 || cellToPos[rowIndex][i] == 0)
                    cellIndex++;

                if (cellIndex == cellZeroBasedIndex)
                    break;
            }

            if (cellIndex != cellZeroBasedIndex)
            {
                cellIndex = -1;
            }

            return cellIndex;
        }

        /// <summary>
        /// Cuts a row at availableHeight into two new rows with the same background. Cells that do
        /// not span are split individually at their width; a spanned cell stays whole in the first
        /// row and gets no entry in the second, because SplitSpannedCells cuts it afterwards. The
        /// split is used only if some first piece reports DeployBorders false; otherwise it returns
        /// null and the original row, pointing each of its cells' Row back at it.
        /// </summary>
        internal PdfFlowTableRow[] SplitRow(PdfFlowTableRow row, double availableHeight)
        {
            PdfFlowTableRow newRow1 = new PdfFlowTableRow();
            PdfFlowTableRow newRow2 = new PdfFlowTableRow();

            newRow1.Background = newRow2.Background = row.Background;

            int rowIndex = row.Table.rowMap.IndexOf(row);
            bool contentsRemaining = false;
            PdfFlowTableCell[] cells = null;
            for (int i = 0; i < columns.Length; i++)
            {
                PdfFlowTableCell cell = GetCellFromMap(rowIndex, i);
                if (cell != null)
                {
                    SpannedCellInfo cellData = null;
                    double cellWidth = colXs[i];
                    if (collisionMap.ContainsKey(cell))
                    {
                        cellData = collisionMap[cell];
                        cellWidth = cellData.layoutedWidth;
                    }

                    // The map position is turned back into an index in the row's cell list, which
                    // differs from the column when spans cover positions.
                    int realColumnIndex = rowMap[rowIndex].Cells.IndexOf(cell);
                    if (row.Cells[realColumnIndex] != null && cellData == null)
                        cells = row.Cells[realColumnIndex].Split(cellWidth, availableHeight);
                    else
                        cells = new PdfFlowTableCell[2];

                    // Removes the bottom border from the first piece and the top border from the
                    // second, so no line is drawn across the cell at the cut between parts.
                    if (cells[0] != null)
                    {
                        if (cells[0].Borders != null)
                        {
                            if (cells[0].Borders.Bottom != null)
                            {
                                cells[0].Borders.Bottom = null;
                                cells[0].Borders.HasBorderBottom = false;
                            }
                        }
                    }

                    if (cells[1] != null)
                    {
                        if (cells[1].Borders != null)
                        {
                            if (cells[1].Borders.Top != null)
                            {
                                cells[1].Borders.Top = null;
                                cells[1].Borders.HasBorderTop = false;
                            }
                        }
                    }

                    if (cells[0] != null)
                    {
                        contentsRemaining = contentsRemaining || !cells[0].DeployBorders;
                    }

                    if (cellData != null)
                        cells[0] = cellData.cell;

                    newRow1.Cells.Add(cells[0]);

                    if (cellData == null)
                        newRow2.Cells.Add(cells[1]);
                }
            }

            PdfFlowTableRow[] rows = new PdfFlowTableRow[2];
            if (contentsRemaining)
            {
                rows[0] = newRow1;
                rows[1] = newRow2;
            }
            else
            {
                rows[0] = null;
                rows[1] = row;
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    if (row.Cells[i] != null)
                        row.Cells[i].Row = row;
                }
            }

            return rows;
        }

        #endregion Private Methods

        #region Private Classes
        /// <summary>
        /// Position and size of one spanned cell in rowMap coordinates: origin row and column,
        /// spans clipped to the table, the combined width of its columns, and the height it is
        /// drawn with across its rows.
        /// </summary>
        private class SpannedCellInfo
        {
            internal PdfFlowTableCell cell;
            internal int rowIndex;
            internal int columnIndex;
            internal int rowCount;
            internal int columnCount;
            internal double layoutedWidth;
            internal double rowTheHeightsSum;
        }
        /// <summary>
        /// Orders spanned cells by starting column only; cells in the same column compare as equal,
        /// and List.Sort does not keep their relative order.
        /// </summary>
        private class SpannedCellInfoComparer : IComparer<SpannedCellInfo>
        {
            #region IComparer<SpannedCellInfo> Members

            public int Compare(SpannedCellInfo x, SpannedCellInfo y)
            {
                if (x.columnIndex < y.columnIndex)
                    return -1;

                if (x.columnIndex > y.columnIndex)
                    return 1;

                return 0;
            }

            #endregion
        }
        #endregion Private Classes
    }
}
