using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Text annotation: a "sticky note" shown as an icon; its text pops up when the icon is opened.
    /// </summary>
    public class PdfTextAnnotation : PdfMarkupAnnotation
    {
        private const double IconSize = 20;

        /// <summary>
        /// Initializes a new instance of the PdfTextAnnotation class with the Note icon.
        /// </summary>
        public PdfTextAnnotation()
            : base()
        {
            this.ViewProcess[PdfNames.Subtype] = PdfNames.Text;
            this.ViewProcess[PdfNames.Name] = PdfNames.Note;
            this.ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, IconSize, IconSize });
            this.visualRectangle = new PdfVisualRectangle(0, 0, IconSize, IconSize);
            this.annotationType = PdfAnnotationType.Text;
            this.NoZoom = true;
            this.NoRotate = true;
            this.Print = true;
        }

        internal PdfTextAnnotation(PdfCosDictionary annotationDictionary)
            : base(annotationDictionary)
        {
            this.annotationType = PdfAnnotationType.Text;
        }

        /// <summary>
        /// Gets or sets the position of the icon's top left corner, in visual (top-down) page coordinates.
        /// The icon keeps its size.
        /// </summary>
        public PdfPoint Location
        {
            get
            {
                PdfVisualRectangle rectangle = this.VisualRectangle;
                return new PdfPoint(rectangle.Left, rectangle.Top);
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Location");
                }
                PdfVisualRectangle rectangle = this.VisualRectangle;
                double width = rectangle != null && rectangle.Width > 0 ? rectangle.Width : IconSize;
                double height = rectangle != null && rectangle.Height > 0 ? rectangle.Height : IconSize;
                this.VisualRectangle = new PdfVisualRectangle(value.X, value.Y, width, height);
            }
        }
    }
}
