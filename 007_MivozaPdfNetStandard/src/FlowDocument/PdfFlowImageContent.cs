/*
 * Sizes and places an image inside the space the flow layout offers, then draws it. Layout picks
 * the drawn size from the explicit, percentage or automatic settings, tests it against the offered
 * area and fills three rectangles: image, background (image plus inner margins) and outer box
 * (plus outer margins). GetContentHeight and Split both run BeginLayout then Layout: the first
 * measures against a practically unlimited height, the second decides whether the image stays on
 * the current area. Draw then paints the background and the image from the rectangles Layout
 * filled, so Layout must run first.
 */
using System;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents document content image.
	/// </summary>
	/// <remarks>
	/// It is used for rendering images. It can be added to the document directly as it inherits from <see cref="PdfFlowContent"/> class.
	/// </remarks>
	public class PdfFlowImageContent : PdfFlowContent
	{
		PdfImage image;

		/// <summary>
		/// Result of the latest Layout call: 1 when the image is placed, -1 when it is rejected as
		/// too large.
		/// </summary>
		int layoutResult; 
		/// <summary>
		/// Counts Layout calls since the last BeginLayout; only the first call may reject an
		/// oversized image.
		/// </summary>
		int keepTime; 

		/// <summary>
		/// When true, ImageWidth and ImageHeight are read as percentages of the width and height
		/// handed to Layout.
		/// </summary>
		bool sizeIsRelativeToAvailableSpace;

		/// <summary>
		/// A zero in either dimension means it is derived from the other through the image aspect
		/// ratio; zero in both means automatic fitting.
		/// </summary>
		double imageWidth;
		double imageHeight;

        PdfGraphicAlign verticalAlign, horizontalAlign;

		/// <summary>
		/// Initializes new instance of <see cref="PdfFlowImageContent"/> class.
        /// </summary>
        /// <param name="image">Image (bitmap).</param>
        /// <exception cref="ArgumentNullException"><paramref name="image"/> is null.</exception>
        public PdfFlowImageContent(PdfImage image) : this(image, 0, 0)
        {

		}

        /// <summary>
        /// Initializes new instance of <see cref="PdfFlowImageContent"/> class.
        /// </summary>
        /// <param name="image">Image (bitmap).</param>
        /// <param name="imageWidth">The width of the image to be drawn.</param>
        /// <param name="imageHeight">The height of the image to be drawn.</param>
        /// <exception cref="ArgumentNullException"><paramref name="image"/> is null.</exception>
        public PdfFlowImageContent(PdfImage image, double imageWidth, double imageHeight)
        {
			if (image == null)
                throw new ArgumentNullException(nameof(image));

            this.image = image;

			this.imageWidth = imageWidth;
            this.imageHeight = imageHeight;

            // No Layout call has happened yet.
            keepTime = 0;
            sizeIsRelativeToAvailableSpace = false;

            horizontalAlign = PdfGraphicAlign.Near;
            verticalAlign = PdfGraphicAlign.Near;
        }

		/// <summary>
		/// Gets or sets whether the <see cref="ImageWidth"/> and <see cref="ImageHeight"/> specifies relative size in percentages of the available space defined by margins.
		/// </summary>
		public bool SizeIsRelativeToAvailableSpace
		{
			get { return sizeIsRelativeToAvailableSpace; } 
			set { sizeIsRelativeToAvailableSpace = value; }
		}

        /// <summary>
        /// Gets or sets the width of the image to be drawn when the flow document is rendered on the page.
        /// </summary>
        public double ImageWidth
		{
			get { return imageWidth; }
			set
			{
				// Zero is allowed, because it selects aspect-ratio sizing in Layout.
				if (value < 0)
					throw new ArgumentOutOfRangeException("Width");
				imageWidth = value; 
			}
		}

        /// <summary>
        /// Gets or sets the height of the image to be drawn when the flow document is rendered on the page.
        /// </summary>
        public double ImageHeight
		{ 
			get { return imageHeight; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("Height");
				imageHeight = value; 
			}
		}

		/// <summary>
		/// Gets or sets a value indicating horizontal alignment of the content.
		/// </summary>
		public PdfGraphicAlign HorizontalAlign
		{ 
			get { return horizontalAlign; } 
			set { horizontalAlign = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating vertical alignment of the content.
		/// </summary>
		public PdfGraphicAlign VerticalAlign
		{
			get { return verticalAlign; }
			set { verticalAlign = value; }
		}

        /// <summary>
        /// Gets content heigth for specified width.
        /// </summary>
        /// <param name="width">Available width.</param>
        /// <returns>Content height.</returns>
        public override double GetContentHeight(double width)
        {
            // The height is cached per width, so repeated queries with the same width skip a full
            // layout.
            if (width != widthForContentHeight)
            {
                widthForContentHeight = width;

                double time = 0;

                PdfVisualRectangle[] visualRect = new PdfVisualRectangle[3] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };

				BeginLayout();
                // A near-unlimited height makes the vertical fit test pass, so the measured height
                // comes from the width alone.
                int processResult = Layout(0, 0, width, 999999999, visualRect, ref time);

                // Reset so that a later real layout pass starts from a first attempt again.
                keepTime = 0;

                // The outer rectangle includes both margin sets, so the reported height is the
                // full space the image takes.
                contentHeight = visualRect[2].Height;
            }
            return contentHeight;
        }

		internal override PdfGraphicAlign GetHorizontalAlign()
        {
            return horizontalAlign;
        }

		internal override PdfFlowContent[] Split(double width, double height)
        {
            PdfFlowContent[] splitResult = new PdfFlowContent[2];

            double time = 0;

            PdfVisualRectangle[] visualRect = new PdfVisualRectangle[3] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };

			BeginLayout();
            // A fresh BeginLayout makes this a first attempt, so an image too large for the area
            // gets -1.
            int processResult = Layout(0, 0, width, height, visualRect, ref time);

			keepTime = 0;

            // Either the whole image fits here (first slot) or all of it moves on to the next area
            // (second slot); an image is never cut in two.
            if (processResult == 1)
            {
                splitResult[0] = this;
                splitResult[1] = null;
            }
            else
            {
                splitResult[0] = null;
                splitResult[1] = this;
            }

            return splitResult;
        }

		internal override void BeginLayout()
        {
			keepTime = 0;
        }

		internal override int Layout(double left, double top, double width, double height, PdfVisualRectangle[] visualRect, ref double keepBottomMargin)
        {
            PdfPoint contentOffsetAdjustment = new PdfPoint();
            PdfSize contentSize = new PdfSize();
            PdfPoint backgroundOffsetAdjustment = new PdfPoint();
            PdfSize backgroundSize = new PdfSize();

            // Zero stays in effect when the image is rejected, so no vertical space is claimed.
            keepBottomMargin = 0;

            keepTime++;

            // The multiplication by 1.0 keeps the division in floating point; for a 200 x 100
            // image the ratio is 2.
            double aspectRatio = image.Width * 1.0 / image.Height;

            // Fit the largest size that keeps the aspect ratio. For a 200 x 100 image, width 500
            // and no margins: height 400 gives 500 x 250; height 200 gives 250 > 200, so the width
            // becomes 200 * 2 = 400 and the size 400 x 200.
            if(imageWidth == 0 && imageHeight == 0)
            {
                // calculate dimensions automaticaly.
                double availableWidth = width - InnerMargins.Left - InnerMargins.Right - OuterMargins.Left - OuterMargins.Right;
                double availableHeight = height - InnerMargins.Top - InnerMargins.Bottom - OuterMargins.Top - OuterMargins.Bottom;

                contentSize.Width = availableWidth;
                contentSize.Height = availableHeight;
                
                double contentHeight = availableWidth / aspectRatio;

                if (contentHeight > availableHeight)
                {
                    contentSize.Width = availableHeight * aspectRatio;
                }
                else
                {
                    contentSize.Height = contentHeight;
                }
            }
            else
            {
                if(sizeIsRelativeToAvailableSpace)
                {
                    // Percentages are taken of the full width and height, not of the space left
                    // inside the margins. Width 500 with ImageWidth 50 gives 250.
                    contentSize.Width = width * imageWidth / 100;
                    contentSize.Height = height * imageHeight / 100;
                }
                else
                {
					contentSize.Width = imageWidth;
					contentSize.Height = imageHeight;
				}

                // Fill in a zero dimension from the ratio: with width 250 and ratio 2, height 0
                // becomes 125.
                if (imageHeight == 0)
                {
                    contentSize.Height = contentSize.Width / aspectRatio;
                }
                else if(imageWidth == 0)
                {
					contentSize.Width = contentSize.Height * aspectRatio;
				}
			}

            layoutResult = 1;

            // The width test counts all four horizontal margins, but the height test below counts
            // only the top margins.
            if (contentSize.Width + InnerMargins.Left + InnerMargins.Right + OuterMargins.Left + OuterMargins.Right > width)
            {
                // On later calls since BeginLayout the result stays 1, so an image that does not
                // fit is still placed.
                if(keepTime == 1)
                    layoutResult = -1; // content is too long.
            }
            else if(contentSize.Height + InnerMargins.Top + OuterMargins.Top > height)
            {
                if (keepTime == 1)
                    layoutResult = -1; // content is too long.
            }

            if (layoutResult == 1)
            {
                backgroundSize.Width = contentSize.Width + InnerMargins.Left + InnerMargins.Right;
                backgroundSize.Height = contentSize.Height + InnerMargins.Top + InnerMargins.Bottom;

                switch (horizontalAlign)
                {
                    case PdfGraphicAlign.Near:
                        {
                            contentOffsetAdjustment.X = OuterMargins.Left + InnerMargins.Left;
                        }
                        break;
                    case PdfGraphicAlign.Center:
                        {
                            // Centred in the full width and then kept clear of the left margins.
                            // Width 500 and image width 300 give 100.
                            contentOffsetAdjustment.X = (width - contentSize.Width) / 2;

                            if (contentOffsetAdjustment.X < InnerMargins.Left + OuterMargins.Left)
                                contentOffsetAdjustment.X = InnerMargins.Left + OuterMargins.Left;
                        }
                        break;
                    case PdfGraphicAlign.Far:
                        {
                            contentOffsetAdjustment.X = width - contentSize.Width - InnerMargins.Right - OuterMargins.Right;
                        }
                        break;
                }

                switch (verticalAlign)
                {
                    case PdfGraphicAlign.Near:
                        {
                            contentOffsetAdjustment.Y = OuterMargins.Top + InnerMargins.Top;

                            // Top alignment claims only the space actually used, so following
                            // content can continue below the image.
                            keepBottomMargin = contentSize.Height + InnerMargins.Top + InnerMargins.Bottom + OuterMargins.Top + OuterMargins.Bottom;
                        }
                        break;
                    case PdfGraphicAlign.Center:
                        {
                            contentOffsetAdjustment.Y = (height - contentSize.Height) / 2;

                            if (contentOffsetAdjustment.Y < InnerMargins.Top + OuterMargins.Top)
                                contentOffsetAdjustment.Y = InnerMargins.Top + OuterMargins.Top;

                            // remaining space left empty!
                            keepBottomMargin = height;
                        }
                        break;
                    case PdfGraphicAlign.Far:
                        {
                            contentOffsetAdjustment.Y = height - contentSize.Height - InnerMargins.Bottom - OuterMargins.Bottom;

                            keepBottomMargin = height;
                        }
                        break;
                }

                // The background rectangle starts one inner margin before the image on each axis.
                backgroundOffsetAdjustment.X = contentOffsetAdjustment.X - InnerMargins.Left;
                backgroundOffsetAdjustment.Y = contentOffsetAdjustment.Y - InnerMargins.Top;
            }

			// The rectangles are filled even after rejection; they then hold zero sizes at the
			// given position.
			visualRect[0].Left = left + contentOffsetAdjustment.X;
			visualRect[0].Top = top + contentOffsetAdjustment.Y;
			visualRect[0].Width = contentSize.Width;
			visualRect[0].Height = contentSize.Height;

			visualRect[1].Left = left + backgroundOffsetAdjustment.X;
			visualRect[1].Top = top + backgroundOffsetAdjustment.Y;
			visualRect[1].Width = backgroundSize.Width;
			visualRect[1].Height = backgroundSize.Height;

			visualRect[2].Left = left + backgroundOffsetAdjustment.X - OuterMargins.Left;
			visualRect[2].Top = top + backgroundOffsetAdjustment.Y - OuterMargins.Top;
			visualRect[2].Width = backgroundSize.Width + OuterMargins.Left + OuterMargins.Right;
			visualRect[2].Height = backgroundSize.Height + OuterMargins.Top + OuterMargins.Bottom;

            return layoutResult;
        }

		internal override void Draw(PdfGraphics graphics, double left, double top, double width, double height, PdfVisualRectangle[] visualRect)
        {
            PdfImage image = this.image;

            // The background is painted first so the image lies on top of it.
            if (Background != null)
            {
                graphics.DrawRectangle(Background, visualRect[1].Left, visualRect[1].Top, visualRect[1].Width, visualRect[1].Height);
            }

            graphics.DrawImage(image, visualRect[0].Left, visualRect[0].Top, visualRect[0].Width, visualRect[0].Height);
        }
    }
}
