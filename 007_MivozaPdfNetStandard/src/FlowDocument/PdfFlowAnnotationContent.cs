/*
 * Places a PDF annotation as a block inside flow layout, sizing and aligning it within the space
 * the flow engine offers, then attaching it to the page when drawn. Layout computes three
 * rectangles: the annotation itself, that box grown by the inner margins, and that box grown by
 * the outer margins. GetContentHeight and Split both reset the pass counter, run one layout pass
 * and reset it again, so each measurement starts as a first pass. Draw uses the rectangles from a
 * layout to position the annotation.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{	
	#region PdfFlowAnnotationContent

	/// <summary>
	/// Represents annotation which can be added to flow document.
	/// </summary>
	public class PdfFlowAnnotationContent : PdfFlowContent
	{
		#region Constructors

		/// <summary>
		/// Initialize new instance of PdfFlowAnnotationContent class with spcified annotation.
		/// </summary>
		/// <param name="annotation"><see cref="Mivoza.Pdf.Annotations.PdfAnnotation"/> object which represents annotation.</param>		
		public PdfFlowAnnotationContent(PdfAnnotation annotation) : this(annotation, 0, 0)
		{
		}

		/// <summary>
		/// Initialize new instance of PdfFlowAnnotationContent class with spcified annotation.
		/// </summary>
		/// <param name="annotation"><see cref="Mivoza.Pdf.Annotations.PdfAnnotation"/> object which represents annotation.</param>
		/// <param name="width">The width of annotation.</param>
		/// <param name="height">The height of annotation.</param>
		public PdfFlowAnnotationContent(PdfAnnotation annotation, double width, double height)
		{
			if (annotation == null)
			{
				throw new ArgumentNullException("annotation");
			}

			// The annotation is kept by reference; Draw later adds this same object to a page and
			// changes its position.
			this.annotation = annotation;

			// A width and height of 0 both mean the annotation's own rectangle size is used; a
			// single 0 is derived from the other side through the aspect ratio.
			this.annotationWidth = width;
			this.annotationHeight = height;

			// Counts Layout calls since the last BeginLayout; only the first pass may report that
			// the annotation does not fit.
			this.layoutPass = 0;
			// When true, the width and height are percentages of the available width and height
			// rather than points.
			this.sizeIsRelative = false;

			this.horizontalAlign = PdfGraphicAlign.Near;
			this.verticalAlign = PdfGraphicAlign.Near;
		}

		#endregion
        #region Properties		

        private PdfAnnotation annotation;
        /// <summary>
        /// Result of the latest Layout: 1 when placed, -1 when the first pass found too little
        /// room.
        /// </summary>
        private int layoutResult;
        private int layoutPass;
        private bool sizeIsRelative;

        /// <summary>
        /// Gets or sets a value that indicates whether the size of annotation is relative to available space.
        /// </summary>
        public bool SizeIsRelativeToAvailableSpace
        {
            get
            {
                return sizeIsRelative;
            }

            set
            {
                sizeIsRelative = value;
            }
        }

        private double annotationWidth;

        /// <summary>
        /// Gets or sets the width of the annotation.
        /// </summary>
        /// <remarks>
        /// The width is specified in points which are 1/72 of inch.
        /// </remarks>
        public double AnnotationWidth
        {
            get
            {
                return annotationWidth;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("AnnotationWidth");
                }

                annotationWidth = value;
            }
        }

        private double annotationHeight;

        /// <summary>
        /// Gets or sets the height of the anntotation.
        /// </summary>
        /// <remarks>
        /// The height is specified in points which are 1/72 of inch.
        /// </remarks>
        public double AnnotationHeight
        {
            get
            {
                return annotationHeight;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("AnnotationHeight");
                }
                annotationHeight = value;
            }
        }

        private PdfGraphicAlign horizontalAlign;

        /// <summary>
        /// Gets or sets the horizontal align of annotation.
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

        private PdfGraphicAlign verticalAlign;

        /// <summary>
        /// Gets or sets the vertical align of annotation.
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

        #endregion
        #region Methods

        public override double GetContentHeight(double width)
        {
            // The height is cached per width, so repeated queries at the same width skip the
            // layout.
            if (widthForContentHeight != width)
            {
                widthForContentHeight = width;

                double length = 0;

                PdfVisualRectangle[] rects = new PdfVisualRectangle[]
                {
                    new PdfVisualRectangle(),
                    new PdfVisualRectangle(),
                    new PdfVisualRectangle()
                };

                BeginLayout();

                // A very large available height stops the height test from failing, so only width
                // can cause a -1. The returned result is not used; rects[2] is read either way.
                int r = Layout(0, 0, width, 999999999, rects, ref length);

                layoutPass = 0;

                // rects[2] is the outer-margin box, so the height includes both inner and outer
                // margins whatever the vertical alignment.
                contentHeight = rects[2].Height;
            }

            return contentHeight;
        }
        /// <summary>
        /// The annotation is never divided. Index 0 holds the part that fits here and index 1 the
        /// part carried forward, so the whole object lands in one slot or the other.
        /// </summary>
        internal override PdfFlowContent[] Split(double availableWidth, double availableHeight)
        {
            PdfFlowContent[] result = new PdfFlowContent[2];

            double lenThis = 0;

            PdfVisualRectangle[] rects = new PdfVisualRectangle[]
            {
                    new PdfVisualRectangle(),
                    new PdfVisualRectangle(),
                    new PdfVisualRectangle()
            };

            BeginLayout();

            int ret = Layout(0, 0, availableWidth, availableHeight, rects, ref lenThis);           

            layoutPass = 0;

            // Because layoutPass was reset first, this is always a first pass, so a -1 here means
            // the annotation does not fit.
            if (ret == 1)
            {
                result[0] = this;

                result[1] = null;
            }
            else
            {
                result[0] = null;

                result[1] = this;
            }

            return result;
        }
        internal override void BeginLayout()
        {
            layoutPass = 0;
        }
        /// <summary>
        /// Returns 1 when placed or -1 when a first pass lacks room, filling rects with the
        /// annotation box, the inner-margin box and the outer-margin box in page coordinates.
        /// lengthThis receives the vertical space consumed.
        /// </summary>
        internal override int Layout(double availableX, double availableY, double availableWidth, double availableHeight, PdfVisualRectangle[] rects, ref double lengthThis)
        {
            PdfPoint dstPoint = new PdfPoint();

            PdfSize dstSize = new PdfSize();

            PdfPoint dstOuter = new PdfPoint();

            PdfSize extentOuter = new PdfSize();

            lengthThis = 0;

            // Later passes skip the -1 results below and force placement even without room, which
            // stops content that can never fit from being deferred forever.
            this.layoutPass++;

            double origAnnotWidth = annotation.VisualRectangle.Width;

            double origAnnotHeight = annotation.VisualRectangle.Height;
                        
            // Width over height of the annotation's own rectangle, used to fill in a missing side
            // while keeping its shape.
            double aspect = (origAnnotWidth * 1) / origAnnotHeight;

            if ((this.annotationWidth == 0) && (this.annotationHeight == 0))
            {
                dstSize.Width = origAnnotWidth;
                dstSize.Height = origAnnotHeight;
            }
            else
            {
                // Example: relative width 50 with available width 400 gives 200; with height 0 and
                // an original size of 100x50, the aspect ratio is 2, giving a height of 100.
                if (sizeIsRelative)
                {
                    dstSize.Width = (availableWidth * this.annotationWidth) / 100.0;
                    dstSize.Height = (availableHeight * this.annotationHeight) / 100.0;
                }
                else
                {
                    dstSize.Width = this.annotationWidth;
                    dstSize.Height = this.annotationHeight;
                }

                if (this.annotationHeight == 0)
                {
                    dstSize.Height = dstSize.Width / aspect;
                }
                else if (this.annotationWidth == 0)
                {
                    dstSize.Width = dstSize.Height * aspect; 
                }
            }
                        
            this.layoutResult = 1;

            // The width test counts both inner and outer margins on both sides. The height test
            // runs only when width fits and counts only the top margins.
            if ((dstSize.Width + InnerMargins.Left + InnerMargins.Right + OuterMargins.Left + OuterMargins.Right) > availableWidth)
            {
                if (this.layoutPass == 1)
                {
                    this.layoutResult = -1;
                }
            }
            else if ((dstSize.Height + InnerMargins.Top + OuterMargins.Top) > availableHeight)
            {
                if (this.layoutPass == 1)
                {
                    this.layoutResult = -1;
                }                
            }

            // On a failed pass the positions and outer extent stay at zero, so only rects[0] keeps
            // the computed size, at the area's origin.
            if (this.layoutResult == 1)
            {
                extentOuter.Width = dstSize.Width + InnerMargins.Left + InnerMargins.Right;
                extentOuter.Height = dstSize.Height + InnerMargins.Top + InnerMargins.Bottom;

                switch (horizontalAlign)
                {
                    case PdfGraphicAlign.Near:
                        dstPoint.X = OuterMargins.Left + InnerMargins.Left;
                        break;
                    case PdfGraphicAlign.Center:
                        // Centers within the full available width; for example, 400 wide with a
                        // 200-wide annotation gives X = 100. The result is then raised to at least
                        // the left margins.
                        dstPoint.X = (availableWidth - dstSize.Width) / 2;
                                                
                        if (dstPoint.X < (InnerMargins.Left + OuterMargins.Left))
                        {
                            dstPoint.X = InnerMargins.Left + OuterMargins.Left;
                        }
                        
                        break;
                    case PdfGraphicAlign.Far:
                        dstPoint.X = availableWidth - dstSize.Width - InnerMargins.Right - OuterMargins.Right;
                        break;
                }

                switch (verticalAlign)
                {
                    case PdfGraphicAlign.Near:
                        // Near alignment consumes only the annotation's full extent, while Center
                        // and Far consume the whole available height so nothing follows below.
                        lengthThis = dstSize.Height + InnerMargins.Top + InnerMargins.Bottom + OuterMargins.Top + OuterMargins.Bottom;
                        dstPoint.Y = OuterMargins.Top + InnerMargins.Top;
                        break;
                    case PdfGraphicAlign.Center:
                        dstPoint.Y = (availableHeight - dstSize.Height) / 2;
                        
                        if (dstPoint.Y < (InnerMargins.Top + OuterMargins.Top))
                        {
                            dstPoint.Y = InnerMargins.Top + OuterMargins.Top;
                        }
                        lengthThis = availableHeight;
                        break;
                    case PdfGraphicAlign.Far:
                        dstPoint.Y = availableHeight - dstSize.Height - InnerMargins.Bottom - OuterMargins.Bottom;
                        lengthThis = availableHeight;
                        break;
                }

                // The inner-margin box starts one inner margin before the annotation; the outer
                // box below starts one outer margin before that.
                dstOuter.X = dstPoint.X - InnerMargins.Left;
                dstOuter.Y = dstPoint.Y - InnerMargins.Top;                
            }

            rects[0].Left = availableX + dstPoint.X;
            rects[0].Top = availableY + dstPoint.Y;
            rects[0].Width = dstSize.Width;
            rects[0].Height = dstSize.Height;

            rects[1].Left = availableX + dstOuter.X;
            rects[1].Top = availableY + dstOuter.Y;
            rects[1].Width = extentOuter.Width;
            rects[1].Height = extentOuter.Height;

            rects[2].Left = availableX + dstOuter.X - OuterMargins.Left;
            rects[2].Top = availableY + dstOuter.Y - OuterMargins.Top;
            rects[2].Width = extentOuter.Width + OuterMargins.Left + OuterMargins.Right;
            rects[2].Height = extentOuter.Height + OuterMargins.Top + OuterMargins.Bottom;

            return this.layoutResult;
        }
        /// <summary>
        /// Draw must follow a Layout that filled rects, and it ignores the available-area
        /// arguments.
        /// </summary>
        internal override void Draw(PdfGraphics graphics, double availableX, double availableY, double availableWidth, double availableHeight, PdfVisualRectangle[] rects)
        {
            if (Background != null)
            {
                // The background covers the inner-margin box, not the outer margins.
                graphics.DrawRectangle(Background, rects[1].Left, rects[1].Top, rects[1].Width, rects[1].Height);
            }

            // The annotation is attached only when drawing onto a page; other graphics containers
            // receive just the background. Each call adds the annotation to the page's collection
            // again.
            PdfPage page = graphics.Container as PdfPage;

            if (page != null)
            {
                page.Annotations.Add(annotation);

                // Text and file attachment annotations receive only a new top-left corner, keeping
                // their own size. Other annotations take the whole laid-out rectangle.
                if (annotation is PdfTextAnnotation)
                {
                    (annotation as PdfTextAnnotation).Location = new PdfPoint(rects[0].Left, rects[0].Top);
                }
                else if (annotation is PdfFileAttachmentAnnotation)
                {
                    (annotation as PdfFileAttachmentAnnotation).Location = new PdfPoint(rects[0].Left, rects[0].Top);
                }
                else
                {
                    annotation.VisualRectangle = rects[0];
                }
            }            
        }
        #endregion
    }

	#endregion
}
