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

        private ComponentContext fileSpecification;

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

            EmbeddedFilesDictionary embeddedFiles = new EmbeddedFilesDictionary();
            embeddedFiles.File = new EmbeddedFileStream();
            this.fileSpecification = new ComponentContext();
            this.fileSpecification.LoadWindow = embeddedFiles;
            this.ViewProcess[PdfNames.FS] = this.fileSpecification.EditStore;
        }

        internal PdfFileAttachmentAnnotation(PdfCosDictionary annotationDictionary)
            : base(annotationDictionary)
        {
            this.annotationType = PdfAnnotationType.FileAttachment;
            PdfCosDictionary fileSpecDictionary = this.ViewProcess[PdfNames.FS] as PdfCosDictionary;
            if (fileSpecDictionary != null)
            {
                this.fileSpecification = new ComponentContext(fileSpecDictionary);
            }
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
