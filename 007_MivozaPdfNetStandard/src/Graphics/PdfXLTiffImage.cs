using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;
using System;
using System.IO;
using Mivoza.Pdf.Imaging.Tiff;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents TIFF image XL in PDF.
    /// </summary>
    public class PdfXLTiffImage : PdfImage
    {
        private LineInfo lineInfo;
        private int lineInfoCount;
                
        /// <summary>
        /// Initializes a new instance of <see cref="PdfXLTiffImage"/> from stream.
        /// </summary>
        /// <param name="stream">Stream that contains TIFF XL (PDF XL) image data.</param>
        public PdfXLTiffImage(Stream stream) : this(stream, 0)
        {            
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PdfXLTiffImage"/> from stream.
        /// </summary>
        /// <param name="stream">Stream that contains TIFF XL (PDF XL) image data.</param>
        /// <param name="disposeStream">Indicates whether to dispose stream after copying data into image. </param>
        public PdfXLTiffImage(Stream stream, bool disposeStream) : this(stream, 0, disposeStream)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PdfXLTiffImage"/> from stream.
        /// </summary>
        /// <param name="stream">Stream that contains TIFF XL (PDF XL) image data.</param>
        /// <param name="frameIndex">Index of frame to read from TIFF image file.</param>
        public PdfXLTiffImage(Stream stream, int frameIndex) : this(stream, frameIndex, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PdfXLTiffImage"/> from stream.
        /// </summary>
        /// <param name="stream">Stream that contains TIFF XL (PDF XL) image data.</param>
        /// <param name="frameIndex">Index of frame to read from TIFF image file.</param>
        /// <param name="disposeStream">Indicates whether to dispose stream after copying data into image. </param>
        public PdfXLTiffImage(Stream stream, int frameIndex, bool disposeStream)
        {
            LoadImage(stream, frameIndex, disposeStream);          
        }
                        
        private void LoadImage(Stream stream, int frameIndex, bool disposeStream)
        {
            lineInfo = new LineInfo();
            lineInfo.Read(stream, 0L, false, true);
            lineInfoCount = lineInfo.Frames.Count;

            LoadFrame(frameIndex, disposeStream);
        }
                
        /// <summary>
        /// Gets the number of frames of TIFF image.
        /// </summary>
        public int FrameCount
        {
            get { return lineInfoCount; }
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

        private void LoadFrame(int activeFrame, bool disposeStream)
        {
            // adjust value to valid frame index.
            if (activeFrame > lineInfo.Frames.Count - 1)
            {
                activeFrame = lineInfo.Frames.Count - 1;
            }

            if (activeFrame < 0)
            {
                activeFrame = 0;
            }
            
            SelectionHelper image = lineInfo.Frames[activeFrame];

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
                    default:
                        break;
                }
            }

            // check image width or height, if either is zero throw exception.
            if (image.Width * image.Height == 0)
            {
                throw new TiffDecodeException("Invalid TIFF image, width or height is zero.");
            }

          ImageStream = image.CreateImageStream(disposeStream);
          colorSpace = PdfColorSpace.CreateFromCosColorSpace(ImageStream[PdfNames.ColorSpace]);

        }

    }
}
