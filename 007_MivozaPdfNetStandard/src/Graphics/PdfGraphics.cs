/*
 * Records drawing commands into one content stream owned by a PdfContentStreamContainer. Each
 * drawing call applies its pen or brush through the PdfGraphicsState on top of a stack, appends
 * path, text or XObject operators through ActionSet to contentStream.InternalStream, and registers
 * fonts, images, shadings and extended states as named resources on the container. Save and
 * restore calls push and pop that stack alongside the save and restore operators they write. Text
 * is drawn as a single line at a point, as wrapped lines in a box, or as formatted content;
 * formatted content is rendered in several passes over the same computed lines and then given page
 * link annotations. CompressAndClose flate-encodes the buffer, and Reset empties it for reuse.
 */
using System;
using System.Collections.Generic;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics.Svg;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Drawing surface bound to one container. The constructor is internal, so instances come from
    /// inside the assembly, and the container and stream stay reachable internally through the
    /// properties below.
    /// </summary>
    public class PdfGraphics
    {
        #region Private Variables

        /// <summary>
        /// Owner of the resource dictionaries. Every resource name written into the stream comes
        /// from one of its Add...Resource methods, so operators and resources match only while both
        /// target this same container.
        /// </summary>
        protected PdfContentStreamContainer graphicsContainer;
        /// <summary>
        /// Buffer that receives every operator. CompressAndClose replaces its InternalStream with
        /// an encoded one, and Reset truncates or recreates it.
        /// </summary>
        private PdfCosStream contentStream;
        /// <summary>
        /// Never empty after construction: the constructor and Reset each push a bottom entry,
        /// RestoreGraphicsState refuses to pop it, and GraphicsState peeks the top.
        /// </summary>
        private System.Collections.Generic.Stack<PdfGraphicsState> graphicsStates;

        #endregion


        #region Constructors

        /// <summary>
        /// Binds the container, seeds the state stack with one entry and creates an empty,
        /// unfiltered stream, in that order.
        /// </summary>
        internal PdfGraphics(PdfContentStreamContainer container)
        {
            this.graphicsContainer = container;

            this.graphicsStates = new System.Collections.Generic.Stack<PdfGraphicsState>();

            // Bottom state of the stack, with an empty dash pattern and the dash phase, line cap
            // and line join values set below. Reset later replaces it with a default-constructed
            // PdfGraphicsState.
            PdfGraphicsState initialState = new PdfGraphicsState();

            initialState.DashPhase = 9.9999999E+07;
            initialState.DashPattern = new double[0];
            initialState.LineCap = (PdfLineCap)99999;
            initialState.LineJoin = (PdfLineJoin)99999;

            this.graphicsStates.Push(initialState);

            // A fresh in-memory stream with no Filter entry; operators are appended uncompressed
            // until CompressAndClose is called.
            this.contentStream = new PdfCosStream();
            this.contentStream.InternalStream = new PdfBlockStream();
            this.contentStream.ListConnection = true;
        }

        #endregion


        #region Internal Properties

        /// <summary>
        /// Gives internal code such as barcodes or subclasses the same container that receives
        /// resources from this class.
        /// </summary>
        internal PdfContentStreamContainer Container 
        { 
            get { return this.graphicsContainer; } 
        }


        /// <summary>
        /// The setter swaps the whole target stream. Later drawing calls write to the new stream,
        /// and the state stack is left as it is.
        /// </summary>
        internal PdfCosStream ContentStream
        {
            get { return this.contentStream; }
            set { this.contentStream = value; }
        }


        /// <summary>
        /// Top of the stack. Peek throws on an empty stack, and the rule that the bottom entry is
        /// never popped prevents that.
        /// </summary>
        internal PdfGraphicsState GraphicsState
        {
            get { return this.graphicsStates.Peek(); }
        }

        #endregion


        #region Internal Methods

        /// <summary>
        /// Prepares the object to draw from scratch. It removes the Filter entry so the stream is
        /// no longer marked compressed, empties or recreates the buffer, and collapses the state
        /// stack to a single default state. Resources already added to the container are not
        /// touched.
        /// </summary>
        internal virtual void Reset()
        {
            this.contentStream[PdfNames.Filter] = null;

            if (this.contentStream.InternalStream != null)
            {
                // Truncation keeps the same stream instance, including one produced by
                // CompressAndClose, so a caller that holds InternalStream keeps writing into the
                // now-empty buffer.
                this.contentStream.InternalStream.SetLength(0);
            }
            else
            {
                this.contentStream.InternalStream = new PdfBlockStream();
            }

            this.graphicsStates.Clear();
            this.graphicsStates.Push(new PdfGraphicsState());
        }

        #endregion


        #region DrawLine Methods

        /// <summary>
        /// Strokes one straight segment. A null pen writes nothing, not even a state change. The
        /// pen is applied before the path is added so the stroke uses its settings.
        /// </summary>
        public void DrawLine(PdfPen pen, double x1, double y1, double x2, double y2)
        {
            if (pen != null)
            {
                this.GraphicsState.Apply(this.contentStream.InternalStream, pen, this.graphicsContainer);

                ActionSet.AddLine(this.contentStream.InternalStream, x1, y1, x2, y2);

                ActionSet.Stroke(this.contentStream.InternalStream);
            }
        }

        /// <summary>
        /// Point overload that unpacks both points; the null-pen rule still holds.
        /// </summary>
        public void DrawLine(PdfPen pen, PdfPoint pt1, PdfPoint pt2)
        {
            DrawLine(pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
        }

        #endregion


        #region DrawRectangle Methods

        /// <summary>
        /// The short overloads route to the seven-argument form, passing a null brush or pen where
        /// none is given and rotation 0 where it is omitted.
        /// </summary>
        public void DrawRectangle(PdfPen pen, double x, double y, double width, double height)
        {
            DrawRectangle(pen, null, x, y, width, height, 0);
        }

        public void DrawRectangle(PdfPen pen, double x, double y, double width, double height, double rotation)
        {
            DrawRectangle(pen, null, x, y, width, height, rotation);
        }

        public void DrawRectangle(PdfBrush brush, double x, double y, double width, double height)
        {
            DrawRectangle(null, brush, x, y, width, height, 0);
        }

        public void DrawRectangle(PdfBrush brush, double x, double y, double width, double height, double rotation)
        {
            DrawRectangle(null, brush, x, y, width, height, rotation);
        }

        public void DrawRectangle(PdfPen pen, PdfBrush brush, double x, double y, double width, double height)
        {
            DrawRectangle(pen, brush, x, y, width, height, 0);
        }

        /// <summary>
        /// Core rectangle routine shared by all overloads. Nothing is written when both pen and
        /// brush are null. Both Apply calls always run, with a null argument when only one of pen
        /// or brush is given.
        /// </summary>
        public void DrawRectangle(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double rotation)
        {
            if (pen != null || brush != null)
            {
                this.GraphicsState.Apply(this.contentStream.InternalStream, pen, this.graphicsContainer);
                this.GraphicsState.Apply(this.contentStream.InternalStream, brush, this.graphicsContainer);

                // Rotation is handed to AddRectangle along with the box; no matrix is concatenated
                // here.
                ActionSet.AddRectangle(this.contentStream.InternalStream, x, y, width, height, rotation);

                // The paint operator follows from what is present: pen and brush give a nonzero
                // fill plus stroke in one operator, a pen alone strokes, a brush alone fills with
                // the nonzero rule.
                if (pen != null && brush != null)
                {
                    ActionSet.FillNonZeroStroke(this.contentStream.InternalStream);
                }
                else
                {
                    if (pen != null)
                        ActionSet.Stroke(this.contentStream.InternalStream);
                    else
                        ActionSet.FillNonZero(this.contentStream.InternalStream);
                }
            }
        }


        #endregion


        #region DrawRoundRectangle Methods


        /// <summary>
        /// Overloads route to the nine-argument form with null pen or brush and rotation 0 where
        /// missing.
        /// </summary>
        public void DrawRoundRectangle(PdfPen pen, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight)
        {
            DrawRoundRectangle(pen, null, x, y, width, height, ellipseWidth, ellipseHeight, 0);
        }

        public void DrawRoundRectangle(PdfPen pen, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight, double rotation)
        {
            DrawRoundRectangle(pen, null, x, y, width, height, ellipseWidth, ellipseHeight, rotation);
        }

        public void DrawRoundRectangle(PdfBrush brush, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight)
        {
            DrawRoundRectangle(null, brush, x, y, width, height, ellipseWidth, ellipseHeight, 0);
        }

        public void DrawRoundRectangle(PdfBrush brush, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight, double rotation)
        {
            DrawRoundRectangle(null, brush, x, y, width, height, ellipseWidth, ellipseHeight, rotation);
        }

        public void DrawRoundRectangle(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight)
        {
            DrawRoundRectangle(pen, brush, x, y, width, height, ellipseWidth, ellipseHeight, 0);
        }

        /// <summary>
        /// Same pen and brush rule and operator choice as DrawRectangle. ellipseWidth and
        /// ellipseHeight are passed unchanged to AddRoundRectangle together with the box and
        /// rotation.
        /// </summary>
        public void DrawRoundRectangle(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight, double rotation)
        {
            if (pen != null || brush != null)
            {
                this.GraphicsState.Apply(this.contentStream.InternalStream, pen, this.graphicsContainer);
                this.GraphicsState.Apply(this.contentStream.InternalStream, brush, this.graphicsContainer);

                ActionSet.AddRoundRectangle(this.contentStream.InternalStream, x, y, width, height, ellipseWidth, ellipseHeight, rotation);

                if (pen != null && brush != null)
                {
                    ActionSet.FillNonZeroStroke(this.contentStream.InternalStream);
                }
                else
                {
                    if (pen != null)
                        ActionSet.Stroke(this.contentStream.InternalStream);
                    else
                        ActionSet.FillNonZero(this.contentStream.InternalStream);
                }
            }
        }


        #endregion


        #region DrawPath Methods

        /// <summary>
        /// Single pen or brush overloads; the fill mode defaults further down.
        /// </summary>
        public void DrawPath(PdfPen pen, PdfPath path)
        {
            DrawPath(pen, null, path);
        }

        public void DrawPath(PdfBrush brush, PdfPath path)
        {
            DrawPath(null, brush, path);
        }

        public void DrawPath(PdfBrush brush, PdfPath path, PdfFillMode fillMode)
        {
            DrawPath(null, brush, path, fillMode);
        }

        /// <summary>
        /// Without a fill mode the nonzero winding rule is used.
        /// </summary>
        public void DrawPath(PdfPen pen, PdfBrush brush, PdfPath path)
        {
            DrawPath(pen, brush, path, PdfFillMode.NonZeroWinding);
        }

        /// <summary>
        /// Unlike the shape methods, a null path throws even when pen and brush are both null.
        /// Otherwise the path's recorded operators are copied into the content stream and then
        /// painted.
        /// </summary>
        public void DrawPath(PdfPen pen, PdfBrush brush, PdfPath path, PdfFillMode fillMode)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path", "path cannot be null.");
            }
            if (pen != null || brush != null)
            {
                this.GraphicsState.Apply(this.contentStream.InternalStream, pen, this.graphicsContainer);
                this.GraphicsState.Apply(this.contentStream.InternalStream, brush, this.graphicsContainer);

                path.Stream.WriteTo(this.contentStream.InternalStream);

                // Fill mode matters only when a brush is present. With a pen too it selects
                // nonzero or even-odd fill-and-stroke; with a brush alone it selects the matching
                // fill. A pen alone always strokes.
                if (pen != null && brush != null)
                {
                    if (fillMode == PdfFillMode.NonZeroWinding)
                        ActionSet.FillNonZeroStroke(this.contentStream.InternalStream);
                    else
                        ActionSet.FillEvenOddStroke(this.contentStream.InternalStream);
                }
                else
                {
                    if (pen != null)
                        ActionSet.Stroke(this.contentStream.InternalStream);
                    else
                    {
                        if (fillMode == PdfFillMode.NonZeroWinding)
                            ActionSet.FillNonZero(this.contentStream.InternalStream);
                        else
                            ActionSet.FillEvenOdd(this.contentStream.InternalStream);
                    }
                }
            }
        }

        #endregion


        #region DrawEllipse Methods

        /// <summary>
        /// Ellipse overloads route to the seven-argument form with null pen or brush and rotation 0
        /// where missing.
        /// </summary>
        public void DrawEllipse(PdfPen pen, double x, double y, double width, double height)
        {
            DrawEllipse(pen, null, x, y, width, height, 0);
        }

        public void DrawEllipse(PdfPen pen, double x, double y, double width, double height, double rotation)
        {
            DrawEllipse(pen, null, x, y, width, height, rotation);
        }

        public void DrawEllipse(PdfBrush brush, double x, double y, double width, double height)
        {
            DrawEllipse(null, brush, x, y, width, height, 0);
        }

        public void DrawEllipse(PdfBrush brush, double x, double y, double width, double height, double rotation)
        {
            DrawEllipse(null, brush, x, y, width, height, rotation);
        }

        public void DrawEllipse(PdfPen pen, PdfBrush brush, double x, double y, double width, double height)
        {
            DrawEllipse(pen, brush, x, y, width, height, 0);
        }

        /// <summary>
        /// Same rule as the other shapes: both null writes nothing, both present gives fill and
        /// stroke, otherwise stroke or fill.
        /// </summary>
        public void DrawEllipse(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double rotation)
        {
            if (pen != null || brush != null)
            {
                this.GraphicsState.Apply(this.contentStream.InternalStream, pen, this.graphicsContainer);
                this.GraphicsState.Apply(this.contentStream.InternalStream, brush, this.graphicsContainer);

                ActionSet.AddEllipse(this.contentStream.InternalStream, x, y, width, height, rotation);

                if (pen != null && brush != null)
                {
                    ActionSet.FillNonZeroStroke(this.contentStream.InternalStream);
                }
                else
                {
                    if (pen != null)
                        ActionSet.Stroke(this.contentStream.InternalStream);
                    else
                        ActionSet.FillNonZero(this.contentStream.InternalStream);
                }
            }
        }

        #endregion


        #region DrawArc Methods

        /// <summary>
        /// Arc overloads route to the nine-argument form.
        /// </summary>
        public void DrawArc(PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawArc(pen, null, x, y, width, height, startAngle, sweepAngle, 0);
        }

        public void DrawArc(PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            DrawArc(pen, null, x, y, width, height, startAngle, sweepAngle, rotation);
        }

        public void DrawArc(PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawArc(null, brush, x, y, width, height, startAngle, sweepAngle, 0);
        }

        public void DrawArc(PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            DrawArc(null, brush, x, y, width, height, startAngle, sweepAngle, rotation);
        }

        public void DrawArc(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawArc(pen, brush, x, y, width, height, startAngle, sweepAngle, 0);
        }


        /// <summary>
        /// The final AddArc argument is 0 here, 1 in DrawPie and 2 in DrawChord; that argument is
        /// the only difference between the three core methods.
        /// </summary>
        public void DrawArc(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            if (pen != null || brush != null)
            {
                this.GraphicsState.Apply(this.contentStream.InternalStream, pen, this.graphicsContainer);
                this.GraphicsState.Apply(this.contentStream.InternalStream, brush, this.graphicsContainer);

                ActionSet.AddArc(this.contentStream.InternalStream, x, y, width, height, startAngle, sweepAngle, rotation, 0);

                if (pen != null && brush != null)
                {
                    ActionSet.FillNonZeroStroke(this.contentStream.InternalStream);
                }
                else
                {
                    if(pen != null)
                        ActionSet.Stroke(this.contentStream.InternalStream);
                    else
                        ActionSet.FillNonZero(this.contentStream.InternalStream);
                }
            }
        }

        #endregion


        #region DrawPie Methods

        /// <summary>
        /// The pen-only overload without rotation goes through the eight-argument pen overload,
        /// which then supplies a null brush.
        /// </summary>
        public void DrawPie(PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawPie(pen, x, y, width, height, startAngle, sweepAngle, 0);
        }

        public void DrawPie(PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            DrawPie(pen, null, x, y, width, height, startAngle, sweepAngle, rotation);
        }

        public void DrawPie(PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawPie(brush, x, y, width, height, startAngle, sweepAngle, 0);
        }

        public void DrawPie(PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            DrawPie(null, brush, x, y, width, height, startAngle, sweepAngle, rotation);
        }

        public void DrawPie(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawPie(pen, brush, x, y, width, height, startAngle, sweepAngle, 0);
        }

        public void DrawPie(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            if (pen != null || brush != null)
            {
                this.GraphicsState.Apply(this.contentStream.InternalStream, pen, this.graphicsContainer);
                this.GraphicsState.Apply(this.contentStream.InternalStream, brush, this.graphicsContainer);

                // Same as DrawArc except that 1 is passed as the last AddArc argument.
                ActionSet.AddArc(this.contentStream.InternalStream, x, y, width, height, startAngle, sweepAngle, rotation, 1);

                if (pen != null && brush != null)
                {
                    ActionSet.FillNonZeroStroke(this.contentStream.InternalStream);
                }
                else
                {
                    if (pen != null)
                        ActionSet.Stroke(this.contentStream.InternalStream);
                    else
                        ActionSet.FillNonZero(this.contentStream.InternalStream);
                }
            }
        }

        #endregion


        #region DrawChord Methods

        /// <summary>
        /// Chord overloads route through the pen-only or brush-only eight-argument forms to the
        /// core method.
        /// </summary>
        public void DrawChord(PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawChord(pen, x, y, width, height, startAngle, sweepAngle, 0);
        }

        public void DrawChord(PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            DrawChord(pen, null, x, y, width, height, startAngle, sweepAngle, rotation);
        }

        public void DrawChord(PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawChord(brush, x, y, width, height, startAngle, sweepAngle, 0);
        }

        public void DrawChord(PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            DrawChord(null, brush, x, y, width, height, startAngle, sweepAngle, rotation);
        }

        public void DrawChord(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawChord(pen, brush, x, y, width, height, startAngle, sweepAngle, 0);
        }

        public void DrawChord(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            if (pen != null || brush != null)
            {
                this.GraphicsState.Apply(this.contentStream.InternalStream, pen, this.graphicsContainer);
                this.GraphicsState.Apply(this.contentStream.InternalStream, brush, this.graphicsContainer);

                // Same as DrawArc except that 2 is passed as the last AddArc argument.
                ActionSet.AddArc(this.contentStream.InternalStream, x, y, width, height, startAngle, sweepAngle, rotation, 2);

                if (pen != null && brush != null)
                {
                    ActionSet.FillNonZeroStroke(this.contentStream.InternalStream);
                }
                else
                {
                    if (pen != null)
                        ActionSet.Stroke(this.contentStream.InternalStream);
                    else
                        ActionSet.FillNonZero(this.contentStream.InternalStream);
                }
            }
        }


        #endregion


        #region DrawBezier Methods

        /// <summary>
        /// Point overload that unpacks the four points in order.
        /// </summary>
        public void DrawBezier(PdfPen pen, PdfPoint pt1, PdfPoint pt2, PdfPoint pt3, PdfPoint pt4)
        {
            DrawBezier(pen, pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
        }

        /// <summary>
        /// Strokes a curve through AddBezier, which gets the four points in the order given. There
        /// is no fill variant, and a null pen writes nothing.
        /// </summary>
        public void DrawBezier(PdfPen pen, double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
        {
            if (pen != null)
            {
                this.GraphicsState.Apply(this.contentStream.InternalStream, pen, this.graphicsContainer);

                ActionSet.AddBezier(this.contentStream.InternalStream, x1, y1, x2, y2, x3, y3, x4, y4);

                ActionSet.Stroke(this.contentStream.InternalStream);
            }
        }


        #endregion


        #region DrawImage Methods

        /// <summary>
        /// Overloads default rotation to 0 and flip to NoFlip.
        /// </summary>
        public PdfSize DrawImage(PdfImage image, double x, double y, double width, double height)
        {
            return DrawImage(image, x, y, width, height, 0);
        }

        public PdfSize DrawImage(PdfImage image, double x, double y, double width, double height, double rotation)
        {
            return DrawImage(image, x, y, width, height, rotation, PdfFlipDirection.NoFlip);
        }

        /// <summary>
        /// Places an image and returns the size actually used once missing dimensions are filled
        /// in. Both sizes zero throws. Both negative fits the image inside the box of their
        /// absolute values, keeping the aspect ratio. Otherwise a non-positive height is derived
        /// from the width, then a non-positive width from the height, and two positive values are
        /// used as given.
        /// </summary>
        public PdfSize DrawImage(PdfImage image, double x, double y, double width, double height, double rotation, PdfFlipDirection flipDirection)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image", "image cannot be null");
            }

            if (width == 0 && height == 0)
            {
                throw new System.ArgumentOutOfRangeException("Image width and image height cannot be both zero");
            }

            PdfSize size = new PdfSize(width, height);

            // Ratio from OrientedWidth over OrientedHeight. Example: 200 by 100 gives 2.
            double imageAspectRatio = (double)image.OrientedWidth / (double)image.OrientedHeight;

            // Fit case with ratio 2: width -300 and height -100 become 300 and 100. The scaled
            // height 300 / 2 = 150 exceeds 100, so width shrinks to 100 * 2 = 200, giving 200 by
            // 100. With -100 and -100 the scaled height 50 fits, giving 100 by 50.
            if (width < 0 && height < 0)
            {
                width = -width;
                height = -height;

                size.Width = width;
                size.Height = height;

                double scaledHeight = width / imageAspectRatio;

                // Fit in
                if (scaledHeight > height)
                {
                    width = height * imageAspectRatio;
                    size.Width = width;
                }
                else
                {
                    height = scaledHeight;
                    size.Height = height;
                }
            }
            else
            {
                // Height is tested first. Example with ratio 2: width 100 and height 0 give height
                // 50, and width 0 with height 40 gives width 80.
                if (height <= 0)
                {
                    height = width / imageAspectRatio;
                    size.Height = height;
                }
                else if (width <= 0)
                {
                    width = height * imageAspectRatio;
                    size.Width = width;
                }
            }

            // When Orientation equals ProjectType.propStoreID, the image stream itself is
            // registered and drawn with width and height passed as the scale. Any other
            // orientation wraps the image in a PdfFormXObject and takes the form path, which
            // computes the scale from the form's own size.
            if (image.Orientation == ProjectType.propStoreID)
            {
                string imageResourceName = this.graphicsContainer.AddXObjectResource(image.ImageStream);

                // Each flag becomes a sign, -1 when set and 1 otherwise. The flags are tested
                // separately, so both can be set at once.
                int verticalFlip = (flipDirection & PdfFlipDirection.VerticalFlip) == PdfFlipDirection.VerticalFlip ? -1 : 1;
                int horizontalFlip = (flipDirection & PdfFlipDirection.HorizontalFlip) == PdfFlipDirection.HorizontalFlip ? -1 : 1;

                ActionSet.DrawXObject(this.contentStream.InternalStream, imageResourceName, x, y, width, height, rotation, width, height, verticalFlip, horizontalFlip);
            }
            else
            {
                PdfFormXObject formXObject = new PdfFormXObject(image);

                DrawFormXObject(formXObject, x, y, width, height, rotation, flipDirection);
            }

            // Returns the computed size, not the original arguments; for both-negative input the
            // returned values are positive.
            return size;
        }

        /// <summary>
        /// Overloads default rotation to 0 and flip to NoFlip.
        /// </summary>
        public PdfSize DrawStencilMask(PdfStencilMask stencilMask, PdfBrush brush, double x, double y, double width, double height)
        {
            return DrawStencilMask(stencilMask, brush, x, y, width, height, 0);
        }

        public PdfSize DrawStencilMask(PdfStencilMask stencilMask, PdfBrush brush, double x, double y, double width, double height, double rotation)
        {
            return DrawStencilMask(stencilMask, brush, x, y, width, height, rotation, PdfFlipDirection.NoFlip);
        }

        /// <summary>
        /// Draws a stencil mask in the brush colour. The sizing rules match DrawImage, but the
        /// aspect ratio comes from the mask stream's /Width and /Height entries.
        /// </summary>
        public PdfSize DrawStencilMask(PdfStencilMask stencilMask, PdfBrush brush, double x, double y, double width, double height, double rotation, PdfFlipDirection flipDirection)
        {
            if (stencilMask == null)
            {
                throw new ArgumentNullException("stencilMask", "stencilMask cannot be null");
            }
            // A brush without a Color is rejected like a null brush, because the brush is the only
            // source of the colour applied before the mask is drawn.
            if (brush == null || brush.Color == null)
            {
                throw new ArgumentNullException("brush", "brush cannot be null");
            }
            if (width == 0 && height == 0)
            {
                throw new System.ArgumentOutOfRangeException("Stencil mask width and stencil mask heigt cannot be both zero");
            }

            // The mask object is registered as an XObject resource before any size is computed.
            PdfCosStream stencilStencilMaskStream = stencilMask.GetMaskObject() as PdfCosStream;

            string imageResourceName = this.graphicsContainer.AddXObjectResource(stencilStencilMaskStream);

            // A missing /Width or /Height reads as 0 through the default argument.
            double imageWidth = stencilStencilMaskStream.GetKeyValueAsNumber("/Width", 0);
            double imageHeight = stencilStencilMaskStream.GetKeyValueAsNumber("/Height", 0);

            PdfSize size = new PdfSize(width, height);

            double imageAspectRatio = imageWidth / imageHeight;

            // Same fit-inside rule as DrawImage, using the mask's own ratio.
            if (width < 0 && height < 0)
            {
                width = -width;
                height = -height;

                size.Width = width;
                size.Height = height;

                double scaledHeight = width / imageAspectRatio;

                // Fit in
                if (scaledHeight > height)
                {
                    width = height * imageAspectRatio;
                    size.Width = width;
                }
                else
                {
                    height = scaledHeight;
                    size.Height = height;
                }
            }
            else
            {
                if (height <= 0)
                {
                    height = width / imageAspectRatio;
                    size.Height = height;
                }
                else if (width <= 0)
                {
                    width = height * imageAspectRatio;
                    size.Width = width;
                }
            }

            // Same sign encoding of the flip flags as DrawImage.
            int verticalFlip = (flipDirection & PdfFlipDirection.VerticalFlip) == PdfFlipDirection.VerticalFlip ? -1 : 1;
            int horizontalFlip = (flipDirection & PdfFlipDirection.HorizontalFlip) == PdfFlipDirection.HorizontalFlip ? -1 : 1;

            // Applied after the resource and size work, just before the draw operator, so the fill
            // colour in force when the mask is painted is the brush's.
            this.GraphicsState.Apply(this.contentStream.InternalStream, brush, this.graphicsContainer);

            ActionSet.DrawXObject(this.contentStream.InternalStream, imageResourceName, x, y, width, height, rotation, width, height, verticalFlip, horizontalFlip);

            return size;
        }

        #endregion


        #region DrawString Methods

        /// <summary>
        /// Point form with no pen and no width, so DrawString takes the single-line path at (x, y).
        /// </summary>
        public void DrawString(string s, PdfFont font, PdfBrush brush, double x, double y)
        {
            PdfStringAppearanceOptions options = new PdfStringAppearanceOptions(font, null, brush);

            PdfStringLayoutOptions layoutOptions = new PdfStringLayoutOptions();

            layoutOptions.X = x;
            layoutOptions.Y = y;

            DrawString(s, options, layoutOptions);
        }

        /// <summary>
        /// Box form: the rectangle's Left, Top, Width and Height become the layout options. A
        /// rectangle with zero or negative width still falls back to single-line drawing.
        /// </summary>
        public void DrawString(string s, PdfFont font, PdfBrush brush, PdfVisualRectangle rectangle)
        {
            if (rectangle == null)
            {
                throw new ArgumentNullException("rectangle");
            }

            PdfStringAppearanceOptions options = new PdfStringAppearanceOptions(font, null, brush);

            PdfStringLayoutOptions layoutOptions = new PdfStringLayoutOptions();

            layoutOptions.X = rectangle.Left;

            layoutOptions.Y = rectangle.Top;

            layoutOptions.Width = rectangle.Width;

            layoutOptions.Height = rectangle.Height;

            DrawString(s, options, layoutOptions);
        }

        /// <summary>
        /// Checks the three arguments, then dispatches on the layout width.
        /// </summary>
        public void DrawString(string s, PdfStringAppearanceOptions stringAppearanceOptions, PdfStringLayoutOptions stringLayoutOptions)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }

            if (stringAppearanceOptions == null)
            {
                throw new ArgumentNullException("stringAppearanceOptions");
            }

            if (stringLayoutOptions == null)
            {
                throw new ArgumentNullException("stringlayoutOptions");
            }

            // A width of zero or less draws one unwrapped line at X, Y, with alignment and
            // rotation passed as separate arguments; a positive width wraps into the box and reads
            // everything from the options.
            if (stringLayoutOptions.Width <= 0)
            {
                DrawSingleLineString(s, stringAppearanceOptions.Font, stringAppearanceOptions.Pen, stringAppearanceOptions.Brush, stringLayoutOptions.X, stringLayoutOptions.Y, stringLayoutOptions.Rotation, stringLayoutOptions.HorizontalAlign, stringLayoutOptions.VerticalAlign);
            }
            else
            {
                DrawMultiLineString(s, stringAppearanceOptions, stringLayoutOptions);
            }
        }

        #endregion


        #region Helper Methods

        /// <summary>
        /// Writes one line as its own text object. The steps run in a fixed order: ensure the
        /// resource dictionaries exist, apply pen and brush, register the font, record used
        /// characters for TrueType fonts, pick a rendering mode, encode, shift the anchor for
        /// alignment, emit the text, then stroke any underline or strikethrough as separate lines.
        /// </summary>
        private void DrawSingleLineString(string text, PdfFont font, PdfPen pen, PdfBrush brush, double x, double y, double rotation, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign)
        {
            // A null font or a null or empty string returns before anything is written or
            // registered.
            if (font == null || text == null || text == "")
            {
                return;
            }

            // Creates Resources and its Font sub-dictionary on the container when they are absent,
            // so both exist before AddFontResource is called.
            PdfCosDictionary resourceDictionary = this.graphicsContainer.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

            if (resourceDictionary == null)
            {
                resourceDictionary = new PdfCosDictionary();

                this.graphicsContainer.ContentStreamContainer[PdfNames.Resources] = resourceDictionary;
            }

            PdfCosDictionary resourceFontDictionary = resourceDictionary[PdfNames.Font] as PdfCosDictionary;

            if (resourceFontDictionary == null)
            {
                resourceFontDictionary = new PdfCosDictionary();

                resourceDictionary[PdfNames.Font] = resourceFontDictionary;
            }




            // Skipped when both are null, which leaves whatever state is already in force.
            if (pen != null || brush != null)
            {
                this.GraphicsState.Apply(this.contentStream.InternalStream, pen, this.graphicsContainer);
                this.GraphicsState.Apply(this.contentStream.InternalStream, brush, this.graphicsContainer);
            }

            string fontResourceName = this.graphicsContainer.AddFontResource(font);

            PdfTrueTypeFont trueTypeFont = font as PdfTrueTypeFont;

            // For TrueType fonts, FontFile is taken from the font dictionary entry under the key
            // below when that entry is a PackageType. The text's characters are then added to the
            // font's used set before encoding.
            if (trueTypeFont != null)
            {
                PackageType graphicsState = font.FontDictionary["/XFPDF:P"] as PackageType;

                if (graphicsState != null)
                {
                    trueTypeFont.FontFile = graphicsState.SourceObject as DiskService;
                }

                trueTypeFont.AddUsedCharacters(text);
            }

            // A font TextRenderingMode of -1 leaves the choice to GetTextRenderingMode, which gets
            // the pen and brush; any other value is used as it is.
            int textRenderingMode = (int)font.TextRenderingMode;

            if (textRenderingMode == -1)
                textRenderingMode = PackageSite.GetTextRenderingMode(pen, brush);



            byte[] encodedText = font.EncodeText(text);

            // Adjusts x and y by reference for alignment and rotation. The adjusted point is also
            // the origin and pivot for the decoration lines below.
            PackageSite.AlignPosition(text, font, horizontalAlign, verticalAlign, ref x, ref y, rotation);


            ActionSet.DrawText(this.contentStream.InternalStream, encodedText, fontResourceName, font.Size, textRenderingMode, x, y, rotation);


            // Decorations are drawn after the text operator through DrawLine, so each one is a
            // separate stroked path.
            if (font.Underline || font.Strikethrough)
            {
                double smallEm = font.GetTextWidth("i");
                double mediumEm = font.GetTextWidth("m");

                // Thickness from glyph widths: when "i" and "m" are the same width it is that
                // width / 10, otherwise width("i") / 3. Example: i = 3 and m = 9 give 1.
                double textLineWidth = smallEm == mediumEm ? smallEm / 10 : smallEm / 3;

                // The pen is 0.75 of the thickness, and a brush colour takes precedence over the
                // pen colour.
                PdfPen textLinePen = new PdfPen(brush != null ? brush.Color : pen.Color, textLineWidth * 0.75);

                if (font.Underline == true)
                {
                    double x1 = x;
                    // The underline is offset by +textLineWidth in y, while the strikethrough
                    // below moves by -Ascent / 2, so in these coordinates a larger y lies lower
                    // than the text.
                    double y1 = y + textLineWidth;

                    double x2 = x + font.GetTextWidth(text);
                    double y2 = y + textLineWidth;

                    // Both ends are rotated about the anchor (x, y) by the text rotation, so the
                    // line follows rotated text.
                    ActionSet.RotatePoint(x, y, x1, y1, rotation, out x1, out y1);
                    ActionSet.RotatePoint(x, y, x2, y2, rotation, out x2, out y2);

                    // DrawLine applies textLinePen through the graphics state, so the current
                    // stroke settings change as a side effect.
                    DrawLine(textLinePen, x1, y1, x2, y2);
                }

                if (font.Strikethrough == true)
                {
                    double x1 = x;
                    double x2 = x1 + font.GetTextWidth(text);

                    double y1 = y;
                    double y2 = y;

                    // A zero StrikethroughOffset falls back to half the ascent, adjusted by the
                    // line thickness; a non-zero offset is subtracted directly.
                    if (font.StrikethroughOffset == 0)
                    {
                        y1 = y1 - font.Ascent / 2 + textLineWidth;
                        y2 = y2 - font.Ascent / 2 + textLineWidth;
                    }
                    else
                    {
                        y1 -= font.StrikethroughOffset;
                        y2 -= font.StrikethroughOffset;
                    }

                    ActionSet.RotatePoint(x, y, x1, y1, rotation, out x1, out y1);
                    ActionSet.RotatePoint(x, y, x2, y2, rotation, out x2, out y2);

                    DrawLine(textLinePen, x1, y1, x2, y2);
                }
            }
        }


        /// <summary>
        /// Wraps and draws text inside the layout box. All kept lines go into one text object
        /// through relative moves, and each line's position is recorded. Underline and
        /// strikethrough are path operations, which PDF does not allow inside a text object, so
        /// they are stroked after EndText from those positions.
        /// </summary>
        private void DrawMultiLineString(string text, PdfStringAppearanceOptions appearanceOptions, PdfStringLayoutOptions layoutOptions)
        {
            // Same resource-dictionary preparation as the single-line path.
            PdfCosDictionary resourceDictionary = this.graphicsContainer.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

            if (resourceDictionary == null)
            {
                resourceDictionary = new PdfCosDictionary();

                this.graphicsContainer.ContentStreamContainer[PdfNames.Resources] = resourceDictionary;
            }

            PdfCosDictionary resourceFontDictionary = resourceDictionary[PdfNames.Font] as PdfCosDictionary;

            if (resourceFontDictionary == null)
            {
                resourceFontDictionary = new PdfCosDictionary();

                resourceDictionary[PdfNames.Font] = resourceFontDictionary;
            }

            // Unlike the single-line path, state is applied only when the pen or the brush
            // actually carries a colour.
            if ((appearanceOptions.Pen != null && appearanceOptions.Pen.Color != null) || (appearanceOptions.Brush != null && appearanceOptions.Brush.Color != null))
            {
                this.GraphicsState.Apply(this.contentStream.InternalStream, appearanceOptions.Pen, this.graphicsContainer);
                this.GraphicsState.Apply(this.contentStream.InternalStream, appearanceOptions.Brush, this.graphicsContainer);
            }

            string fontResourceName = this.graphicsContainer.AddFontResource(appearanceOptions.Font);

            PdfTrueTypeFont trueTypeFont = appearanceOptions.Font as PdfTrueTypeFont;

            if (trueTypeFont != null)
            {
                PackageType graphicsState = appearanceOptions.Font.FontDictionary["/XFPDF:P"] as PackageType;

                if (graphicsState != null)
                {
                    trueTypeFont.FontFile = graphicsState.SourceObject as DiskService;
                }

                trueTypeFont.AddUsedCharacters(text);
            }

            // Same rule as the single-line path: -1 defers the mode to GetTextRenderingMode.
            int textRenderingMode = (int)appearanceOptions.Font.TextRenderingMode;

            if (textRenderingMode == -1)
                textRenderingMode = PackageSite.GetTextRenderingMode(appearanceOptions.Pen, appearanceOptions.Brush);

            // divide text to lines
            List<string> textLines = PackageSite.SplitLines(text, appearanceOptions.Font, layoutOptions);

            double usedLineHeight = 0;
            // TrimLines returns the lines that are kept and reports their total height through
            // usedLineHeight. An empty result writes nothing, not even an empty text object.
            textLines = PackageSite.TrimLines(textLines, appearanceOptions, layoutOptions, out usedLineHeight);

            // draw all lines
            if (textLines.Count > 0)
            {
                // x and y stay at the box origin and serve as the pivot for rotating decoration
                // lines; lineX and lineY become the starting point of the text object.
                double x = layoutOptions.X;
                double y = layoutOptions.Y;

                double lineX = layoutOptions.X;
                double lineY = layoutOptions.Y;



                // Before BeginText, the starting point is offset by usedLineHeight in the
                // direction set by the rotation.
                PackageSite.OffsetPosition(ref lineX, ref lineY, 0, usedLineHeight, layoutOptions.Rotation);

                // prevTextLineDiff holds the previous line's horizontal offset, _y the vertical
                // step to the current line (0 for the first), and diffY the current line's y
                // relative to the origin, starting at usedLineHeight.
                double prevTextLineDiff = 0;

                double _y = 0;

                double diffY = usedLineHeight;



                // One text object for all lines: the rendering mode, start point and rotation are
                // set once here, and the font and size once below.
                ActionSet.BeginText(this.contentStream.InternalStream, textRenderingMode, lineX, lineY, layoutOptions.Rotation);

                ActionSet.SetTextFontAndSize(this.contentStream.InternalStream, fontResourceName, appearanceOptions.Font.Size);

                // Holds three values per drawn line, x, y and measured width, read back in steps
                // of three after EndText.
                List<double> ul = new List<double>();

                for (int j = 0; j < textLines.Count; j++)
                {
                    // Checked before trimming: a line that ends in CR or LF is never justified.
                    // Trailing spaces, CR and LF are then removed before measuring.
                    bool preserveLine = textLines[j].EndsWith("\r") || textLines[j].EndsWith("\n");
                    string line = textLines[j].TrimEnd(new char[] { '\r', '\n', ' ' });



                    // Horizontal offset inside the box. Example with box width 200: a 120-wide
                    // line is offset 40 for Center and 80 for Right; Left and Justified leave it
                    // at 0.
                    double diffX = 0;
                    double textLineWidth = appearanceOptions.Font.GetTextWidth(line);

                    if (layoutOptions.HorizontalAlign == PdfStringHorizontalAlign.Left)
                    {
                        diffX = 0;
                    }

                    if (layoutOptions.HorizontalAlign == PdfStringHorizontalAlign.Center)
                    {
                        diffX = (layoutOptions.Width - textLineWidth) / 2;
                    }

                    if (layoutOptions.HorizontalAlign == PdfStringHorizontalAlign.Right)
                    {
                        diffX = layoutOptions.Width - textLineWidth;
                    }

                    ActionSet.MoveTextPosition(this.contentStream.InternalStream, diffX - prevTextLineDiff, _y);



                    byte[] encodedText = null;

                    // Justified lines are stretched to the box width, except the last line and
                    // lines that ended in a line break, which are encoded plainly.
                    if (layoutOptions.HorizontalAlign == PdfStringHorizontalAlign.Justified && preserveLine == false)
                    {
                        if (j != textLines.Count - 1)
                        {
                            encodedText = appearanceOptions.Font.EncodeJustifiedText(line, layoutOptions.Width);
                        }
                        else
                        {
                            encodedText = appearanceOptions.Font.EncodeText(line);
                        }
                    }
                    else
                    {
                        encodedText = appearanceOptions.Font.EncodeText(line);
                    }



                    ActionSet.ShowTextArray(this.contentStream.InternalStream, encodedText);

                    // Records x + diffX, y + diffY and the width in unrotated coordinates from the
                    // box origin; rotation is applied only when the decorations are drawn.
                    ul.Add(x + diffX);
                    ul.Add(y + diffY);
                    ul.Add(textLineWidth);



                    // The next step is one line height plus LineSpacingAdjustment. It is negative
                    // so the text moves down in text space, while diffY grows by the same amount.
                    // Example: LineHeight 14 and adjustment 2 give _y = -16 and diffY + 16.
                    _y = -(appearanceOptions.Font.LineHeight + layoutOptions.LineSpacingAdjustment);
                    prevTextLineDiff = diffX;
                    diffY -= _y;
                }

                // The text object is closed before any decoration path is built.
                ActionSet.EndText(this.contentStream.InternalStream);

                if (appearanceOptions.Font.Underline || appearanceOptions.Font.Strikethrough)
                {
                    double smallEm = appearanceOptions.Font.GetTextWidth("i");
                    double mediumEm = appearanceOptions.Font.GetTextWidth("m");

                    // Same thickness rule as the single-line path, but the pen here uses the full
                    // thickness rather than 0.75 of it.
                    double textLineWidth = smallEm == mediumEm ? smallEm / 10 : smallEm / 3;

                    PdfPen textLinePen = new PdfPen(appearanceOptions.Brush != null ? appearanceOptions.Brush.Color : appearanceOptions.Pen.Color, textLineWidth);

                    // Each triple gives start x, baseline y and width. Both decorations are
                    // rotated about the box origin (x, y) by the layout rotation.
                    for (int i = 0; i < ul.Count; i += 3)
                    {
                        if (appearanceOptions.Font.Underline == true)
                        {
                            double x1 = ul[i];
                            double y1 = ul[i + 1] + textLineWidth;

                            double x2 = ul[i] + ul[i + 2];
                            double y2 = ul[i + 1] + textLineWidth;

                            ActionSet.RotatePoint(x, y, x1, y1, layoutOptions.Rotation, out x1, out y1);
                            ActionSet.RotatePoint(x, y, x2, y2, layoutOptions.Rotation, out x2, out y2);

                            DrawLine(textLinePen, x1, y1, x2, y2);
                        }

                        if (appearanceOptions.Font.Strikethrough == true)
                        {
                            double x1 = ul[i];
                            // Strikethrough on this path always uses half the ascent;
                            // StrikethroughOffset is not read here.
                            double y1 = ul[i + 1] - appearanceOptions.Font.Ascent / 2;

                            double x2 = ul[i] + ul[i + 2];
                            double y2 = ul[i + 1] - appearanceOptions.Font.Ascent / 2;

                            ActionSet.RotatePoint(x, y, x1, y1, layoutOptions.Rotation, out x1, out y1);
                            ActionSet.RotatePoint(x, y, x2, y2, layoutOptions.Rotation, out x2, out y2);

                            DrawLine(textLinePen, x1, y1, x2, y2);
                        }
                    }
                }
            }
        }

        #endregion


        #region Formatted Methods

        /// <summary>
        /// Without a size, width and height are 0; the zero height is replaced further down.
        /// </summary>
        public void DrawFormattedContent(PdfFormattedContent formattedContent, double x, double y)
        {
            DrawFormattedContent(formattedContent, x, y, 0);
        }

        /// <summary>
        /// Passes width 0 and height 0, so lines are computed for a width of 0.
        /// </summary>
        public void DrawFormattedContent(PdfFormattedContent formattedContent, double x, double y, double rotation)
        {
            DrawFormattedContent(formattedContent, x, y, 0, 0, rotation);
        }

        public void DrawFormattedContent(PdfFormattedContent formattedContent, double x, double y, double width, double height)
        {
            DrawFormattedContent(formattedContent, x, y, width, height, 0);
        }

        /// <summary>
        /// Rejects null content and negative sizes. A height of 0 is replaced by the fixed large
        /// value below before lines are fitted, so content with no given height is fitted against
        /// that value.
        /// </summary>
        public void DrawFormattedContent(PdfFormattedContent formattedContent, double x, double y, double width, double height, double rotation)
        {
            if (formattedContent == null)
                throw new ArgumentNullException("formattedContent");

            if (width < 0)
                throw new ArgumentOutOfRangeException("width");

            if (height < 0)
                throw new ArgumentOutOfRangeException("height");

            if (height == 0)
                height = 9.999999E+06;

            DrawFormattedContentBlock(formattedContent, x, y, width, height, rotation);
        }

        /// <summary>
        /// Renders formatted content inside a saved graphics state. Lines are computed for the
        /// width, then the origin is moved to (x, y), rotated, and shifted by startPosY. Only the
        /// first CountFittedLines(height) lines are drawn, in passes whose order decides what
        /// paints over what: paragraph backgrounds, block backgrounds, text, then decorations.
        /// Links are added after the state is restored.
        /// </summary>
        private void DrawFormattedContentBlock(PdfFormattedContent formattedContent, double x, double y, double width, double height, double rotation)
        {
            // fj holds the lines and their sizes from ComputeLines; every pass below indexes into
            // it.
            GroupSerializer fj = formattedContent.ComputeLines(width);

            // A total Height of zero or less returns before any resource or operator is written.
            if (fj.Height <= 0)
            {
                return;
            }
            // First line's height minus its Decent. Example: height 14 and Decent 3 give 11.
            double startPosY = fj[0].Height - fj[0].Decent;

            PdfCosDictionary resourceDictionary = this.graphicsContainer.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

            if (resourceDictionary == null)
            {
                resourceDictionary = new PdfCosDictionary();

                this.graphicsContainer.ContentStreamContainer[PdfNames.Resources] = resourceDictionary;
            }

            PdfCosDictionary resourceFontDictionary = resourceDictionary[PdfNames.Font] as PdfCosDictionary;

            if (resourceFontDictionary == null)
            {
                resourceFontDictionary = new PdfCosDictionary();

                resourceDictionary[PdfNames.Font] = resourceFontDictionary;
            }



            // The pushed copy and the save operator pair with the restore and pop below, so the
            // colours and pens applied by the passes do not stay in force afterwards.
            PdfGraphicsState newState = new PdfGraphicsState(this.GraphicsState);

            this.graphicsStates.Push(newState);

            ActionSet.SaveGraphicsState(this.contentStream.InternalStream);



            // Translation to (x, y) with the rotation added, written as one matrix. The second
            // matrix adds the vertical shift of startPosY in that rotated frame.
            PdfMatrix m = new PdfMatrix(1, 0, 0, 1, x, y);
            m.Rotate(rotation);

            ActionSet.ConcatenateMatrix(this.contentStream.InternalStream, m.M11, m.M12, m.M21, m.M22, m.TX, m.TY);
            ActionSet.ConcatenateMatrix(this.contentStream.InternalStream, 1, 0, 0, 1, 0, startPosY);

            // columnNumber is the count of lines that fit in height, and it bounds the loops of
            // every pass below.
            int columnNumber = formattedContent.CountFittedLines(height);

            DrawParagraphBackgrounds(fj, columnNumber, width);

            DrawTextBlockBackgrounds(fj, columnNumber);

            DrawTextLines(fj, columnNumber, formattedContent.WrapWidth);

            DrawTextDecorations(fj, columnNumber);

            ActionSet.RestoreGraphicsState(this.contentStream.InternalStream);

            // Popped only after the restore operator is written, matching the push that came
            // before the save.
            PdfGraphicsState oldState = this.graphicsStates.Pop();

            // Gets x and y + startPosY, the origin used before rotation, and no rotation value.
            AddLinkAnnotations(fj, x, y + startPosY, columnNumber, formattedContent.WrapWidth);
        }

        /// <summary>
        /// Fills one rectangle per paragraph that has a background colour, at the point its last
        /// line is reached. locationY walks down line by line: SpacingBefore at a paragraph's first
        /// line, SpacingAfter and Height at its last line, and otherwise Height, LineSpacing or
        /// Height * LineSpacing for Single, Exact or Multiple. Example: Height 12 with Multiple 1.5
        /// advances 18. All the formatted-content passes must keep this walk in agreement.
        /// </summary>
        private void DrawParagraphBackgrounds(GroupSerializer lines, int lineCount, double contentWidth)
        {
            double columnLocationY = 0;
            double locationY = 0;
            double firstParagraphBeforeSpacing = 0;

            for (int k = 0; k < lineCount; k++)
            {
                if (lines[k].IsParagraphBeginning)
                {
                    locationY += lines[k].SourceParagraph.SpacingBefore;

                    // For a paragraph that starts at the first line, that line's height is added
                    // to the rectangle so it reaches above the first baseline, where the origin
                    // was placed. Any other paragraph starts at the previous paragraph's end.
                    firstParagraphBeforeSpacing = k == 0 ? lines[k].Height : 0;
                }
                if (lines[k].IsParagraphEnd)
                {
                    locationY += lines[k].SourceParagraph.SpacingAfter;

                    // A background brush without a Color is skipped like a missing one.
                    if (lines[k].SourceParagraph.BackgroundColor != null)
                    {
                        if (lines[k].SourceParagraph.BackgroundColor.Color != null)
                        {
                            this.GraphicsState.Apply(this.contentStream.InternalStream, lines[k].SourceParagraph.BackgroundColor, this.graphicsContainer);

                            // The negative height spans from the current position back to
                            // columnLocationY, the end of the previous paragraph, shifted by
                            // BackgroundBaselineOffset, across the full content width.
                            ActionSet.AddRectangle(this.contentStream.InternalStream, 0, locationY - lines[k].SourceParagraph.BackgroundBaselineOffset, contentWidth, -(locationY - columnLocationY + firstParagraphBeforeSpacing), 0);
                            ActionSet.FillNonZero(this.contentStream.InternalStream);
                        }
                    }

                    // Marks where the next paragraph's background begins.
                    columnLocationY = locationY;
                }
                // Paragraph-end lines advance by their Height whatever the spacing mode, then skip
                // the switch.
                if (lines[k].IsParagraphEnd)
                {
                    locationY += lines[k].Height;
                    continue;
                }

                PdfFormattedParagraphLineSpacing type = lines[k].SourceParagraph.LineSpacingMode;
                switch (type)
                {
                    case PdfFormattedParagraphLineSpacing.Single:
                        locationY += lines[k].Height;
                        break;
                    case PdfFormattedParagraphLineSpacing.Exact:
                        locationY += lines[k].SourceParagraph.LineSpacing;
                        break;
                    case PdfFormattedParagraphLineSpacing.Multiple:
                        locationY += (lines[k].Height * lines[k].SourceParagraph.LineSpacing);
                        break;
                }
            }
        }

        /// <summary>
        /// Paints background colours for each text block and for its superscript and subscript
        /// items. x restarts at the line's X for every line, and y follows the shared spacing walk.
        /// A block's main part is its justified width when the paragraph is justified and the line
        /// ends neither a line nor the paragraph, otherwise its block width, minus the wider of its
        /// subscript and superscript widths.
        /// </summary>
        private void DrawTextBlockBackgrounds(GroupSerializer lines, int lineCount)
        {
            PdfFormattedTextBlock textBlock = null;
            PdfFormattedBlockCollection textBlocks = null;

            double columnLocationX = 0;
            double locationY = 0;

            int textBlocksCount = 0;

            for (int k = 0; k < lineCount; k++)
            {
                textBlocks = lines[k].Blocks;
                columnLocationX = lines[k].X;

                if (lines[k].IsParagraphBeginning)
                {
                    locationY += lines[k].SourceParagraph.SpacingBefore;
                }

                textBlocksCount = 0;
                while (textBlocksCount < textBlocks.Count)
                {
                    textBlock = (PdfFormattedTextBlock)textBlocks[textBlocksCount];

                    double adjustedWidth = lines[k].SourceParagraph.HorizontalAlign == PdfStringHorizontalAlign.Justified && lines[k].IsParagraphEnd == false && lines[k].IsLineEnd == false ? textBlock.JustifiedWidth : textBlock.BlockWidth;
                    // Example: BlockWidth 50, SuperscriptWidth 8 and SubscriptWidth 5 give
                    // adjustedOffset 8 and a main part of 42; the scripts start at +42 and the
                    // next block at +50.
                    double adjustedOffset = Math.Max(textBlock.SubscriptWidth, textBlock.SuperscriptWidth);

                    adjustedWidth -= adjustedOffset;

                    #region Background color

                    if (textBlock.BackgroundColor != null)
                    {
                        if (textBlock.BackgroundColor.Color != null)
                        {
                            this.GraphicsState.Apply(this.contentStream.InternalStream, textBlock.BackgroundColor, this.graphicsContainer);

                            // The rectangle covers the full line height, drawn upward with a
                            // negative height from the baseline minus the block's
                            // BackgroundBaselineOffset.
                            ActionSet.AddRectangle(this.contentStream.InternalStream, columnLocationX, locationY - textBlock.BackgroundBaselineOffset, adjustedWidth, -lines[k].Height, 0);
                            ActionSet.FillNonZero(this.contentStream.InternalStream);
                        }
                    }

                    #endregion

                    columnLocationX += adjustedWidth;

                    #region Subscript and Superscript background color

                    // p = 0 walks the superscripts and p = 1 the subscripts. Both start at the
                    // same x, just after the main part, and each is shifted by its own baseline
                    // offset.
                    for (int p = 0; p < 2; p++)
                    {
                        double baselineOffsetMod = 0;
                        List<PdfFormattedTextBlock> textBlockAdditional = null;

                        if (p == 0)
                        {
                            textBlockAdditional = textBlock.Superscript;
                            baselineOffsetMod = textBlock.SuperscriptBaselineOffset;
                        }
                        else
                        {
                            textBlockAdditional = textBlock.Subscript;
                            baselineOffsetMod = textBlock.SubscriptBaselineOffset;
                        }

                        double lastLocationX = columnLocationX;

                        for (int i = 0; i < textBlockAdditional.Count; i++)
                        {
                            PdfFormattedTextBlock textBlockAdditionalItem = textBlockAdditional[i];

                            double width = textBlockAdditionalItem.BlockWidth;

                            if (textBlockAdditionalItem.BackgroundColor != null)
                            {
                                if (textBlockAdditionalItem.BackgroundColor.Color != null)
                                {
                                    this.GraphicsState.Apply(this.contentStream.InternalStream, textBlockAdditionalItem.BackgroundColor, this.graphicsContainer);

                                    ActionSet.AddRectangle(this.contentStream.InternalStream, lastLocationX, -baselineOffsetMod + locationY, width, -textBlockAdditionalItem.BlockHeight, 0);
                                    ActionSet.FillNonZero(this.contentStream.InternalStream);
                                }
                            }

                            lastLocationX += width;
                        }
                    }

                    #endregion

                    // Skips past the script area using the wider of the two runs, whatever the
                    // actual item widths add up to.
                    columnLocationX += adjustedOffset;

                    textBlocksCount++;
                }

                // Paragraph-end lines add Height and SpacingAfter in one step and skip the spacing
                // switch.
                if (lines[k].IsParagraphEnd)
                {
                    locationY += lines[k].Height + lines[k].SourceParagraph.SpacingAfter;
                    continue;
                }

                PdfFormattedParagraphLineSpacing type = lines[k].SourceParagraph.LineSpacingMode;
                switch (type)
                {
                    case PdfFormattedParagraphLineSpacing.Single:
                        locationY += lines[k].Height;
                        break;
                    case PdfFormattedParagraphLineSpacing.Exact:
                        locationY += lines[k].SourceParagraph.LineSpacing;
                        break;
                    case PdfFormattedParagraphLineSpacing.Multiple:
                        locationY += (lines[k].Height * lines[k].SourceParagraph.LineSpacing);
                        break;
                }

                if (lines[k].IsParagraphEnd)
                {
                    locationY += lines[k].SourceParagraph.SpacingAfter;
                }
            }
        }

        /// <summary>
        /// Writes the text of every fitted line into one text object using relative moves. Each
        /// block sets its colour, rendering mode, font and size, shows its text, then its
        /// superscripts and subscripts, and advances. offsetX records how far the current line has
        /// moved right, so the end-of-line move can return to the left edge before stepping down.
        /// </summary>
        private void DrawTextLines(GroupSerializer lines, int lineCount, double contentWidth)
        {
            PdfFormattedTextBlock textBlock = null;
            string textToRender = "";
            PdfFormattedBlockCollection textBlocks = null;

            int textBlocksCount = 0;

            // Opened with 2 as the rendering-mode argument and zero position and rotation; each
            // block sets its own rendering mode before its text is shown.
            ActionSet.BeginText(this.contentStream.InternalStream, 2, 0, 0, 0);

            for (int k = 0; k < lineCount; k++)
            {
                if (lines[k].IsParagraphBeginning)
                {
                    // Spacing before a paragraph is a downward move, which is negative y in text
                    // space.
                    ActionSet.MoveTextPosition(this.contentStream.InternalStream, 0, -lines[k].SourceParagraph.SpacingBefore);
                }

                textBlocks = lines[k].Blocks;

                double offsetX = lines[k].X;

                // Lines that start at X = 0 write no horizontal move.
                if (offsetX != 0)
                {
                    ActionSet.MoveTextPosition(this.contentStream.InternalStream, offsetX, 0);
                }

                textBlocksCount = 0;

                while (textBlocksCount < textBlocks.Count)
                {
                    textBlock = (PdfFormattedTextBlock)textBlocks[textBlocksCount];

                    textToRender = textBlock.Text;

                    // Trailing spaces are trimmed only from a line's last block, so they are
                    // neither shown nor recorded as used characters.
                    if (textBlocksCount == textBlocks.Count - 1)
                    {
                        textToRender = textToRender.TrimEnd(' ');
                    }

                    if (textBlock.TextColor != null)
                    {
                        if (textBlock.TextColor.Color != null)
                        {
                            this.GraphicsState.Apply(this.contentStream.InternalStream, textBlock.TextColor, this.graphicsContainer);
                        }
                    }

                    int textRenderingMode = (int)textBlock.Font.TextRenderingMode;

                    if (textRenderingMode == -1)
                        textRenderingMode = PackageSite.GetTextRenderingMode(null, textBlock.TextColor);

                    ActionSet.SetTextRenderingMode(this.contentStream.InternalStream, textRenderingMode);

                    // The font is registered and selected again for every block, because blocks in
                    // one line may use different fonts.
                    string fontResourceName = this.graphicsContainer.AddFontResource(textBlock.Font);

                    PdfTrueTypeFont trueTypeFont = textBlock.Font as PdfTrueTypeFont;

                    if (trueTypeFont != null)
                    {
                        PackageType graphicsState = textBlock.Font.FontDictionary["/XFPDF:P"] as PackageType;

                        if (graphicsState != null)
                        {
                            trueTypeFont.FontFile = graphicsState.SourceObject as DiskService;
                        }

                        trueTypeFont.AddUsedCharacters(textToRender);
                    }

                    ActionSet.SetTextFontAndSize(this.contentStream.InternalStream, fontResourceName, textBlock.Font.Size);


                    byte[] encodedText = null;

                    double blockWidth = 0;

                    double adjustedOffset = Math.Max(textBlock.SuperscriptWidth, textBlock.SubscriptWidth);

                    // Justified encoding applies only to lines that end neither a line nor the
                    // paragraph; those lines use the block width and plain encoding.
                    if (lines[k].SourceParagraph.HorizontalAlign == PdfStringHorizontalAlign.Justified)
                    {
                        if (lines[k].IsParagraphEnd == false && lines[k].IsLineEnd == false)
                        {
                            blockWidth = textBlock.JustifiedWidth;
                            encodedText = textBlock.Font.EncodeJustifiedText(textToRender, blockWidth);
                        }
                        else
                        {
                            blockWidth = textBlock.BlockWidth;
                            encodedText = textBlock.Font.EncodeText(textToRender);
                        }
                    }
                    else
                    {
                        blockWidth = textBlock.BlockWidth;
                        encodedText = textBlock.Font.EncodeText(textToRender);
                    }

                    // Taking off the script width leaves the width of the main part; the scripts
                    // take up the rest.
                    blockWidth -= adjustedOffset;

                    #region Apply tab filling character

                    // Blocks that are ImageConverter instances are pushed right so their text ends
                    // at contentWidth. With a non-zero PrefixSequence, the gap is filled with that
                    // character repeated as many whole times as fit, placed against the right side
                    // of the gap.
                    ImageConverter fillCharacter = textBlock as ImageConverter;

                    if (fillCharacter != null)
                    {
                        // Example: contentWidth 300, offsetX 100 and blockWidth 40 give diffX 160.
                        // With charWidth 6, 26 copies fit (156). The first move is 4, the fill is
                        // shown, diffX becomes 156 and the second move is 156, 160 in total.
                        // offsetX then becomes 260.
                        double diffX = contentWidth - offsetX - blockWidth;

                        if (fillCharacter.PrefixSequence != 0)
                        {
                            double charWidth = textBlock.Font.GetTextWidth(fillCharacter.PrefixSequence.ToString());

                            // Truncation drops a partial character. A gap narrower than one
                            // character, or a negative one, gives no fill and only the single
                            // move.
                            int charCount = (int)(diffX / charWidth);

                            if (charCount > 0)
                            {
                                ActionSet.MoveTextPosition(this.contentStream.InternalStream, diffX - charCount * charWidth, 0);

                                string repeatedString = "".PadLeft(charCount, fillCharacter.PrefixSequence);

                                byte[] encodedRepeatedString = fillCharacter.Font.EncodeText(repeatedString);

                                ActionSet.ShowTextArray(this.contentStream.InternalStream, encodedRepeatedString);

                                diffX = charCount * charWidth;
                            }
                        }

                        ActionSet.MoveTextPosition(this.contentStream.InternalStream, diffX, 0);

                        offsetX = contentWidth - blockWidth;
                    }

                    #endregion

                    ActionSet.ShowTextArray(this.contentStream.InternalStream, encodedText);

                    // Moves past the main part, draws the scripts relative to that point, then
                    // adds the script width, so the next block starts after both.
                    ActionSet.MoveTextPosition(this.contentStream.InternalStream, blockWidth, 0);

                    DrawScriptBlocks(textBlock);

                    ActionSet.MoveTextPosition(this.contentStream.InternalStream, adjustedOffset, 0);

                    // Kept in step with every horizontal move made for this line, so the
                    // end-of-line move of -offsetX returns to the left edge.
                    offsetX = offsetX + blockWidth + adjustedOffset;

                    textBlocksCount++;
                }
                // The step to line k + 1 uses that line's spacing mode and height. After a
                // paragraph end, it first moves down by SpacingAfter and then by the next line's
                // Height, whatever its spacing mode. No move follows the last line.
                if (k < lines.Count - 1)
                {
                    if (lines[k].IsParagraphEnd)
                    {
                        ActionSet.MoveTextPosition(this.contentStream.InternalStream, 0, -lines[k].SourceParagraph.SpacingAfter);
                        ActionSet.MoveTextPosition(this.contentStream.InternalStream, -offsetX, -lines[k + 1].Height);
                    }
                    else
                    {
                        PdfFormattedParagraphLineSpacing type = lines[k + 1].SourceParagraph.LineSpacingMode;
                        switch (type)
                        {
                            case PdfFormattedParagraphLineSpacing.Single:
                                {
                                    ActionSet.MoveTextPosition(this.contentStream.InternalStream, -offsetX, -lines[k + 1].Height);
                                    break;
                                }
                            case PdfFormattedParagraphLineSpacing.Exact:
                                {
                                    ActionSet.MoveTextPosition(this.contentStream.InternalStream, -offsetX, -lines[k + 1].SourceParagraph.LineSpacing);
                                    break;
                                }
                            case PdfFormattedParagraphLineSpacing.Multiple:
                                {
                                    ActionSet.MoveTextPosition(this.contentStream.InternalStream, -offsetX, -lines[k + 1].Height * lines[k + 1].SourceParagraph.LineSpacing);
                                    break;
                                }
                        }
                    }
                }
            }

            ActionSet.EndText(this.contentStream.InternalStream);
        }

        /// <summary>
        /// Shows a block's superscript run (pass 0) and subscript run (pass 1), each starting from
        /// the text position the caller reached after the main part. Each pass shifts vertically by
        /// its baseline offset, shows its items left to right, then moves back by -usedWidth and
        /// -baselineOffsetMod, so the caller's position is restored for the other pass and for the
        /// caller's next move.
        /// </summary>
        private void DrawScriptBlocks(PdfFormattedTextBlock textBlock)
        {
            PdfFormattedTextBlock textBlockAdditionalItem = null;

            int textRenderingMode = 0;

            double usedWidth = 0;
            double baselineOffsetMod = 0;

            for (int k = 0; k < 2; k++)
            {
                List<PdfFormattedTextBlock> textBlockAdditional = null;

                if (k == 0)
                {
                    textBlockAdditional = textBlock.Superscript;
                    baselineOffsetMod = textBlock.SuperscriptBaselineOffset;
                }
                else
                {
                    textBlockAdditional = textBlock.Subscript;
                    baselineOffsetMod = textBlock.SubscriptBaselineOffset;
                }

                // usedWidth restarts at 0 for each run, so the first move of a run is purely
                // vertical.
                usedWidth = 0;

                ActionSet.MoveTextPosition(this.contentStream.InternalStream, usedWidth, baselineOffsetMod);

                int textBlocksCount = 0;


                while (textBlocksCount < textBlockAdditional.Count)
                {
                    textBlockAdditionalItem = textBlockAdditional[textBlocksCount];

                    if (textBlockAdditionalItem.TextColor != null)
                    {
                        if (textBlockAdditionalItem.TextColor.Color != null)
                        {
                            this.GraphicsState.Apply(this.contentStream.InternalStream, textBlockAdditionalItem.TextColor, this.graphicsContainer);
                        }
                    }

                    // Same -1 rule as for main blocks, with only the item's TextColor given.
                    textRenderingMode = (int)textBlockAdditionalItem.Font.TextRenderingMode;

                    if (textRenderingMode == -1)
                        textRenderingMode = PackageSite.GetTextRenderingMode(null, textBlockAdditionalItem.TextColor);

                    ActionSet.SetTextRenderingMode(this.contentStream.InternalStream, textRenderingMode);


                    string fontResourceName = this.graphicsContainer.AddFontResource(textBlockAdditionalItem.Font);

                    PdfTrueTypeFont trueTypeFont = textBlockAdditionalItem.Font as PdfTrueTypeFont;

                    if (trueTypeFont != null)
                    {
                        PackageType graphicsState = textBlockAdditionalItem.Font.FontDictionary["/XFPDF:P"] as PackageType;

                        if (graphicsState != null)
                        {
                            trueTypeFont.FontFile = graphicsState.SourceObject as DiskService;
                        }

                        trueTypeFont.AddUsedCharacters(textBlockAdditionalItem.Text);
                    }

                    ActionSet.SetTextFontAndSize(this.contentStream.InternalStream, fontResourceName, textBlockAdditionalItem.Font.Size);

                    byte[] encodedText = null;
                    double blockWidth = 0;
                    double adjustedOffset = Math.Max(textBlockAdditionalItem.SuperscriptWidth, textBlockAdditionalItem.SubscriptWidth);


                    // Script items are never justified: the block width and plain encoding are
                    // always used.
                    blockWidth = textBlockAdditionalItem.BlockWidth;
                    encodedText = textBlockAdditionalItem.Font.EncodeText(textBlockAdditionalItem.Text);


                    blockWidth -= adjustedOffset;
                    ActionSet.ShowTextArray(this.contentStream.InternalStream, encodedText);

                    ActionSet.MoveTextPosition(this.contentStream.InternalStream, blockWidth, 0);

                    usedWidth = usedWidth + blockWidth + adjustedOffset;

                    textBlocksCount++;
                }

                // Reverses the run's horizontal total and its vertical shift.
                ActionSet.MoveTextPosition(this.contentStream.InternalStream, -usedWidth, -baselineOffsetMod);
            }
        }

        /// <summary>
        /// Strokes underline and strikethrough for blocks and script items whose TextColor has a
        /// Color, using the same x and y walk as the background pass. Thickness follows the i/m
        /// rule with a pen of 0.75 of it, and each decorated block or item strokes its own path.
        /// </summary>
        private void DrawTextDecorations(GroupSerializer lines, int lineCount)
        {
            PdfFormattedTextBlock textBlock = null;
            PdfFormattedBlockCollection textBlocks = null;

            double columnLocationX = 0;
            double locationY = 0;

            int textBlocksCount = 0;

            for (int k = 0; k < lineCount; k++)
            {
                textBlocks = lines[k].Blocks;

                columnLocationX = lines[k].X;

                if (lines[k].IsParagraphBeginning)
                {
                    locationY += lines[k].SourceParagraph.SpacingBefore;
                }

                textBlocksCount = 0;

                while (textBlocksCount < textBlocks.Count)
                {
                    textBlock = (PdfFormattedTextBlock)textBlocks[textBlocksCount];

                    double adjustedWidth = lines[k].SourceParagraph.HorizontalAlign == PdfStringHorizontalAlign.Justified && (lines[k].IsParagraphEnd == false && lines[k].IsLineEnd == false) ? textBlock.JustifiedWidth : textBlock.BlockWidth;
                    double adjustedOffset = Math.Max(textBlock.SubscriptWidth, textBlock.SuperscriptWidth);

                    adjustedWidth -= adjustedOffset;

                    #region Underline and Strikethrough

                    if (textBlock.TextColor != null)
                    {
                        if (textBlock.TextColor.Color != null)
                        {
                            if (textBlock.Font.Underline || textBlock.Font.Strikethrough)
                            {
                                double smallEm = textBlock.Font.GetTextWidth("i");
                                double mediumEm = textBlock.Font.GetTextWidth("m");

                                double textLineWidth = smallEm == mediumEm ? smallEm / 10 : smallEm / 3;

                                PdfPen textLinePen = new PdfPen(textBlock.TextColor.Color, textLineWidth * 0.75);

                                this.GraphicsState.Apply(this.contentStream.InternalStream, textLinePen, this.graphicsContainer);


                                if (textBlock.Font.Underline == true)
                                {
                                    // The underline lies 1.5 thicknesses past the baseline.
                                    // Example: thickness 1 gives baseline + 1.5.
                                    ActionSet.MoveTo(this.contentStream.InternalStream, columnLocationX, locationY + textLineWidth * 1.5);
                                    ActionSet.LineTo(this.contentStream.InternalStream, columnLocationX + adjustedWidth, locationY + textLineWidth * 1.5);
                                }

                                if (textBlock.Font.Strikethrough == true)
                                {
                                    // A StrikethroughOffset of 0 falls back to half the ascent,
                                    // otherwise the offset is used. Script items below always use
                                    // half the ascent.
                                    double stroffset = textBlock.Font.StrikethroughOffset == 0 ? textBlock.Font.Ascent / 2 : textBlock.Font.StrikethroughOffset;

                                    ActionSet.MoveTo(this.contentStream.InternalStream, columnLocationX, locationY - stroffset);
                                    ActionSet.LineTo(this.contentStream.InternalStream, columnLocationX + adjustedWidth, locationY - stroffset);
                                }

                                // One stroke covers both lines when a font has both underline and
                                // strikethrough.
                                ActionSet.Stroke(this.contentStream.InternalStream);
                            }
                        }
                    }

                    #endregion


                    // Same main-part and script-area advance as in the background pass, so
                    // decorations line up with the painted backgrounds.
                    columnLocationX += adjustedWidth;

                    #region Subscript and Superscript underline and strikethrough

                    for (int p = 0; p < 2; p++)
                    {
                        double baselineOffsetMod = 0;
                        List<PdfFormattedTextBlock> textBlockAdditional = null;

                        if (p == 0)
                        {
                            textBlockAdditional = textBlock.Superscript;
                            baselineOffsetMod = textBlock.SuperscriptBaselineOffset;
                        }
                        else
                        {
                            textBlockAdditional = textBlock.Subscript;
                            baselineOffsetMod = textBlock.SubscriptBaselineOffset;
                        }

                        double lastLocationX = columnLocationX;

                        for (int i = 0; i < textBlockAdditional.Count; i++)
                        {
                            PdfFormattedTextBlock textBlockAdditionalItem = textBlockAdditional[i];

                            double width = textBlockAdditionalItem.BlockWidth;

                            if (textBlockAdditionalItem.TextColor != null)
                            {
                                if (textBlockAdditionalItem.TextColor.Color != null)
                                {
                                    if (textBlockAdditionalItem.Font.Underline || textBlockAdditionalItem.Font.Strikethrough)
                                    {
                                        double smallEm = textBlockAdditionalItem.Font.GetTextWidth("i");
                                        double mediumEm = textBlockAdditionalItem.Font.GetTextWidth("m");

                                        double textLineWidth = smallEm == mediumEm ? smallEm / 10 : smallEm / 3;

                                        PdfPen textLinePen = new PdfPen(textBlockAdditionalItem.TextColor.Color, textLineWidth * 0.75);

                                        this.GraphicsState.Apply(this.contentStream.InternalStream, textLinePen, this.graphicsContainer);

                                        if (textBlockAdditionalItem.Font.Underline == true)
                                        {
                                            ActionSet.MoveTo(this.contentStream.InternalStream, lastLocationX, -baselineOffsetMod + locationY + textLineWidth * 1.5);
                                            ActionSet.LineTo(this.contentStream.InternalStream, lastLocationX + width, -baselineOffsetMod + locationY + textLineWidth * 1.5);
                                        }

                                        if (textBlockAdditionalItem.Font.Strikethrough == true)
                                        {
                                            ActionSet.MoveTo(this.contentStream.InternalStream, lastLocationX, -baselineOffsetMod + locationY - textBlockAdditionalItem.Font.Ascent / 2);
                                            ActionSet.LineTo(this.contentStream.InternalStream, lastLocationX + width, -baselineOffsetMod + locationY - textBlockAdditionalItem.Font.Ascent / 2);
                                        }

                                        ActionSet.Stroke(this.contentStream.InternalStream);
                                    }
                                }
                            }

                            lastLocationX += width;
                        }
                    }

                    #endregion

                    columnLocationX += adjustedOffset;

                    textBlocksCount++;
                }

                // Paragraph-end lines add Height and SpacingAfter together and skip the spacing
                // switch.
                if (lines[k].IsParagraphEnd)
                {
                    locationY += lines[k].Height + lines[k].SourceParagraph.SpacingAfter;
                    continue;
                }

                PdfFormattedParagraphLineSpacing type = lines[k].SourceParagraph.LineSpacingMode;
                switch (type)
                {
                    case PdfFormattedParagraphLineSpacing.Single:
                        locationY += lines[k].Height;
                        break;
                    case PdfFormattedParagraphLineSpacing.Exact:
                        locationY += lines[k].SourceParagraph.LineSpacing;
                        break;
                    case PdfFormattedParagraphLineSpacing.Multiple:
                        locationY += (lines[k].Height * lines[k].SourceParagraph.LineSpacing);
                        break;
                }

                if (lines[k].IsParagraphEnd)
                {
                    locationY += lines[k].SourceParagraph.SpacingAfter;
                }
            }
        }

        /// <summary>
        /// Adds a link annotation for each block or script item that has an Action, but only when
        /// the container is a PdfPage; other containers get no links. Rectangles are in unrotated
        /// page coordinates from (x, y) and follow the same walk as the drawing passes.
        /// </summary>
        private void AddLinkAnnotations(GroupSerializer lines, double x, double y, int lineCount, double contentWidth)
        {
            PdfFormattedTextBlock textBlock = null;
            PdfFormattedBlockCollection textBlocks = null;

            double columnLocationX = 0;
            double locationY = 0;

            int textBlocksCount = 0;

            for (int k = 0; k < lineCount; k++)
            {
                textBlocks = lines[k].Blocks;

                columnLocationX = lines[k].X;

                if (lines[k].IsParagraphBeginning)
                {
                    locationY += lines[k].SourceParagraph.SpacingBefore;
                }

                textBlocksCount = 0;

                while (textBlocksCount < textBlocks.Count)
                {
                    textBlock = (PdfFormattedTextBlock)textBlocks[textBlocksCount];

                    double adjustedWidth = lines[k].SourceParagraph.HorizontalAlign == PdfStringHorizontalAlign.Justified && (lines[k].IsParagraphEnd == false && lines[k].IsLineEnd == false) ? textBlock.JustifiedWidth : textBlock.BlockWidth;
                    double adjustedOffset = Math.Max(textBlock.SubscriptWidth, textBlock.SuperscriptWidth);

                    adjustedWidth -= adjustedOffset;

                    #region Hyperlinks

                    if (textBlock.Action != null)
                    {
                        if (textBlock is ImageConverter)
                        {
                            // A fill-character block's link stretches to the right edge of the
                            // content, matching where DrawTextLines placed its text.
                            adjustedWidth = contentWidth - columnLocationX;
                        }

                        PdfPage page = this.graphicsContainer as PdfPage;
                        if (page != null)
                        {
                            Annotations.PdfLinkAnnotation link = new Annotations.PdfLinkAnnotation();
                            // The annotation is borderless, without highlight, and carries the
                            // block's action. Its rectangle spans the line height above the
                            // baseline.
                            page.Annotations.Add(link);
                            link.BorderWidth = 0;
                            link.BorderColor = null;
                            link.Action = textBlock.Action;
                            link.HighlightStyle = Annotations.PdfLinkAnnotationHighlightStyle.None;
                            link.VisualRectangle = new PdfVisualRectangle(x + columnLocationX, y + locationY - lines[k].Height, adjustedWidth, lines[k].Height);
                        }
                    }

                    #endregion

                    columnLocationX += adjustedWidth;

                    #region Subscript and Superscript hyperlinks

                    for (int p = 0; p < 2; p++)
                    {
                        double baselineOffsetMod = 0;
                        List<PdfFormattedTextBlock> textBlockAdditional = null;

                        if (p == 0)
                        {
                            textBlockAdditional = textBlock.Superscript;
                            baselineOffsetMod = textBlock.SuperscriptBaselineOffset;
                        }
                        else
                        {
                            textBlockAdditional = textBlock.Subscript;
                            baselineOffsetMod = textBlock.SubscriptBaselineOffset;
                        }

                        double lastLocationX = columnLocationX;

                        for (int i = 0; i < textBlockAdditional.Count; i++)
                        {
                            PdfFormattedTextBlock textBlockAdditionalItem = textBlockAdditional[i];

                            double width = textBlockAdditionalItem.BlockWidth;

                            if (textBlockAdditionalItem.Action != null)
                            {
                                PdfPage page = this.graphicsContainer as PdfPage;
                                if (page != null)
                                {
                                    Annotations.PdfLinkAnnotation link = new Annotations.PdfLinkAnnotation();
                                    page.Annotations.Add(link);
                                    link.BorderWidth = 0;
                                    link.BorderColor = null;
                                    link.Action = textBlockAdditionalItem.Action;
                                    link.HighlightStyle = Annotations.PdfLinkAnnotationHighlightStyle.None;
                                    // A script item's rectangle is shifted by its run's baseline
                                    // offset and is BlockHeight tall.
                                    link.VisualRectangle = new PdfVisualRectangle(x + lastLocationX, -baselineOffsetMod + y + locationY - textBlockAdditionalItem.BlockHeight, width, textBlockAdditionalItem.BlockHeight);
                                }
                            }

                            lastLocationX += width;
                        }
                    }

                    #endregion

                    columnLocationX += adjustedOffset;

                    textBlocksCount++;
                }

                // Same paragraph-end advance as the other passes, so links line up with the drawn
                // text.
                if (lines[k].IsParagraphEnd)
                {
                    locationY += lines[k].Height + lines[k].SourceParagraph.SpacingAfter;
                    continue;
                }

                PdfFormattedParagraphLineSpacing type = lines[k].SourceParagraph.LineSpacingMode;
                switch (type)
                {
                    case PdfFormattedParagraphLineSpacing.Single:
                        locationY += lines[k].Height;
                        break;
                    case PdfFormattedParagraphLineSpacing.Exact:
                        locationY += lines[k].SourceParagraph.LineSpacing;
                        break;
                    case PdfFormattedParagraphLineSpacing.Multiple:
                        locationY += (lines[k].Height * lines[k].SourceParagraph.LineSpacing);
                        break;
                }

                if (lines[k].IsParagraphEnd)
                {
                    locationY += lines[k].SourceParagraph.SpacingAfter;
                }
            }
        }

        #endregion


        #region Draw Shading

        /// <summary>
        /// Registers the shading as a resource on the container and writes the paint operator with
        /// that name; a null shading throws.
        /// </summary>
        public void DrawShading(PdfShading shading)
        {
            if (shading == null)
            {
                throw new ArgumentNullException("shading", "shading cannot be null.");
            }

            string shadingResourceName = this.graphicsContainer.AddShadingResource(shading);

            ActionSet.PaintShading(this.contentStream.InternalStream, shadingResourceName);
        }

        #endregion


        #region Clipping Methods

        public void SetClip(PdfPath path)
        {
            SetClip(path, PdfFillMode.NonZeroWinding);
        }

        /// <summary>
        /// Writes the path and then a clip operator chosen by fill mode. The clip stays in force
        /// until a RestoreGraphicsState undoes it, so wrap the call in SaveGraphicsState to limit
        /// its reach.
        /// </summary>
        public void SetClip(PdfPath path, PdfFillMode fillMode)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path", "path cannot be null.");
            }

            path.Stream.WriteTo(this.contentStream.InternalStream);

            if (fillMode == PdfFillMode.NonZeroWinding)
            {
                ActionSet.ClipNonZero(this.contentStream.InternalStream);
            }
            else
            {
                ActionSet.ClipEvenOdd(this.contentStream.InternalStream);
            }
        }

        #endregion


        #region SaveGraphicsState - RestoreGraphicsState

        /// <summary>
        /// Pushes a copy of the current state and writes the save operator. Each call must be
        /// matched by RestoreGraphicsState so the stack and the stream's nesting stay aligned.
        /// </summary>
        public void SaveGraphicsState()
        {
            PdfGraphicsState newState = new PdfGraphicsState(this.GraphicsState);

            this.graphicsStates.Push(newState);

            ActionSet.SaveGraphicsState(this.contentStream.InternalStream);
        }

        public void RestoreGraphicsState()
        {
            // Only the bottom state remains, so there is no save to match; the method throws
            // before writing anything.
            if (this.graphicsStates.Count == 1)
            {
                throw new InvalidOperationException("Invalid graphics state restore.");
            }

            ActionSet.RestoreGraphicsState(this.contentStream.InternalStream);

            PdfGraphicsState oldState = this.graphicsStates.Pop();
        }

        #endregion


        #region CompressAndClose Method

        /// <summary>
        /// Sets /Filter to FlateDecode and replaces InternalStream with the encoded result. Call it
        /// once drawing is finished; Reset removes the filter and empties the buffer for reuse.
        /// </summary>
        public void CompressAndClose()
        {
            this.contentStream[PdfNames.Filter] = PdfNames.FlateDecode;

            this.contentStream.InternalStream = LineType.FlateEncode(this.contentStream.InternalStream);
        }

        #endregion


        #region SetExtendedGraphicState

        /// <summary>
        /// Registers the extended state as a resource and selects it by name. The PdfGraphicsState
        /// stack is not updated.
        /// </summary>
        public void SetExtendedGraphicState(PdfExtendedGraphicState extendedGraphicState)
        {
            string graphicsStateResourceName = this.graphicsContainer.AddGraphicsStateResource(extendedGraphicState);

            ActionSet.SetGraphicsState(this.contentStream.InternalStream, graphicsStateResourceName);
        }

        #endregion


        #region MultiplyTransform Methods

        /// <summary>
        /// Concatenates the matrix through the stream only; the state stack is unchanged, so scope
        /// a transform with SaveGraphicsState and RestoreGraphicsState.
        /// </summary>
        public void MultiplyTransform(double m11, double m12, double m21, double m22, double tx, double ty)
        {
            ActionSet.ConcatenateMatrix(this.contentStream.InternalStream, m11, m12, m21, m22, tx, ty);
        }

        public void TranslateTransform(double tx, double ty)
        {
            MultiplyTransform(1, 0, 0, 1, tx, ty);
        }

        public void ScaleTransform(double sx, double sy)
        {
            MultiplyTransform(sx, 0, 0, sy, 0, 0);
        }

        /// <summary>
        /// The angle is in degrees and is negated before sine and cosine are taken. Example: rotate
        /// 90 gives sin -1 and cos 0, so the matrix is (0, -1, 1, 0, 0, 0). The values pass through
        /// float, so they keep only single precision.
        /// </summary>
        public void RotateTransform(double rotate)
        {
            float sin = (float)Math.Sin(-rotate * Math.PI / 180.0);
            float cos = (float)Math.Cos(-rotate * Math.PI / 180.0);

            MultiplyTransform(cos, sin, -sin, cos, 0, 0);
        }

        #endregion

        #region Bar code operations

        /// <summary>
        /// Sets the barcode's position and points its Graphics at this instance, then calls Render,
        /// which draws through that reference into this content stream.
        /// </summary>
        public void DrawBarcode(PdfBarcode barcode, double x, double y)
        {
            barcode.Left = x;
            barcode.Top = y;
            barcode.Graphics = this;
            barcode.Render();
        }

        #endregion

        #region Form XObject

        public void DrawFormXObject(PdfFormXObject formXObject, double x, double y, double width, double height)
        {
            DrawFormXObject(formXObject, x, y, width, height, 0, PdfFlipDirection.NoFlip);
        }

        public void DrawFormXObject(PdfFormXObject formXObject, double x, double y, double width, double height, double rotation)
        {
            DrawFormXObject(formXObject, x, y, width, height, rotation, PdfFlipDirection.NoFlip);
        }

        public void DrawFormXObject(PdfFormXObject formXObject, double x, double y, double width, double height, PdfFlipDirection flipDirection)
        {
            DrawFormXObject(formXObject, x, y, width, height, 0, flipDirection);
        }

        /// <summary>
        /// Zero width or height throws; negative values are allowed. An SVG drawing is rendered the
        /// first time it is drawn. The form's content container is registered as an XObject, and
        /// the scale is the target size over the form's own size, for example width 100 over a form
        /// Width of 50 gives 2.
        /// </summary>
        public void DrawFormXObject(PdfFormXObject formXObject, double x, double y, double width, double height, double rotation, PdfFlipDirection flipDirection)
        {
            if (formXObject == null)
            {
                throw new ArgumentNullException("formXObject", "formXObject cannot be null");
            }

            if (width == 0)
            {
                throw new ArgumentOutOfRangeException("width", "Form XObject width cannot be zero");
            }

            if (height == 0)
            {
                throw new ArgumentOutOfRangeException("height", "Form XObject height cannot be zero");
            }

            // IsRendered guards RenderSvgDrawing, so drawing the same SVG again reuses the content
            // already rendered.
            PdfSvgDrawing svgDrawing = formXObject as PdfSvgDrawing;
            if (svgDrawing != null)
            {
                if (svgDrawing.IsRendered == false)
                {
                    svgDrawing.RenderSvgDrawing();
                }
            }

            string formXObjectResourceName = this.graphicsContainer.AddXObjectResource(formXObject.ContentStreamContainer);

            int verticalFlip = (flipDirection & PdfFlipDirection.VerticalFlip) == PdfFlipDirection.VerticalFlip ? -1 : 1;
            int horizontalFlip = (flipDirection & PdfFlipDirection.HorizontalFlip) == PdfFlipDirection.HorizontalFlip ? -1 : 1;

            double scaleX = width / formXObject.Width;
            double scaleY = height / formXObject.Height;

            ActionSet.DrawXObject(this.contentStream.InternalStream, formXObjectResourceName, x, y, width, height, rotation, scaleX, scaleY, verticalFlip, horizontalFlip);
        }

        #endregion

        #region Marked content

        /// <summary>
        /// Begin and end operators are written as given; this class does not check that they pair
        /// up.
        /// </summary>
        public void BeginMarkedContent(string tag)
        {
            ActionSet.BeginMarkedContent(this.contentStream.InternalStream, tag);
        }

        public void BeginMarkedContent(string tag, PdfCosDictionary inlineDictionary)
        {
            ActionSet.BeginMarkedContent(this.contentStream.InternalStream, tag, inlineDictionary);
        }

        public void EndMarkedContent()
        {
            ActionSet.EndMarkedContent(this.contentStream.InternalStream);
        }

        #endregion
    }
}
