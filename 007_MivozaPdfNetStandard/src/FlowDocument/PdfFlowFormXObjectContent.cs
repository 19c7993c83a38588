using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents a flow content that displays a form XObject.
	/// </summary>
	public class PdfFlowFormXObjectContent : PdfFlowContent
	{
		private PdfFormXObject formXObject;
		private int splitResult;
		private int layoutCount;
		private bool sizeIsRelative;
		private double formXObjectWidth;
		private double formXObjectHeight;
		private PdfGraphicAlign horizontalAlign;
		private PdfGraphicAlign verticalAlign;

		/// <summary>
		/// Initializes a new instance of the PdfFlowFormXObjectContent class.
		/// </summary>
		/// <param name="formXObject">The form XObject to display.</param>
		public PdfFlowFormXObjectContent(PdfFormXObject formXObject)
			: this(formXObject, 0, 0)
		{

		}

		/// <summary>
		/// Initializes a new instance of the PdfFlowFormXObjectContent class.
		/// </summary>
		/// <param name="formXObject">The form XObject to display.</param>
		/// <param name="width">The width of form XObject rendering square.</param>
		/// <param name="height">The height of form XObject rendering square.</param>
		public PdfFlowFormXObjectContent(PdfFormXObject formXObject, double width, double height)
			: base()
		{
			if (formXObject == null)
			{
				throw new System.ArgumentNullException("formXObject");
			}
			this.formXObject = formXObject;
			this.formXObjectWidth = width;
			this.formXObjectHeight = height;
			this.layoutCount = 0;
			this.sizeIsRelative = false;
			this.horizontalAlign = PdfGraphicAlign.Near;
			this.verticalAlign = PdfGraphicAlign.Near;
		}

		/// <summary>
		/// Gets or sets the value that determines whether the size is relative to the total space available.
		/// </summary>
		/// <remarks>
		/// If object size is relative, then it is scaled to fit the available space.
		/// </remarks>
		public bool SizeIsRelativeToAvailableSpace { get => this.sizeIsRelative; set => this.sizeIsRelative = value; }

		/// <summary>
		/// Gets or sets the width of form XObject rendering square.
		/// </summary>
		/// <remarks>
		/// If height or width is zero, then it is calculated to preserve aspect ratio.
		/// </remarks>
		public double FormXObjectWidth
		{
			get
			{
				return formXObjectWidth;
			}
			set
			{
				if (value < 0)
				{
					throw new System.ArgumentOutOfRangeException("FormXObjectWidth");
				}
				formXObjectWidth = value;
			}
		}
		/// <summary>
		/// Gets or sets the height of form XObject rendering square.
		/// </summary>
		/// <remarks>
		/// If height or width is zero, then it is calculated to preserve aspect ratio.
		/// </remarks>
		public double FormXObjectHeight
		{
			get
			{
				return formXObjectHeight;
			}
			set
			{
				if (value < 0)
				{
					throw new System.ArgumentOutOfRangeException("FormXObjectHeight");
				}
				formXObjectHeight = value;
			}
		}

		/// <summary>
		///  Gets or sets the horizontal alignment of a PdfFlowFormXObjectContent object..
		/// </summary>
		public PdfGraphicAlign HorizontalAlign
		{
			get
			{
				return horizontalAlign;
			}
			set
			{
				horizontalAlign = value;
			}
		}

		/// <summary>
		/// Gets or sets the vertical alignment of a PdfFlowFormXObjectContent object..
		/// </summary>
		public PdfGraphicAlign VerticalAlign
		{
			get
			{
				return verticalAlign;
			}
			set
			{
				verticalAlign = value;
			}
		}

		/// <summary>
		/// Gets content height for specified width.
		/// </summary>
		/// <param name="width">The available width in user space units.</param>
		/// <returns>The required height to draw the flow content in user space units.</returns>
		public override double GetContentHeight(double width)
		{
			if (this.widthForContentHeight != width)
			{
				this.widthForContentHeight = width;
				double ignoreYoffset = 0;
				PdfVisualRectangle[] contentBounds = new PdfVisualRectangle[]{
					new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle()};
				BeginLayout();
				Layout(0, 0, width, 999999999, contentBounds, ref ignoreYoffset);
				layoutCount = 0;
				contentHeight = contentBounds[2].Height;
			}
			return contentHeight;
		}

		internal override PdfFlowContent[] Split(double availableWidth, double availableHeight)
		{
			PdfFlowContent[] splitedContent = new PdfFlowContent[2];

			double ignoreYoffset = 0;
			PdfVisualRectangle[] contentBounds = new PdfVisualRectangle[]{
					new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle()};

			BeginLayout();
			int result = Layout(0, 0, availableWidth, availableHeight, contentBounds, ref ignoreYoffset);
			layoutCount = 0;

			if (result == 1)
			{
				splitedContent[0] = this;
				splitedContent[1] = null;
			}
			else
			{
				splitedContent[0] = null;
				splitedContent[1] = this;
			}

			return splitedContent;
		}
		/// <summary>
		/// Invoked when flow layout is re-set
		/// </summary>
		internal override void BeginLayout()
		{
			this.layoutCount = 0;
		}

		internal override int Layout(double left, double top, double availableWidth, double availableHeight, PdfVisualRectangle[] contentBounds, ref double usedHeight)
		{
			PdfPoint contentPoint = new PdfPoint();
			PdfSize contentSize = new PdfSize();
			PdfPoint contentInnerPoint = new PdfPoint();
			PdfSize contentInnerSize = new PdfSize();

			usedHeight = 0;
			this.layoutCount++;

			double formXObjectAR = formXObject.Width * 1 / formXObject.Height;

			if ((formXObjectWidth == 0 && formXObjectHeight == 0))
			{
				contentSize.Width = formXObject.Width;
				contentSize.Height = formXObject.Height;
			}
			else
			{
				if (this.sizeIsRelative)
				{
					contentSize.Width = availableWidth * formXObjectWidth / 100;
					contentSize.Height = availableHeight * formXObjectHeight / 100;
				}
				else
				{
					contentSize.Width = formXObjectWidth;
					contentSize.Height = formXObjectHeight;
				}
				if (formXObjectHeight == 0)
				{
					contentSize.Height = contentSize.Width / formXObjectAR;
				}
				else if (formXObjectWidth == 0)
				{
					contentSize.Width = contentSize.Height * formXObjectAR;
				}
			}

			this.splitResult = 1;

			if ((contentSize.Width + InnerMargins.Left + InnerMargins.Right + OuterMargins.Left + OuterMargins.Right) > availableWidth)
			{
				if (this.layoutCount == 1)
				{
					this.splitResult = -1;
				}
			}
			else if ((contentSize.Height + InnerMargins.Top + OuterMargins.Top) > availableHeight
				&& this.layoutCount == 1)
			{
				this.splitResult = -1;
			}

			if (this.splitResult == 1)
			{
				contentInnerSize.Width = contentSize.Width + InnerMargins.Left + InnerMargins.Right;
				contentInnerSize.Height = contentSize.Height + InnerMargins.Top + InnerMargins.Bottom;
				switch (horizontalAlign)
				{
					case PdfGraphicAlign.Near:
						contentPoint.X = OuterMargins.Left + InnerMargins.Left;
						break;
					case PdfGraphicAlign.Center:
						contentPoint.X = (availableWidth - contentSize.Width) / 2;
						if (contentPoint.X < (InnerMargins.Left + OuterMargins.Left))
						{
							contentPoint.X = (InnerMargins.Left + OuterMargins.Left);
						}
						break;
					case PdfGraphicAlign.Far:
						contentPoint.X = availableWidth - contentSize.Width - InnerMargins.Right - OuterMargins.Right;
						break;
				}
				switch (verticalAlign)
				{
					case PdfGraphicAlign.Near:
						contentPoint.Y = OuterMargins.Top + InnerMargins.Top;
						usedHeight = contentSize.Height + InnerMargins.Top + InnerMargins.Bottom + OuterMargins.Top + OuterMargins.Bottom;
						break;
					case PdfGraphicAlign.Center:
						contentPoint.Y = (availableHeight - contentSize.Height) / 2;
						if (contentPoint.Y < (InnerMargins.Top + OuterMargins.Top))
						{
							contentPoint.Y = (InnerMargins.Top + OuterMargins.Top);
						}
						usedHeight = availableHeight;
						break;
					case PdfGraphicAlign.Far:
						contentPoint.Y = availableHeight - contentSize.Height - InnerMargins.Bottom
							- OuterMargins.Bottom;
						usedHeight = availableHeight;
						break;
				}
				contentInnerPoint.X = contentPoint.X - InnerMargins.Left;
				contentInnerPoint.Y = contentPoint.Y - InnerMargins.Top;
			}

			contentBounds[0].Left = left + contentPoint.X;
			contentBounds[0].Top = top + contentPoint.Y;
			contentBounds[0].Width = contentSize.Width;
			contentBounds[0].Height = contentSize.Height;
			contentBounds[1].Left = left + contentInnerPoint.X;
			contentBounds[1].Top = top + contentInnerPoint.Y;
			contentBounds[1].Width = contentInnerSize.Width;
			contentBounds[1].Height = contentInnerSize.Height;
			contentBounds[2].Left = left + contentInnerPoint.X - OuterMargins.Left;
			contentBounds[2].Top = top + contentInnerPoint.Y - OuterMargins.Top;
			contentBounds[2].Width = contentInnerSize.Width + OuterMargins.Left + OuterMargins.Right;
			contentBounds[2].Height = contentInnerSize.Height + OuterMargins.Top + OuterMargins.Bottom;

			return this.splitResult;
		}

		internal override void Draw(PdfGraphics graphics, double left, double top, double availableWidth, double availableHeight, PdfVisualRectangle[] contentBounds)
		{
			if (Background != null)
			{
				graphics.DrawRectangle(Background, contentBounds[1].Left, contentBounds[1].Top, contentBounds[1].Width, contentBounds[1].Height);
			}
			graphics.DrawFormXObject(formXObject, contentBounds[0].Left, contentBounds[0].Top, contentBounds[0].Width, contentBounds[0].Height);
		}
	}
}
