using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;
using System;
using System.IO;
using Mivoza.Pdf.Imaging.Tiff;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents TIFF image in PDF.
    /// </summary>
    public class PdfTiffImage : PdfImage
    {
        private LineInfo lineInfo;
        private int lineInfoCount;
        private int frameIndex = -1;

        /// <summary>
        /// Initializes a new instance of <see cref="PdfTiffImage"/> from stream. By default image will be read from first frame.
        /// </summary>
        /// <param name="stream">Stream that contains TIFF image data.</param>
        public PdfTiffImage(Stream stream) : this(stream, 0)
        {            
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PdfTiffImage"/> from stream.
        /// </summary>
        /// <param name="stream">Stream that contains TIFF image data.</param>
        /// <param name="frameIndex">Index of frame to read from TIFF image file.</param>
        public PdfTiffImage(Stream stream, int frameIndex)
        {
            LoadImage(stream, frameIndex);          
        }
                
        private void LoadImage(Stream stream, int frameIndex)
        {
            lineInfo = new LineInfo();
            lineInfo.Read(stream);
            lineInfoCount = lineInfo.Frames.Count;
            // set active frame to invalid position to enforce image reading process.
            this.frameIndex = -1;
            ActiveFrame = frameIndex;
        }
                
        /// <summary>
        /// Gets the number of frames of TIFF image.
        /// </summary>
        public int FrameCount
        {
            get { return lineInfoCount; }
        }

        /// <summary>
        /// Gets or sets the active frame index of TIFF image.
        /// </summary>
        public int ActiveFrame
        {
            get { return frameIndex; }
            set
            {
                // avoid identical specification of index of active frame.
               if (value != frameIndex)
                {
                    frameIndex = value;
                    // adjust value to valid frame index.
                    if (frameIndex > lineInfo.Frames.Count - 1)
                    {
                        frameIndex = lineInfo.Frames.Count - 1;
                    }

                    if (frameIndex < 0)
                    {
                        frameIndex = 0;
                    }
                    
                    SelectionHelper image = lineInfo.Frames[frameIndex];

                    // check the compression mode, throw if it is unsupported.
                    if (image.Entries.ContainsKey(DatabaseScope.windowEnabled))
                    {
                        var compression = (NodeSet)(int)image.Entries[DatabaseScope.windowEnabled].Value;
                        switch (compression)
                        {
                            case NodeSet.windowEnabled:
                            case NodeSet.propStoreInitialized:
                            case NodeSet.managerLength:
                                throw new TiffDecodeException("Unsupported compression mode in TIFF image.");
                        }
                    }

                    // check image width or height, if either is zero throw exception.
                    if (image.Width * image.Height == 0)
                    {
                        throw new TiffDecodeException("Invalid TIFF image, width or height is zero.");
                    }

                    ImageStream = image.CreateImageStream(false);
                    colorSpace = PdfColorSpace.CreateFromCosColorSpace(ImageStream[PdfNames.ColorSpace]);
                }
            }
        }

        /// <inheritdoc />
        public override int Width
        {
            get { return ImageStream.GetKeyValueAsInt("/Width", 0); }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(Width), "Width cannot be less than or equal to zero.");
                }

                ImageStream[PdfNames.Width] = new PdfCosNumber(value);
            }
        }


        /// <inheritdoc />
        public override int Height
        {
            get { return ImageStream.GetKeyValueAsInt("/Height", 0); }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(Height), "Height cannot be less than or equal to zero.");
                }

                ImageStream[PdfNames.Height] = new PdfCosNumber(value);
            }
        }
    }
}
