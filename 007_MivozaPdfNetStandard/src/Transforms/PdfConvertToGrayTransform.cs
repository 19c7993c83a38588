/*
 * Rewrites a page's content stream operator by operator so that colors and images come out in
 * grayscale. TransformOperator either replaces each operator or passes it through, and always
 * appends the result to the output list. Two stacks follow q/Q nesting and record the real stroke
 * and fill color spaces, so later color values can be converted from the space that was actually
 * in effect. Color spaces resolved from resource names are cached per content container. Images go
 * through ConvertImageToGray and CreateGrayImageStream, and every gray value is 0.21 R + 0.72 G +
 * 0.07 B, with CMYK converted to RGB first.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Transforms
{
    /// <summary>
    /// Class that is able to convert page content into grayscale. 
    /// </summary>
    public class PdfConvertToGrayTransform : PdfPageTransform
    {
        #region constructors
        /// <summary>
        /// Initializes a new instance of the task.
        /// </summary>
        public PdfConvertToGrayTransform()
        {
            // Each stack starts with one DeviceGray entry, the PDF default color space. Color
            // operators that arrive before any cs/CS are therefore read as gray.
            strokeColorSpaces = new List<PdfColorSpace>();
            strokeColorSpaces.Add(new PdfGrayColorSpace());

            fillColorSpaces = new List<PdfColorSpace>();
            fillColorSpaces.Add(new PdfGrayColorSpace());

            // Outer key is the content container being transformed, inner key is the resource
            // name. The same name used in different containers is resolved separately.
            colorSpaceCache = new Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>>();

            // Scratch buffer for ConvertToDeviceColor output, sized for up to 8 device components.
            // It is shared by every conversion, so its contents are only meaningful right after a
            // conversion call.
            colorBuffer = new double[8];
        }
        #endregion

        #region methods
        /// <summary>
        /// Performs transformation of a instruction.
        /// </summary>
        protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
        {
            // The q operator duplicates the top of both stacks, so changes made inside the saved
            // state do not leak out once the matching Q pops it.
            if (input.Type == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                strokeColorSpaces.Add(strokeColorSpaces[strokeColorSpaces.Count - 1]);

                fillColorSpaces.Add(fillColorSpaces[fillColorSpaces.Count - 1]);
            }
            else if (input.Type == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                // The bottom entry is never popped. An unbalanced Q leaves the default DeviceGray
                // in place instead of emptying the stack.
                if (strokeColorSpaces.Count > 1)
                {
                    strokeColorSpaces.RemoveAt(strokeColorSpaces.Count - 1);
                }

                if (fillColorSpaces.Count > 1)
                {
                    fillColorSpaces.RemoveAt(fillColorSpaces.Count - 1);
                }
            }
            else if ((input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace) || (input.Type == PdfContentStreamOperatorType.SetFillColorSpace))
            {
                // Despite its name, this variable holds the resolved space for both the stroke and
                // the fill variant of the operator.
                PdfColorSpace strokeColorSpace = null;
                PdfCosName colorSpaceID = null;

                // Only the two operator types checked above reach this point, so a failed stroke
                // cast means the input is a fill operator.
                PdfSetStrokeColorSpaceOperator setStrokeColorSpaceOperator = input as PdfSetStrokeColorSpaceOperator;
                if (setStrokeColorSpaceOperator != null)
                {
                    colorSpaceID = setStrokeColorSpaceOperator.ColorSpaceID;
                }
                else
                {
                    colorSpaceID = (input as PdfSetFillColorSpaceOperator).ColorSpaceID;
                }

                // The inner dictionary is created lazily the first time a container sets a color
                // space.
                if (!colorSpaceCache.ContainsKey(Context))
                {
                    colorSpaceCache[Context] = new Dictionary<PdfCosName, PdfColorSpace>();
                }
                Dictionary<PdfCosName, PdfColorSpace> colorSpaceWithID = colorSpaceCache[Context];

                if (colorSpaceWithID.ContainsKey(colorSpaceID))
                {
                    strokeColorSpace = colorSpaceWithID[colorSpaceID];
                }
                else if (((colorSpaceID.Value == "/DeviceRGB") || (colorSpaceID.Value == "/DeviceCMYK")) || (colorSpaceID.Value == "/DeviceGray"))
                {
                    strokeColorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceID);
                }
                else
                {
                    // Any other name is looked up in the container's Resources/ColorSpace
                    // dictionary. If any level is missing, the space stays null and the operator
                    // is emitted unchanged with the stacks untouched.
                    PdfCosDictionary resourcesDictionary = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
                    if (resourcesDictionary != null)
                    {
                        PdfCosDictionary colorSpaceDictionary = resourcesDictionary[PdfNames.ColorSpace] as PdfCosDictionary;
                        if (colorSpaceDictionary != null)
                        {
                            PdfCosObject colorSpaceObject = colorSpaceDictionary[colorSpaceID];
                            if (colorSpaceObject != null)
                            {
                                strokeColorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceObject);
                            }
                        }
                    }
                }

                if (strokeColorSpace != null)
                {
                    // Indexed spaces are initialised here so they are ready before later color
                    // values are converted through them.
                    if (strokeColorSpace.Type == PdfColorSpaceType.Indexed)
                    {
                        strokeColorSpace.Init();
                    }

                    // The real space is stored on the stack while the emitted operator switches to
                    // DeviceGray. Later sc/scn values are converted from the stored space and then
                    // written as a single gray component.
                    if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace)
                    {
                        strokeColorSpaces[strokeColorSpaces.Count - 1] = strokeColorSpace;

                        // Pattern spaces keep their original operator, because the matching scn
                        // operators with pattern names are also passed through unchanged.
                        if (strokeColorSpace.Type != PdfColorSpaceType.Pattern)
                        {
                            input = new PdfSetStrokeColorSpaceOperator(PdfNames.DeviceGray);
                        }
                    }
                    else
                    {
                        fillColorSpaces[fillColorSpaces.Count - 1] = strokeColorSpace;

                        if (strokeColorSpace.Type != PdfColorSpaceType.Pattern)
                        {
                            input = new PdfSetFillColorSpaceOperator(PdfNames.DeviceGray);
                        }
                    }

                    // The resolved space is cached only after a successful lookup, so an
                    // unresolved name is tried again on its next use.
                    colorSpaceWithID[colorSpaceID] = strokeColorSpace;
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColor)
            {
                PdfSetStrokeColorOperator pdfSetStrokeColorOperator = input as PdfSetStrokeColorOperator;
                PdfColorSpace colorSpace = strokeColorSpaces[strokeColorSpaces.Count - 1];
                // Components are converted to the space's device form in colorBuffer, and the
                // device type then selects the formula. For example, RGB (1, 0, 0) gives 0.21 and
                // RGB (1, 1, 1) gives 1.0. Any other device type leaves the gray value at 0.
                colorSpace.ConvertToDeviceColor(pdfSetStrokeColorOperator.ColorComponents, 0, colorBuffer, 0);
                double[] grayComponents = new double[1];


                if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Rgb)
                {
                    grayComponents[0] = 0.21d * colorBuffer[0] + 0.72d * colorBuffer[1] + 0.07d * colorBuffer[2];
                }
                else if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Cmyk)
                {
                    // CMYK device values are first turned into RGB, and the same weights are then
                    // applied.
                    double red = 0, green = 0, blue = 0;
                    PdfColorUtility.ConvertCmykToRgb(colorBuffer, 0, ref red, ref green, ref blue);
                    grayComponents[0] = 0.21d * red + 0.72d * green + 0.07d * blue;
                }
                else if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Gray)
                {
                    grayComponents[0] = colorBuffer[0];
                }

                // The replacement carries one component, which matches the DeviceGray space that
                // was emitted in place of the original cs/CS.
                input = new PdfSetStrokeColorOperator(grayComponents);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetFillColor)
            {
                PdfSetFillColorOperator pdfSetFillColorOperator = input as PdfSetFillColorOperator;
                PdfColorSpace colorSpace = fillColorSpaces[fillColorSpaces.Count - 1];
                colorSpace.ConvertToDeviceColor(pdfSetFillColorOperator.ColorComponents, 0, colorBuffer, 0);
                double[] grayComponents = new double[1];

                if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Rgb)
                {
                    grayComponents[0] = 0.21d * colorBuffer[0] + 0.72d * colorBuffer[1] + 0.07d * colorBuffer[2];
                }
                else if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Cmyk)
                {
                    double red = 0, green = 0, blue = 0;
                    PdfColorUtility.ConvertCmykToRgb(colorBuffer, 0, ref red, ref green, ref blue);
                    grayComponents[0] = 0.21d * red + 0.72d * green + 0.07d * blue;
                }
                else if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Gray)
                {
                    grayComponents[0] = colorBuffer[0];
                }

                input = new PdfSetFillColorOperator(grayComponents);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                // For non-pattern spaces this works like SC, and the result is emitted as a plain
                // SC with one gray value.
                PdfSetStrokeColorNOperator pdfSetStrokeColorNOperator = input as PdfSetStrokeColorNOperator;
                PdfColorSpace colorSpace = strokeColorSpaces[strokeColorSpaces.Count - 1];
                // Under a Pattern space the operands name a pattern rather than color values, so
                // the operator passes through untouched.
                if (colorSpace.Type != PdfColorSpaceType.Pattern)
                {
                    colorSpace.ConvertToDeviceColor(pdfSetStrokeColorNOperator.ColorComponents, 0, colorBuffer, 0);
                    double[] grayComponents = new double[1];

                    if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Rgb)
                    {
                        grayComponents[0] = 0.21d * colorBuffer[0] + 0.72d * colorBuffer[1] + 0.07d * colorBuffer[2];
                    }
                    else if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Cmyk)
                    {
                        double red = 0, green = 0, blue = 0;
                        PdfColorUtility.ConvertCmykToRgb(colorBuffer, 0, ref red, ref green, ref blue);
                        grayComponents[0] = 0.21d * red + 0.72d * green + 0.07d * blue;
                    }
                    else if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Gray)
                    {
                        grayComponents[0] = colorBuffer[0];
                    }

                    input = new PdfSetStrokeColorOperator(grayComponents);
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.SetFillColorN)
            {
                // Same as the stroke case above, but read from the fill stack and emitted as sc.
                PdfSetFillColorNOperator pdfSetFillColorNOperator = input as PdfSetFillColorNOperator;
                PdfColorSpace colorSpace = fillColorSpaces[fillColorSpaces.Count - 1];
                if (colorSpace.Type != PdfColorSpaceType.Pattern)
                {
                    colorSpace.ConvertToDeviceColor(pdfSetFillColorNOperator.ColorComponents, 0, colorBuffer, 0);
                    double[] grayComponents = new double[1];


                    if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Rgb)
                    {
                        grayComponents[0] = 0.21d * colorBuffer[0] + 0.72d * colorBuffer[1] + 0.07d * colorBuffer[2];
                    }
                    else if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Cmyk)
                    {
                        double red = 0, green = 0, blue = 0;
                        PdfColorUtility.ConvertCmykToRgb(colorBuffer, 0, ref red, ref green, ref blue);
                        grayComponents[0] = 0.21d * red + 0.72d * green + 0.07d * blue;
                    }
                    else if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Gray)
                    {
                        grayComponents[0] = colorBuffer[0];
                    }

                    input = new PdfSetFillColorOperator(grayComponents);
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.SetCmykStroke)
            {
                // The CMYK operands are packed into an array so the shared ConvertCmykToRgb helper
                // can read them from index 0.
                PdfSetCmykStrokeOperator pdfSetCmykStrokeOperator = input as PdfSetCmykStrokeOperator;
                double[] cmyk = new double[] { pdfSetCmykStrokeOperator.C, pdfSetCmykStrokeOperator.M, pdfSetCmykStrokeOperator.Y, pdfSetCmykStrokeOperator.K };
                double red = 0;
                double green = 0;
                double blue = 0;
                PdfColorUtility.ConvertCmykToRgb(cmyk, 0, ref red, ref green, ref blue);

                // The k/K operator is replaced by g/G, which also sets the current space to
                // DeviceGray in the rendered output.
                input = new PdfSetGrayStrokeOperator(0.21d * red + 0.72d * green + 0.07d * blue);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetCmykFill)
            {
                PdfSetCmykFillOperator pdfSetCmykStrokeOperator = input as PdfSetCmykFillOperator;
                double[] cmyk = new double[] { pdfSetCmykStrokeOperator.C, pdfSetCmykStrokeOperator.M, pdfSetCmykStrokeOperator.Y, pdfSetCmykStrokeOperator.K };
                double red = 0;
                double green = 0;
                double blue = 0;
                PdfColorUtility.ConvertCmykToRgb(cmyk, 0, ref red, ref green, ref blue);

                input = new PdfSetGrayFillOperator(0.21d * red + 0.72d * green + 0.07d * blue);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetRgbStroke)
            {
                // rg/RG values are weighted directly. For example, (0, 0, 1) gives a gray of 0.07.
                PdfSetRgbStrokeOperator pdfSetRgbStrokeOperator = input as PdfSetRgbStrokeOperator;
                input = new PdfSetGrayStrokeOperator(0.21d * pdfSetRgbStrokeOperator.R + 0.72d * pdfSetRgbStrokeOperator.G + 0.07d * pdfSetRgbStrokeOperator.B);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetRgbFill)
            {
                PdfSetRgbFillOperator pdfSetRgbFillOperator = input as PdfSetRgbFillOperator;
                input = new PdfSetGrayFillOperator(0.21d * pdfSetRgbFillOperator.R + 0.72d * pdfSetRgbFillOperator.G + 0.07d * pdfSetRgbFillOperator.B);
            }
            else if (input.Type == PdfContentStreamOperatorType.BeginImageData)
            {
                // The inline image's ColorSpace entry is resolved directly. An inline image
                // already in gray, or one whose space cannot be resolved, is left as is.
                PdfBeginImageDataOperator pdfBeginImageDataOperator = input as PdfBeginImageDataOperator;
                PdfColorSpace colorSpace = PdfColorSpace.CreateFromCosColorSpace(pdfBeginImageDataOperator.ImageDictionary[PdfNames.ColorSpace]);
                if (colorSpace != null)
                {
                    if (colorSpace.Type != PdfColorSpaceType.Gray)
                    {
                        if (pdfBeginImageDataOperator.ImageData != null)
                        {

                            // The inline bytes are wrapped in a temporary stream that shares the
                            // inline dictionary's items, so the converter can decode them like an
                            // XObject.
                            PdfCosStream stream = new PdfCosStream(pdfBeginImageDataOperator.ImageDictionary.Items);
                            stream.InternalStream = new PdfBlockStream();
                            stream.InternalStream.Write(pdfBeginImageDataOperator.ImageData, 0, pdfBeginImageDataOperator.ImageData.Length);

                            // Passing false keeps the converted data unencoded, which suits inline
                            // data written straight into the content stream.
                            PdfCosStream grayScaleStream = ConvertImageToGray(stream, colorSpace, false);

                            // The bytes are taken from DecodedStream, so no filter applies to them
                            // any more; this is why Filter is cleared below.
                            pdfBeginImageDataOperator.ImageData = (grayScaleStream.DecodedStream as PdfBlockStream).ToArray();
                            pdfBeginImageDataOperator.ImageDictionary[PdfNames.ColorSpace] = grayScaleStream[PdfNames.ColorSpace];
                            pdfBeginImageDataOperator.ImageDictionary[PdfNames.Filter] = null;
                        }
                    }
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.DisplayXObject)
            {
                // Only image XObjects are handled. Any other Do target gives a null cast and
                // passes through unchanged.
                PdfDisplayImageXObjectOperator pdfDisplayImageXObjectOperator = input as PdfDisplayImageXObjectOperator;

                if (pdfDisplayImageXObjectOperator != null)
                {
                    PdfCosDictionary resourcesDictionary = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

                    if (resourcesDictionary != null)
                    {
                        PdfCosDictionary xObjectDictionary = resourcesDictionary[PdfNames.XObject] as PdfCosDictionary;

                        if (xObjectDictionary != null)
                        {
                            // The image is looked up by its resource name in the current
                            // container's XObject dictionary.
                            PdfCosStream pdfCosStream = xObjectDictionary[pdfDisplayImageXObjectOperator.ImageID] as PdfCosStream;

                            if (pdfCosStream != null)
                            {
                                PdfColorSpace colorSpace = PdfColorSpace.CreateFromCosColorSpace(pdfCosStream[PdfNames.ColorSpace]);
                                if (colorSpace != null)
                                {
                                    // Images already in DeviceGray are skipped. Because the
                                    // dictionary entry is replaced below, a later Do with the same
                                    // name finds a gray image and is skipped as well.
                                    if (colorSpace.Type != PdfColorSpaceType.Gray)
                                    {
                                        // Passing true makes the new stream Flate-encoded, because
                                        // it is stored as a separate object rather than inline.
                                        PdfCosStream grayScaleStream = ConvertImageToGray(pdfCosStream, colorSpace, true);
                                        // The soft mask describes alpha, not color, so it is
                                        // carried over as is.
                                        if (pdfCosStream[PdfNames.SMask] != null)
                                        {
                                            grayScaleStream[PdfNames.SMask] = pdfCosStream[PdfNames.SMask];
                                        }
                                        // Only a stencil mask stream is copied. A color-key Mask
                                        // array, which the PDF standard expresses in the image's
                                        // original components, is not carried over.
                                        if (pdfCosStream[PdfNames.Mask] is PdfCosStream)
                                        {
                                            grayScaleStream[PdfNames.Mask] = pdfCosStream[PdfNames.Mask];
                                        }
                                        // Replacing the resource entry changes the image for every
                                        // later Do of this name in the container.
                                        xObjectDictionary[pdfDisplayImageXObjectOperator.ImageID] = grayScaleStream;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            output.Add(input);
        }

        /// <summary>
        /// Called when the transformation of the content ends.
        /// </summary>
        protected override void CleanUp()
        {
            PdfCosDictionary resourcesDictionary = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
        }
        #endregion
        /// <summary>
        /// Returns either the same stream, with an indexed color table rewritten in place, or a new
        /// 8-bit DeviceGray stream. Images that fit neither case are returned unchanged.
        /// </summary>
        private PdfCosStream ConvertImageToGray(PdfCosStream cosStream, PdfColorSpace colorSpace, bool isImageMask)
        {
            if (colorSpace.Type == PdfColorSpaceType.Indexed)
            {
                PdfIndexedColorSpace indexedColorSpace = colorSpace as PdfIndexedColorSpace;
                // An indexed image keeps its pixel indices, and only the palette is converted to
                // gray.
                if (indexedColorSpace.BaseColorSpace.DeviceColorSpaceType != PdfColorSpaceType.Gray)
                {
                    indexedColorSpace.Init();

                    // Init is called before reading the table. The table holds three bytes per
                    // entry, so a 6-byte table gives two gray entries.
                    byte[] colorTable = indexedColorSpace.RgbColorTable;
                    int colorCount = colorTable.Length / 3;
                    byte[] grayScaleTable = new byte[colorCount];

                    for (int i = 0; i < colorCount; i++)
                    {
                        // Adding 0.5 before the cast rounds to the nearest value. For example,
                        // entry (255, 0, 0) gives 53.55 + 0.5, which truncates to 54.
                        grayScaleTable[i] = (byte)(0.21 * colorTable[3 * i] + 0.72 * colorTable[3 * i + 1] + 0.07 * colorTable[3 * i + 2] + 0.5);
                    }

                    // The color space object is changed in place: the base becomes DeviceGray and
                    // the table holds one byte per entry.
                    indexedColorSpace.BaseColorSpace = new PdfGrayColorSpace();
                    indexedColorSpace.ColorTable = grayScaleTable;
                }
            }
            else
            {
                // Non-indexed images are decoded, and only 8 bits per component are re-encoded.
                // Other depths are returned unchanged.
                PdfVisualImage image = PdfImageDecoder.DecodeImage(cosStream, true);
                if (image.BitsPerComponent == 8)
                {
                    cosStream = CreateGrayImageStream(image, isImageMask);
                }
            }

            return cosStream;
        }

        /// <summary>
        /// Builds a DeviceGray image XObject with one byte per pixel from a decoded image with 8
        /// bits per component.
        /// </summary>
        private PdfCosStream CreateGrayImageStream(PdfVisualImage image, bool isImageMask)
        {
            PdfBlockStream blockStream = new PdfBlockStream();

            // The component count sets the bytes per pixel in each decoded row. For example, 3 for
            // RGB gives a 300-byte row for a width of 100.
            int colorComponentCount = image.ColorSpace.ColorComponentCount;

            int width = image.Width;
            int height = image.Height;

            bool isRgb = image.ColorSpace.Type == PdfColorSpaceType.Rgb;

            int i, j, k;

            if (image.BitsPerComponent == 8)
            {
                double[] colorComponents = new double[colorComponentCount];
                double red = 0, green = 0, blue = 0;
                double gray = 0;

                byte[] lineBuffer = new byte[image.Width * colorComponentCount];

                for (i = 0; i < height; i++)
                {
                    // One row is read per pass. Output rows are written without padding, one byte
                    // per pixel.
                    int bytesRead = image.ImageStream.Read(lineBuffer, 0, lineBuffer.Length);

                    for (j = 0; j < width; j++)
                    {
                        // The RGB fast path weights the raw 0–255 bytes directly. White (255, 255,
                        // 255) gives 255.0 + 0.5, which casts to 255.
                        if (isRgb)
                        {
                            gray = 0.21d * lineBuffer[j * 3] + 0.72d * lineBuffer[j * 3 + 1] + 0.07d * lineBuffer[j * 3 + 2];
                            blockStream.WriteByte((byte)(gray + 0.5));
                        }
                        else
                        {
                            for (k = 0; k < colorComponentCount; k++)
                            {
                                // Other spaces are normalised to the 0–1 range and converted
                                // through the color space, then scaled back by 255 before writing.
                                colorComponents[k] = lineBuffer[j * colorComponentCount + k] / 255d;
                            }

                            image.ColorSpace.ConvertToDeviceColor(colorComponents, 0, colorBuffer, 0);

                            if (image.ColorSpace.DeviceColorSpaceType == PdfColorSpaceType.Rgb)
                            {
                                gray = 0.21d * colorBuffer[0] + 0.72d * colorBuffer[1] + 0.07d * colorBuffer[2];
                            }
                            else if (image.ColorSpace.DeviceColorSpaceType == PdfColorSpaceType.Cmyk)
                            {
                                PdfColorUtility.ConvertCmykToRgb(colorBuffer, 0, ref red, ref green, ref blue);
                                gray = 0.21d * red + 0.72d * green + 0.07d * blue;
                            }
                            else if (image.ColorSpace.DeviceColorSpaceType == PdfColorSpaceType.Gray)
                            {
                                gray = colorBuffer[0];
                            }
                            // The 0.5 added before the cast rounds the scaled gray value. For
                            // example, 0.5 times 255 is 127.5, which becomes 128.
                            blockStream.WriteByte((byte)(gray * 255d + 0.5));
                        }
                    }


                }
            }

            // The stream is rewound so that encoding, or later reading of the raw stream, starts
            // at the first pixel.
            blockStream.Position = 0;

            PdfCosStream stream = new PdfCosStream();

            // The dictionary is built from scratch, so entries of the source image other than size
            // are not copied here. The caller carries over SMask and Mask separately.
            stream[PdfNames.Type] = PdfNames.XObject;
            stream[PdfNames.Subtype] = PdfNames.Image;
            stream[PdfNames.Width] = new PdfCosNumber(image.Width);
            stream[PdfNames.Height] = new PdfCosNumber(image.Height);
            stream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
            stream[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

            if (isImageMask)
            {
                // apply flate filter
                stream[PdfNames.Filter] = PdfNames.FlateDecode;
                stream.InternalStream = LineType.FlateEncode(blockStream);
            }
            else
            {
                // With no filter set, the raw gray bytes are stored unencoded, which is what the
                // inline image path expects.
                stream.InternalStream = blockStream;
            }

            return stream;
        }


        #region fields
        /// <summary>
        /// Stack of stroke color spaces, one entry per open q level plus the base entry. The top is
        /// the space in effect.
        /// </summary>
        private List<PdfColorSpace> strokeColorSpaces;

        /// <summary>
        /// Stack of fill color spaces, kept in step with the stroke stack by the same q/Q handling.
        /// </summary>
        private List<PdfColorSpace> fillColorSpaces;

        /// <summary>
        /// Receives device color components from ConvertToDeviceColor, and is also read by
        /// ConvertCmykToRgb.
        /// </summary>
        private double[] colorBuffer;

        /// <summary>
        /// Cache of resolved color spaces, filled as cs/CS operators are seen. It is never cleared,
        /// so entries persist across containers for the life of the transform.
        /// </summary>
        private Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>> colorSpaceCache;
        #endregion
    }
}
