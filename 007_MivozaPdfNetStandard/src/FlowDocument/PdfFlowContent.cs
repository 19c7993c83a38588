using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{

	/// <summary>
	/// Represents an abstract flow content that can be added to the flow document.
	/// </summary>
	public abstract class PdfFlowContent
	{
		protected double contentHeight;

		protected double widthForContentHeight;
		private PdfFlowContentMargins innerMargins;
		private PdfFlowContentMargins outerMargins;
		private PdfBrush background;
		private string destinationName;
		private object tag;

		/// <summary>
		/// Initializes a new instance of the PdfFlowContent class.
		/// </summary>
		public PdfFlowContent()
		{
			innerMargins = new PdfFlowContentMargins();
			outerMargins = new PdfFlowContentMargins();
		}

		/// <summary>
		/// Gets or sets inner margins for flow content using points as the unit of measurement.
		/// </summary>
		public PdfFlowContentMargins InnerMargins { get => innerMargins; set

			{
				if (value == null)
				{
					throw new System.ArgumentNullException("InnerMargins");
				}
				innerMargins = value;
			} }
		/// <summary>
		/// Gets or sets outer margins using points as the unit of measurement.
		/// </summary>
		public PdfFlowContentMargins OuterMargins { get => outerMargins; set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("OuterMargins");
				}
				outerMargins = value;
			} }

		/// <summary>
		/// Gets or sets the background of the flow content.
		/// </summary>
		public PdfBrush Background { get => background; set => background = value; }

		/// <summary>
		/// Gets or sets the name of the destination where this flow content is located.
		/// </summary>
		public string DestinationName { get => destinationName; set => destinationName = value; }

		/// <summary>
		/// Gets or sets an arbitrary data associated with flow content object.
		/// </summary>
		public object Tag { get => tag; set => tag = value; }



		internal virtual PdfGraphicAlign GetHorizontalAlign()
		{
			return PdfGraphicAlign.Near;
		}

		internal virtual void BeginLayout()
		{

		}

		internal virtual int Layout(double left, double top, double availableWidth, double availableHeight, PdfVisualRectangle[] contentBounds, ref double usedHeight)
		{
			return 1;
		}

		internal virtual void Draw(PdfGraphics graphics, double left, double top, double availableWidth, double availableHeight, PdfVisualRectangle[] contentBounds)
		{

		}

		/// <summary>
		/// Gets content height for specified width.
		/// </summary>
		/// <param name="width">The available width in user space units.</param>
		/// <returns>The required height to draw the flow content in user space units.</returns>
		public virtual double GetContentHeight(double width)
		{
			throw new System.NotSupportedException();
		}

		internal double RecalculateContentHeight(double width)
		{
			widthForContentHeight = 0;
			return GetContentHeight(width);
		}

		internal virtual PdfFlowContent[] Split(double availableWidth, double availableHeight)
		{
			throw new System.NotSupportedException();
		}
	}
}
