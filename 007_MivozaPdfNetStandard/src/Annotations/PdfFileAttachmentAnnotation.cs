using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// File attachment annotation: an icon on the page that holds an embedded file.
    /// </summary>
    public class PdfFileAttachmentAnnotation : PdfMarkupAnnotation
    {
        private const double IconSize = 20;

        private PdfDocumentFileAttachment file;

        /// <summary>
        /// Initializes a new instance of the PdfFileAttachmentAnnotation class with the PushPin icon and an empty file.
        /// </summary>
        public PdfFileAttachmentAnnotation()
            : base()
        {
            this.ViewProcess[PdfNames.Subtype] = new PdfCosName("/FileAttachment");
            this.ViewProcess[PdfNames.Name] = new PdfCosName("/PushPin");
            this.ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, IconSize, IconSize });
            this.visualRectangle = new PdfVisualRectangle(0, 0, IconSize, IconSize);
            this.annotationType = PdfAnnotationType.FileAttachment;
            this.NoZoom = true;
            this.NoRotate = true;
            this.Print = true;

            this.file = new PdfDocumentFileAttachment();
            this.ViewProcess[PdfNames.FS] = this.file.FileSpecification.Dictionary;
        }

        internal PdfFileAttachmentAnnotation(PdfCosDictionary annotationDictionary)
            : base(annotationDictionary)
        {
            this.annotationType = PdfAnnotationType.FileAttachment;
            PdfCosDictionary fileSpecDictionary = this.ViewProcess[PdfNames.FS] as PdfCosDictionary;
            if (fileSpecDictionary != null)
            {
                this.file = new PdfDocumentFileAttachment(fileSpecDictionary);
            }
        }

        /// <summary>
        /// Gets or sets the name of the attached file.
        /// </summary>
        public string FileName
        {
            get { return this.file.FileName; }
            set { this.file.FileName = value; }
        }

        /// <summary>
        /// Gets or sets the content of the attached file.
        /// </summary>
        public byte[] Payload
        {
            get { return this.file.Payload; }
            set { this.file.Payload = value; }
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
