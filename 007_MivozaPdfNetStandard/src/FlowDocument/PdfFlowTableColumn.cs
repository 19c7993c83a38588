using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents table column settings of the <see cref="PdfFlowTable"/>.
    /// </summary>
    public class PdfFlowTableColumn
    {
		/// <summary>
		/// The parameterless constructor gives width 0, a non-relative width, Near alignment both
		/// ways and no background.
		/// </summary>
		double width;
		bool widthIsRelativeToTable;
		PdfGraphicAlign horizontalAlign;
        PdfGraphicAlign verticalAlign;
        PdfBrush background;

        /// <summary>
        /// Initializes new instance of <see cref="PdfFlowTableColumn"/> class.
        /// </summary>
        public PdfFlowTableColumn() : this(0)
        {
            
        }

        /// <summary>
        /// Initializes new instance of <see cref="PdfFlowTableColumn"/> class.
        /// </summary>
        /// <param name="source">Source.</param>
		public PdfFlowTableColumn(PdfFlowTableColumn source)
		{
			// The brush reference is copied, so the copy and the source share one background
			// object.
			width = source.width;
			widthIsRelativeToTable = source.widthIsRelativeToTable;
			horizontalAlign = source.horizontalAlign;
			verticalAlign = source.verticalAlign;
            background = source.background;
		}

        /// <summary>
        /// Initializes new instance of <see cref="PdfFlowTableColumn"/> class.
        /// </summary>
        /// <param name="width">Column width.</param>
		public PdfFlowTableColumn(double width) : this(width, false)
        {
            
        }

        /// <summary>
        /// Initializes new instance of <see cref="PdfFlowTableColumn"/> class.
        /// </summary>
        /// <param name="width">Column width.</param>
        /// <param name="widthIsRelativeToTable">Indicates whether the width is specified relative to the width of the table.</param>
        public PdfFlowTableColumn(double width, bool widthIsRelativeToTable) : this(width, PdfGraphicAlign.Near, PdfGraphicAlign.Near, null)
		{
            // Runs after the chained constructor has set this to false, so the argument given here
            // wins.
            this.widthIsRelativeToTable = widthIsRelativeToTable;
		}

		/// <summary>
		/// Initializes new instance of <see cref="PdfFlowTableColumn"/> class.
		/// </summary>
		/// <param name="width">Column width.</param>
		/// <param name="horizontalAlign">Horizontal align.</param>
		/// <param name="verticalAlign">Vertical align.</param>
		/// <param name="background">Background.</param>
        public PdfFlowTableColumn(double width, PdfGraphicAlign horizontalAlign, PdfGraphicAlign verticalAlign, PdfBrush background)
        {
            this.width = width;
            // Cleared here for every caller; the two-argument constructor overwrites it
            // afterwards.
            this.widthIsRelativeToTable = false;
            this.horizontalAlign = horizontalAlign;
            this.verticalAlign = verticalAlign;
            // Null is accepted and is what the width-only constructors pass.
            this.background = background;
        }

        /// <summary>
        /// Gets or sets the width of the column when the flow document is rendered on the page.
        /// </summary>
        public double Width
        {
            get { return width; }
            // Stored without a range check, so zero or negative widths are kept as given.
            set { width = value; }
        }

        /// <summary>
        /// Gets or sets whether the column width is specified relative to the width of the table.
        /// </summary>
        public bool WidthIsRelativeToTable
        {
            get { return widthIsRelativeToTable; }
            set { widthIsRelativeToTable = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating horizontal alignment of the column.
        /// </summary>
        public PdfGraphicAlign HorizontalAlign
        {
            get { return horizontalAlign; }
            set { horizontalAlign = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating vertical alignment of the column.
        /// </summary>
        public PdfGraphicAlign VerticalAlign
        {
            get { return verticalAlign; }
            set { verticalAlign = value; }
        }

        /// <summary>
        /// Gets or sets background of the column.
        /// </summary>
        public PdfBrush Background
        {
            get { return background; }
            set { background = value; }
        }
    }
}
