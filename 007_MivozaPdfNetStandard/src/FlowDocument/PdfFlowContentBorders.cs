using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents the border style.
	/// </summary>
	/// <remarks>
	/// Border is drawn inside the element inner bounds.
	/// </remarks>
	public class PdfFlowContentBorders
	{
		private PdfPen borderTop;
		private bool hasBorderTop;
		private PdfPen borderRight;
		private bool hasBorderRight;
		private PdfPen borderBottom;
		private bool hasBorderBottom;
		private PdfPen borderLeft;
		private bool hasBorderLeft;

		/// <summary>
		/// Initializes a new instance of the PdfFlowContentBorders class.
		/// </summary>
		public PdfFlowContentBorders()
		{
		}

		/// <summary>
		/// Initializes a new instance of the PdfFlowContentBorders class based on an existing PdfFlowContentBorders.
		/// </summary>
		/// <param name="source">Existing PdfFlowContentBorders from which the new PdfFlowContentBorders is copied.</param>
		public PdfFlowContentBorders(PdfFlowContentBorders source)
		{
			borderTop = source.borderTop;
			hasBorderTop = source.hasBorderTop;
			borderBottom = source.borderBottom;
			hasBorderBottom = source.hasBorderBottom;
			borderLeft = source.borderLeft;
			hasBorderLeft = source.hasBorderLeft;
			borderRight = source.borderRight;
			hasBorderRight = source.hasBorderRight;
		}

		/// <summary>
		/// Initializes a new instance of the PdfFlowContentBorders class.
		/// </summary>
		/// <param name="border">The border to use for all four borders.</param>
		public PdfFlowContentBorders(PdfPen border)
		{
			Top = border;
			Right = border;
			Bottom = border;
			Left = border;
		}

		/// <summary>
		/// Gets or sets the top border.
		/// </summary>
		public PdfPen Top { get => borderTop; set

			{
				borderTop = value;
				hasBorderTop = true;
			} }
		/// <summary>
		/// Gets or sets the value that determines whether top border will be drawn.
		/// </summary>
		internal bool HasBorderTop { get => hasBorderTop; set => hasBorderTop = value; }
		/// <summary>
		/// Gets or sets the right border.
		/// </summary>
		public PdfPen Right { get => borderRight; set

			{
				borderRight = value;
				hasBorderRight = true;
			} }
		/// <summary>
		/// Gets or sets the value that determines whether right border will be drawn.
		/// </summary>
		internal bool HasBorderRight { get => hasBorderRight; set => hasBorderRight = value; }
		/// <summary>
		/// Gets or sets the bottom border.
		/// </summary>
		public PdfPen Bottom { get => borderBottom; set

			{
				borderBottom = value;
				hasBorderBottom = true;
			} }
		/// <summary>
		/// Gets or sets the value that determines whether bottom border will be drawn.
		/// </summary>
		internal bool HasBorderBottom { get => hasBorderBottom; set => hasBorderBottom = value; }
		/// <summary>
		/// Gets or sets the left border.
		/// </summary>
		public PdfPen Left { get => borderLeft; set

			{
				borderLeft = value;
				hasBorderLeft = true;
			} }
		/// <summary>
		/// Gets or sets the value that determines whether left border will be drawn.
		/// </summary>
		internal bool HasBorderLeft { get => hasBorderLeft; set => hasBorderLeft = value; }
	}

}
