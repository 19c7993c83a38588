/*
 * Represents the "Do" operator for an image XObject, named by its resource name. It can decode the
 * image stream it was created with. The public constructors supply no stream; only the internal
 * one stores one. The decoded image is cached after the first read. Writing emits the name and
 * opcode, or nothing at all when the name is null.
 */
using System;
using System.IO;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfDisplayImageXObjectOperator : PdfContentStreamOperator
    {
        private PdfCosStream imageStream;
        private PdfCosName imageID;
        private PdfVisualImage image;

        public PdfDisplayImageXObjectOperator()
            : base(PdfContentStreamOperatorType.DisplayXObject)
        {
        }

        /// <summary>
        /// The stream is left null here, so Image has nothing of its own to decode.
        /// </summary>
        public PdfDisplayImageXObjectOperator(PdfCosName imageID)
            : this(imageID, null)
        {
        }

        internal PdfDisplayImageXObjectOperator(PdfCosName imageID, PdfCosStream imageStream)
            : base(PdfContentStreamOperatorType.DisplayXObject)
        {
            this.imageID = imageID;
            this.imageStream = imageStream;
        }

        public PdfCosName ImageID
        {
            get
            {
                return imageID;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("ImageID");
                imageID = value;
            }
        }

        public PdfVisualImage Image
        {
            get
            {
                // A decoded result is kept and later reads return it. A null result leaves the
                // cache empty, so the next read decodes again.
                if (image == null)
                {
                    image = PdfImageDecoder.DecodeImage(imageStream, false);
                }
                return image;
            }
        }

        internal override void WriteOperator(Stream output)
        {
            // With no name set, nothing is written, so a "Do" is never emitted without its
            // operand.
            if (imageID != null)
            {
                PluginSite.WriteString(output, imageID.Value);
                output.WriteByte((byte)' ');
                base.WriteOperator(output);
            }
        }
    }
}
