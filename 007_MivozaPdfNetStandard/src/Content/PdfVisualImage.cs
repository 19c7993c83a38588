/*
 * Describes one image found on a page and can write its pixels out as raw bytes, TIFF or PNG. The
 * scanner fills the size, placement, colour space, bit depth, dictionary and, when decoded, the
 * pixel stream and masks through the internal setters. The dictionary and the pixel stream work
 * together. Save checks them and routes JPEG data back through PdfImageDecoder, then hands off to
 * the TIFF or PNG path. The ClearArea, ClearRow and Clear methods zero pixels in place, and they
 * work only when the pixel stream is a PdfMemoryStream. In that stream, rows are packed with no
 * padding, except that 1-bit rows are rounded up to whole bytes.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Imaging.Png;
using Mivoza.Pdf.Imaging.Tiff;

namespace Mivoza.Pdf.Content
{
  /// <summary>
  /// Represents image for PdfImage content.
  /// </summary>
  public class PdfVisualImage
  {        
    #region internal intrastructure

    /// <summary>
    /// Image stream dictionary. Interpolate reads it, Save passes it to the decoder for JPEG data,
    /// and SaveToTiff reads its /ImageMask and /DecodeParms keys.
    /// </summary>
    PdfCosStream _dictionary;
    bool _isImageMask = false;
    PdfVisualImageFormat _imageFormat = PdfVisualImageFormat.Raw;
    int _width = 0;
    int height = 0;
    double displayWidth = 0;
    double displayHeight = 0;
    double horizontalResolution = 0;
    double verticalResolution = 0;
    string name = "";
    /// <summary>
    /// Image-space unit square mapped to page space: index 0 to 1 is the width edge and index 0 to
    /// 3 is the height edge.
    /// </summary>
    PdfPoint[] corners;
    PdfStream imageStream;
    PdfVisualImage mask;
    /// <summary>
    /// Min/max pairs per RGB channel. Indices 0-1 are red, 2-3 are green and 4-5 are blue.
    /// SaveToPng uses them only when there are at least six.
    /// </summary>
    int[] chromaKeyMask = null;
    int bitsPerComponent = 0;
    PdfColorSpace colorSpace = null;

    internal PdfVisualImage()
    {
    }

    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public PdfVisualImage(PdfVisualImage source)
    {
      // The dictionary, corners, colour space and chroma key array are shared by reference with
      // the source. The pixel stream gets its own Clone, and the mask is copied recursively.
      _dictionary = source._dictionary;
      _isImageMask = source._isImageMask;
      _imageFormat = source._imageFormat;
      _width = source._width;
      height = source.height;
      displayWidth = source.displayWidth;
      displayHeight = source.displayHeight;
      horizontalResolution = source.horizontalResolution;
      verticalResolution = source.verticalResolution;
      name = source.name;
      corners = source.corners;
      imageStream = source.imageStream.Clone();
      bitsPerComponent = source.bitsPerComponent;
      colorSpace = source.colorSpace;
      chromaKeyMask = source.chromaKeyMask;
      if (source.mask != null)
      {
        mask = new PdfVisualImage(source.mask);
      }
    }

    internal PdfCosStream Dictionary
    {
      get
      {
        return _dictionary;
      }
      set
      {
        _dictionary = value;        
      }
    }

    /// <summary>
    /// Indicates whetehr image is used as mask for other image to be drawn.
    /// </summary>
    public bool IsImageMask
    {
      get
      {
        return _isImageMask;
      }
      internal set
      {
        _isImageMask = value;
      }
    }

    /// <exclude />
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool Interpolate
    {
      get
      {
        // Returns false when /Interpolate is missing or is not a boolean.
        bool result = false;
        if (_dictionary[PdfNames.Interpolate] is PdfCosBoolean booleanValue)
        {
          result = booleanValue.Value;
        }

        return result;
      }
    }

    /// <summary>
    /// Gets the image format.
    /// </summary>
    public PdfVisualImageFormat ImageFormat
    {
      get 
      { 
        return _imageFormat; 
      }
      internal set 
      { 
        _imageFormat = value; 
      }
    }
    
    /// <summary>
    /// Gets the with of the image.
    /// </summary>
    public int Width
    {
      get 
      { 
        return _width; 
      }
      internal set 
      { 
        _width = value; 
      }
    }

    /// <summary>
    /// Gets the height of the image.
    /// </summary>
    public int Height
    {
      get 
      { 
        return height; 
      }
      internal set 
      { 
        height = value; 
      }
    }

    /// <summary>
    /// Gets the display width of the image measured in portable document units.
    /// </summary>
    public double DisplayWidth
    {
      get 
      { 
        return displayWidth; 
      }
      internal set 
      { 
        displayWidth = value; 
      }
    }

    /// <summary>
    /// Gets the display height of the image measured in portable document units.
    /// </summary>
    public double DisplayHeight
    {
      get 
      { 
        return displayHeight; 
      }
      internal set 
      { 
        displayHeight = value; 
      }
    }

    /// <summary>
    /// Gets the horizontal resolution of the image.
    /// </summary>
    public double DpiX
    {
      get 
      { 
        return horizontalResolution; 
      }
      internal set 
      { 
        horizontalResolution = value; 
      }
    }

    /// <summary>
    /// Gets the vertical resolution of the image.
    /// </summary>
    public double DpiY
    {
      get 
      { 
        return verticalResolution; 
      }
      internal set 
      { 
        verticalResolution = value; 
      }
    }    

    /// <summary>
    /// Gets the name of the image.
    /// </summary>
    public string ImageID
    {
      get
      {
        return name;
      }
      internal set
      {
        name = value;
      }
    }

    /// <summary>
    /// Gets 4 corners of the image.
    /// </summary>
    public PdfPoint[] ImageCorners
    {
      get
      {
        return corners;
      }
      internal set
      {
        // Display size is the Euclidean length of the two edges that leave corner 0. For example,
        // the corners (50,50),(250,50),(250,150),(50,150) give a width of 200 and a height of 100.
        corners = value;
        displayWidth = Math.Sqrt((corners[0].X - corners[1].X) * (corners[0].X - corners[1].X) + (corners[0].Y - corners[1].Y) * (corners[0].Y - corners[1].Y));
        displayHeight = Math.Sqrt((corners[0].X - corners[3].X) * (corners[0].X - corners[3].X) + (corners[0].Y - corners[3].Y) * (corners[0].Y - corners[3].Y));
      }
    }
    
    /// <exclude />
    [EditorBrowsable(EditorBrowsableState.Never)]
    public PdfStream ImageStream
    {
      get
      {      
        return imageStream;
      }
      set
      {
        imageStream = value;
      }
    }

    /// <summary>
    /// Gets the render mask for the image if this image contains such mask.
    /// </summary>
    public PdfVisualImage Mask
    {
      get
      {
        return mask;
      }
      internal set
      {
        mask = value;
      }
    }
    
    /// <summary>
    /// Gets the chroma key render mask for thei mage if this image contains such mask.
    /// </summary>
    public int[] ChromaKeyMask
    {
      get
      {
        return chromaKeyMask;
      }
      internal set
      {
        chromaKeyMask = value;
      }
    }
    
    /// <summary>
    /// Gets the number of bits per color component.
    /// </summary>
    public int BitsPerComponent
    {
      get
      {
        return bitsPerComponent;
      }
      internal set
      {
        bitsPerComponent = value;
      }
    }

    /// <summary>
    /// Gets color space type of the image.
    /// </summary>
    public PdfColorSpace ColorSpace
    {
      get
      {
        return colorSpace;
      }
      internal set
      {
        colorSpace = value;
      }
    }

    #endregion

    #region public intrastructure

    /// <summary>
    /// Saves image to a specified stream.
    /// </summary>
    /// <param name="stream">The target stream.</param>
    /// <param name="imageSaveFormat">Format of the saved image (PNG, TIFF or raw).</param>
    /// <remarks><b>See also:</b> <see cref="PdfVisualImageSaveFormat"/>.</remarks>
    public void Save(Stream stream, PdfVisualImageSaveFormat imageSaveFormat)
    {
      // Pixel data is absent when the scanner ran without decoding, because it then fills in only
      // the metadata.
      if (imageStream == null)
      {
        throw new InvalidOperationException("Image data has not been extracted for this image.");
      }

      if (_imageFormat == PdfVisualImageFormat.Jpeg2000 && imageSaveFormat != PdfVisualImageSaveFormat.Raw)
      {
        throw new InvalidOperationException("JPEG2000 images can be saved only in JPEG2000 format (PdfEmbeddedImageSaveFormat.Native).");
      }
      
      switch (imageSaveFormat)
      {
        case PdfVisualImageSaveFormat.Raw:
          imageStream.WriteTo(stream);
          break;
        case PdfVisualImageSaveFormat.Tiff:
          {
            // JPEG-coded data is replaced by the output of PdfImageDecoder.DecodeImage on the
            // image dictionary before it reaches the encoder. Raw saving writes the stored bytes
            // unchanged.
            PdfStream pdfStream = imageStream;
            if (_imageFormat == PdfVisualImageFormat.Jpeg)
            {
              pdfStream = PdfImageDecoder.DecodeImage(_dictionary, true).ImageStream;
            }

            SaveToTiff(pdfStream, stream);
          }
          break;
        case PdfVisualImageSaveFormat.Png:
          {
            PdfStream pdfStream = imageStream;
            if (_imageFormat == PdfVisualImageFormat.Jpeg)
            {
              pdfStream = PdfImageDecoder.DecodeImage(_dictionary, true).ImageStream;
            }

            SaveToPng(pdfStream, stream);
          }
          break;
      }

      // Rewinds the stored stream so that a later Save or read starts from the first byte again.
      imageStream.Position = 0;
    }

    private void SaveToTiff(PdfStream dataStream, Stream tiffStream)
    {
      // Bilevel images with no colour space or a gray colour space are CCITT-compressed. Every
      // other image falls through to the uncompressed block below.
      if (bitsPerComponent == 1)
      {
        if (colorSpace == null ||
            (colorSpace != null && colorSpace.Type == PdfColorSpaceType.Gray))
        {
          CcittEncoder ccittEncoder = new CcittEncoder(_width, height, dataStream);

          PdfStream ccittImageStream = ccittEncoder.Encode();

          // Follows the TIFF photometric codes: 1 means 0 is black and 0 means 0 is white. The
          // code is flipped when /ImageMask is true, or when /ImageMask is absent and /BlackIs1 is
          // true in DecodeParms.
          short photometricInterpretation = 1;
          if (_dictionary[PdfNames.ImageMask] != null)
          {
            photometricInterpretation = (short)(_dictionary.GetKeyValueAsBool("/ImageMask", false) ? 0 : 1);
          }
          else if (_dictionary[PdfNames.DecodeParms] is PdfCosDictionary decodeParamsDictionary)
          {
            photometricInterpretation = (short)(decodeParamsDictionary.GetKeyValueAsBool("/BlackIs1", false) ? 0 : 1);
          }

          TiffEncoder tiffEncoder =
            new TiffEncoder(_width, height, ccittImageStream)
            {
              BitsPerComponent = bitsPerComponent,
              PhotometricInterpretation = photometricInterpretation
            };

          tiffEncoder.Encode(tiffStream);
          return;
        }
      }

      {
        TiffEncoder tiffEncoder = new TiffEncoder(_width, height, dataStream);
        tiffEncoder.BitsPerComponent = bitsPerComponent;

        PdfColorSpaceType colorSpaceType = colorSpace.Type;
        switch (colorSpaceType)
        {
          // These TIFF photometric values are 1 for gray, 2 for RGB, 3 for palette and 5 for
          // separated (CMYK).
          case PdfColorSpaceType.Gray:
          case PdfColorSpaceType.CalGray:
            tiffEncoder.PhotometricInterpretation = 1; // gray samples: 0 is black
            break;
          case PdfColorSpaceType.Rgb:          
          case PdfColorSpaceType.CalRgb:
            tiffEncoder.PhotometricInterpretation = 2;
            break;
          case PdfColorSpaceType.Indexed:
            // Init must run before RgbColorTable is read, so that the table is filled before it
            // becomes the TIFF palette.
            tiffEncoder.PhotometricInterpretation = 3;
            (colorSpace as PdfIndexedColorSpace).Init();
            tiffEncoder.Palette = (colorSpace as PdfIndexedColorSpace).RgbColorTable;
            break;
          case PdfColorSpaceType.Cmyk:
            tiffEncoder.PhotometricInterpretation = 5;
            break;
          default:
            // Any other colour space is converted pixel by pixel to 8-bit RGB. One byte per
            // component is read and scaled to 0..1, then ConvertToRgb writes three bytes. For
            // example, a four-component space consumes 4 bytes per pixel and emits 3.
            PdfBlockStream pdfBlockStream = new PdfBlockStream();
            byte[] rgbComponentValues = new byte[3];
            byte[] gammaComponentValues = new byte[colorSpace.ColorComponentCount];
            double[] doubleBuffer = new double[colorSpace.ColorComponentCount];
            for (int h = 0; h < height; h++)
            {
              for (int w = 0; w < _width; w++)
              {
                int count = dataStream.Read(gammaComponentValues, 0, gammaComponentValues.Length);
                for (int i = 0; i < doubleBuffer.Length; i++)
                {
                  doubleBuffer[i] = (gammaComponentValues[i] / 255.0);
                }
                colorSpace.ConvertToRgb(doubleBuffer, 0, rgbComponentValues, 0);

                pdfBlockStream.Write(rgbComponentValues, 0, 3);
              }
            }

            pdfBlockStream.Position = 0;
            tiffEncoder.Input = pdfBlockStream;
            tiffEncoder.PhotometricInterpretation = 2;
            break;
        }

        tiffEncoder.Encode(tiffStream);
      }
    }

    /// <summary>
    /// The alpha channel comes from one of two sources. The first is a soft mask image with
    /// matching size and 8 bits per sample, read one byte per pixel. Otherwise it comes from the
    /// chroma key ranges. Only RGB and CalRgb data in the first branch, and converted data in the
    /// else branch, receive the alpha bytes.
    /// </summary>
    private void SaveToPng(PdfStream dataStream, Stream pngStream)
    {
      bool useMask = false;
      PdfStream maskStream = null;
      if (mask != null)
      {
        if (mask.Width == Width && mask.Height == Height)
        {
          if (mask.BitsPerComponent == 8)
          {
            maskStream = mask.imageStream;
            maskStream.Position = 0;

            useMask = true;
          }
        }
      }

      // A chroma key needs six bounds, one min/max pair per RGB channel.
      if (chromaKeyMask != null && chromaKeyMask.Length >= 6)
      {
        useMask = true;
      }
                  
      if (colorSpace == null || 
          (colorSpace.Type == PdfColorSpaceType.Rgb) ||
          (colorSpace.Type == PdfColorSpaceType.CalRgb) ||
          (colorSpace.Type == PdfColorSpaceType.Gray) ||
          (colorSpace.Type == PdfColorSpaceType.CalGray) ||
          (colorSpace.Type == PdfColorSpaceType.Indexed))
      {
        if (colorSpace != null && useMask)
        {
          if (colorSpace.Type == PdfColorSpaceType.Rgb ||
              colorSpace.Type == PdfColorSpaceType.CalRgb)
          {
            // Each output pixel has four bytes, RGB plus alpha, and the pixels are written into a
            // new block stream that replaces dataStream.
            byte[] dataBuffer = new byte[4];

            dataStream.Position = 0;

            PdfBlockStream pdfBlockStream = new PdfBlockStream();

            for (int i = 0; i < _width * height; i++)
            {
              int count = dataStream.Read(dataBuffer, 0, 3);

              if (maskStream != null)
              {
                dataBuffer[3] = (byte)maskStream.ReadByte();
              }
              else
              {
                // Pixels inside all three channel ranges become fully transparent and all others
                // stay opaque. With the key {250,255,250,255,250,255}, the pixel (252,251,255)
                // gets alpha 0, while (249,255,255) keeps 255.
                byte m = 255;
                if (dataBuffer[0] >= chromaKeyMask[0] &&
                    dataBuffer[0] <= chromaKeyMask[1] &&
                    dataBuffer[1] >= chromaKeyMask[2] &&
                    dataBuffer[1] <= chromaKeyMask[3] &&
                    dataBuffer[2] >= chromaKeyMask[4] &&
                    dataBuffer[2] <= chromaKeyMask[5])
                {
                  m = 0;
                }

                dataBuffer[3] = m;
              }

              pdfBlockStream.Write(dataBuffer, 0, dataBuffer.Length);
            }

            pdfBlockStream.Position = 0;
            dataStream = pdfBlockStream;
          }
        }

        PngEncoder pngEncoder = new PngEncoder(_width, height, dataStream);
        pngEncoder.BitsPerComponent = bitsPerComponent;
        if (colorSpace == null)
        {
          // With no colour space the data is encoded as gray.
          pngEncoder.ColorSpaceType = PdfColorSpaceType.Gray;
        }
        else
        {
          pngEncoder.ColorSpaceType = colorSpace.Type;
          if (colorSpace.Type == PdfColorSpaceType.Indexed)
          {
            (colorSpace as PdfIndexedColorSpace).Init();
            pngEncoder.Palette = (colorSpace as PdfIndexedColorSpace).RgbColorTable;
          }
        }
        
        pngEncoder.Encode(pngStream);
      }
      else
      {        
        // Colour spaces that PNG cannot hold directly are converted to RGB using the same
        // per-pixel scaling as the TIFF path. A fourth byte is added from the soft mask when
        // present, so each pixel takes 3 or 4 bytes.
        PdfBlockStream pdfBlockStream = new PdfBlockStream();
      
        int rgbComponentValuesLength = 3;
        if (maskStream != null)         
        {
          rgbComponentValuesLength++;
        }

        byte[] rgbComponentValues = new byte[rgbComponentValuesLength];
        byte[] gammaComponentValues = new byte[colorSpace.ColorComponentCount];
        double[] doubleBuffer = new double[colorSpace.ColorComponentCount];
        for (int h = 0; h < height; h++)
        {
          for (int w = 0; w < _width; w++)
          {
            int count = dataStream.Read(gammaComponentValues, 0, gammaComponentValues.Length);
            for (int i = 0; i < doubleBuffer.Length; i++)
            {
              doubleBuffer[i] = (gammaComponentValues[i] / 255.0);
            }
            colorSpace.ConvertToRgb(doubleBuffer, 0, rgbComponentValues, 0);

            if (maskStream != null)
            {
              rgbComponentValues[3] = (byte)maskStream.ReadByte();
            }

            pdfBlockStream.Write(rgbComponentValues, 0, rgbComponentValues.Length);
          }
        }

        pdfBlockStream.Position = 0;
        new PngEncoder(_width, height, pdfBlockStream)
        {
          BitsPerComponent = bitsPerComponent
        }.Encode(pngStream);
      }

      // The soft mask stream belongs to the mask image and is rewound so that its own Save, or
      // another PNG export, can read it from the start.
      if (maskStream != null)
      {
        maskStream.Position = 0;
      }
    }          

    /// <summary>
    /// Zeroes the whole pixel buffer of the in-memory stream.
    /// </summary>
    internal void Clear()
    {
      PdfMemoryStream pdfMemoryStream = imageStream as PdfMemoryStream;
      Array.Clear(pdfMemoryStream.Buffer, 0, pdfMemoryStream.Buffer.Length);
    }

    /// <summary>
    /// Both row bounds are inclusive, and each row is cleared over the same column range.
    /// </summary>
    internal void ClearArea(int startColumn, int firstRow, int endColumn, int lastRow)
    {
      for (int i = firstRow; i <= lastRow; i++)
      {
        ClearRow(startColumn, endColumn, i);
      }
    }

    /// <summary>
    /// The column range is inclusive, and reversed bounds are swapped first. Bits per pixel select
    /// the layout. For example, 8-bit gray gives 8, 8-bit RGB gives 24 and 8-bit CMYK gives 32. Any
    /// other product is rejected.
    /// </summary>
    internal void ClearRow(int startColumn, int endColumn, int row)
    {
      // selection is not set
      if (endColumn == -1)
      {
        return;
      }

      // normalize
      if (endColumn < startColumn)
      {
        int temp = endColumn;
        endColumn = startColumn;
        startColumn = temp;
      }

      switch (bitsPerComponent * colorSpace.ColorComponentCount)
      {
        case 1:
          ClearRow1Bit(startColumn, endColumn, row);
          break;
        case 8:
          ClearRow8Bit(startColumn, endColumn, row);
          break;
        case 24:
          ClearRow24Bit(startColumn, endColumn, row);
          break;
        case 32:
          ClearRow32Bit(startColumn, endColumn, row);
          break;
        default:
          throw new PdfUnsupportedDataException("Image format not supported for redaction.");
      }
    }

    private void ClearRow1Bit(int startColumn, int endColumn, int row)
    {
      PdfMemoryStream pdfMemoryStream = imageStream as PdfMemoryStream;

      // Rows are padded to whole bytes and pixels are packed with the most significant bit first.
      // First the partial leading byte is masked, then whole bytes are zeroed, then the trailing
      // bits are masked.
      int length = endColumn - startColumn + 1;
      int index = (_width + 7) / 8 * row + startColumn / 8;
      int shift = startColumn % 8;
      byte bitmapByte = pdfMemoryStream.Buffer[index];
      // For example, with width 20, columns 5..14 and row 2, the stride is 3 and the index is 6.
      // Three bits are cleared (mask 0b00000111 inverted), and the remaining 7 clear the top bits
      // of byte 7.
      int lengthToBeSet = Math.Min(length, 8 - shift);
      int mask = 255 >> (8 - lengthToBeSet);
      mask <<= (8 - (shift + lengthToBeSet));
      mask = ~mask;

      pdfMemoryStream.Buffer[index] = (byte)(bitmapByte & mask);

      index++;
      length -= lengthToBeSet;

      while (length >= 8)
      {
        pdfMemoryStream.Buffer[index] = 0;
        index++;
        length -= 8;
      }

      if (length > 0)
      {
        bitmapByte = pdfMemoryStream.Buffer[index];
        // Builds a mask that keeps only the low 8-length bits, so that the leading `length`
        // columns of this byte are cleared.
        mask = ~(255 << (8 - length));
        bitmapByte = (byte)(bitmapByte & mask);
        pdfMemoryStream.Buffer[index] = bitmapByte;
      }
    }

    private void ClearRow8Bit(int startColumn, int endColumn, int row)
    {
      PdfMemoryStream pdfMemoryStream = imageStream as PdfMemoryStream;

      // One byte per pixel with no row padding, so the offset is width * row + column.
      int index = _width * row + startColumn;
      for (int i = startColumn; i <= endColumn; i++)
      {
        pdfMemoryStream.Buffer[index++] = 0;
      }
    }

    private void ClearRow24Bit(int startColumn, int endColumn, int row)
    {
      PdfMemoryStream pdfMemoryStream = imageStream as PdfMemoryStream;

      // Three bytes per pixel. For example, width 10, row 2 and column 4 give the offset 60 + 12 =
      // 72.
      int index = _width * 3 * row + 3 * startColumn;
      for (int i = startColumn; i <= endColumn; i++)
      {
        pdfMemoryStream.Buffer[index++] = 0;
        pdfMemoryStream.Buffer[index++] = 0;
        pdfMemoryStream.Buffer[index++] = 0;
      }
    }

    private void ClearRow32Bit(int startColumn, int endColumn, int row)
    {
      PdfMemoryStream pdfMemoryStream = imageStream as PdfMemoryStream;

      // Four bytes per pixel, zeroed component by component.
      int index = _width * 4 * row + 4 * startColumn;
      for (int i = startColumn; i <= endColumn; i++)
      {
        pdfMemoryStream.Buffer[index++] = 0;
        pdfMemoryStream.Buffer[index++] = 0;
        pdfMemoryStream.Buffer[index++] = 0;
        pdfMemoryStream.Buffer[index++] = 0;
      }
    }

    #endregion
  }
}
