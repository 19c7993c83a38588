/*
 * Rewrites a content stream so that subscribers can replace or remove each drawn image. For each
 * image-drawing operator, the code looks up the named XObject in the resource dictionary of the
 * current content stream container. If DecodeOldImage is set, it decodes that image, then raises
 * ReplaceImage with the image and its name. When a handler marks the image as changed, the code
 * either stores the new image stream and emits an operator that draws it, or drops the operator
 * and clears the old resource entry. All other operators are passed through unchanged.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Content;

namespace Mivoza.Pdf.Transforms
{
    /// <summary>
    /// Represents the Pdf replace image transform.
    /// </summary>
    public class PdfReplaceImageTransform : PdfPageTransform
    {
        /// <summary>
        /// Backs DecodeOldImage; when false, no decoding happens and handlers receive a null old
        /// image.
        /// </summary>
        private bool mOldImage;

        /// <summary>
        /// Create PdfReplaceImageTransform.
        /// </summary>
        public PdfReplaceImageTransform()
        {          
            mOldImage = false;
        }

        /// <summary>
        /// Occurs when an image drawn on the page can be replaced.
        /// </summary>
        public event EventHandler<PdfReplaceImageEventArgs> ReplaceImage;

        /// <summary>
        /// Gets or sets value indicating whether old image should be decoded.
        /// </summary>
        public bool DecodeOldImage
        {
            get { return mOldImage; }
            set { mOldImage = value; }
        }

        /// <summary>
        /// Transforms PDF content operator.
        /// </summary>
        /// <param name="input">The input operator.</param>
        /// <param name="output">The output operators collection.</param>
        protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
        {
            if (input is PdfDisplayImageXObjectOperator)
            {
                PdfDisplayImageXObjectOperator imageOperator = input as PdfDisplayImageXObjectOperator;
                // If the container has no resource dictionary, the image operator is emitted as it
                // is.
                PdfCosDictionary pdfResourcesDictionary = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
                
                if (pdfResourcesDictionary != null)
                {
                    PdfCosDictionary pdfXObjectsDictionary = pdfResourcesDictionary[PdfNames.XObject] as PdfCosDictionary;

                    if (pdfXObjectsDictionary != null)
                    {
                        // ImageID is the resource name; if that entry is not a stream, the old
                        // image stays null but the event is still raised.
                        PdfCosStream pdfImageStream = pdfXObjectsDictionary[imageOperator.ImageID] as PdfCosStream;

                        PdfVisualImage oldImage = pdfImageStream != null ? (mOldImage ? PdfImageDecoder.DecodeImage(pdfImageStream, true) : null) : null;

                        if (ReplaceImage != null)
                        {
                            PdfReplaceImageEventArgs eventArgs = new PdfReplaceImageEventArgs(oldImage, imageOperator.ImageID);

                            ReplaceImage(this, eventArgs);

                            if (eventArgs.ImageChanged)
                            {
                                if (eventArgs.NewImage != null)
                                {
                                    // Storing the new stream under NewImageID lets the replacement
                                    // operator resolve it; if NewImageID equals the old ID, the
                                    // old entry is overwritten.
                                    pdfXObjectsDictionary[eventArgs.NewImageID] = (PdfCosObject)eventArgs.NewImage.ImageStream;
                                    input = new PdfDisplayImageXObjectOperator(eventArgs.NewImageID);
                                }
                                else
                                {
                                    // A null input is skipped at the end, so the image is no
                                    // longer drawn.
                                    input = null;
                                    pdfXObjectsDictionary[imageOperator.ImageID] = null;
                                    
                                }
                            }
                        }
                    }
                }
            }

            // Every operator reaches this point, including image operators whose resources were
            // not found.
            if (input != null)
                output.Add(input);
        }        
    }
}
