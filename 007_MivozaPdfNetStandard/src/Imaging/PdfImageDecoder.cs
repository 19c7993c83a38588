/*
 * Turns a PDF image XObject stream into a PdfVisualImage that holds sample data plus width,
 * height, bits per component, color space, chroma-key mask and an optional decoded soft or stencil
 * mask. Decode reads the dictionary and then takes one of two paths. For rendering contexts with a
 * plain 8-bit DCT RGB or CMYK image, it decodes straight to ARGB pixels. Otherwise it runs the
 * /Filter chain in DecodeImageStream, pads the result to whole rows, inverts stencil bits and
 * remaps samples through the /Decode array. When requested, it recurses once into /Mask or /SMask.
 */
using System;
using System.ComponentModel;
using System.IO;

using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;


namespace Mivoza.Pdf.Imaging
{
    /// <summary>Represents PDF image decoder.</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PdfImageDecoder
    {
        /// <summary>Initializes new instance of PdfImageDecoder class.
        /// </summary>
        public PdfImageDecoder()
        {
        }

        /// <summary>Converts PDF image object into pdf visual image.
        /// </summary>
        /// <param name="imageObject">PDF image object.</param>
        /// <param name="forceJpegDecoding">True to force jpeg decoding.</param>
        /// <returns>Instance of PdfVisualImage.</returns>
        internal static PdfVisualImage DecodeImage(PdfCosStream imageObject, bool forceJpegDecoding)
        {
            // Passes no context, so the ARGB shortcut and the shared buffer are never used, and no
            // mask is decoded.
            return (Decode(imageObject, forceJpegDecoding, false, null));
        }

        /// <summary>Converts PDF image object into pdf visual image.
        /// </summary>
        /// <param name="imageObject">PDF image object.</param>
        /// <param name="forceJpegDecoding">True to force jpeg decoding.</param>
        /// <param name="decodeMask">True to decode mask.</param>
        /// <param name="context">PdfImageDecoderContext to be used.</param>
        /// <returns>Instance of PdfVisualImage.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static PdfVisualImage Decode(PdfCosStream imageObject, bool forceJpegDecoding, bool decodeMask, PdfImageDecoderContext context)
        {
            // Missing Width or Height default to 0, and BitsPerComponent defaults to 8. An image
            // mask is always treated as one 1-bit component, whatever its dictionary says.
            int width = imageObject.GetKeyValueAsInt(PdfNames.Width, 0);
            int height = imageObject.GetKeyValueAsInt(PdfNames.Height, 0);
            int bitsPerComponent = imageObject.GetKeyValueAsInt(PdfNames.BitsPerComponent, 8);

            int colorLength = 1;
            bool isImageMask = imageObject.GetKeyValueAsBool(PdfNames.ImageMask, false);
            if (isImageMask)
            {
                bitsPerComponent = 1;
            }

            PdfColorSpace colorSpace = null;

            // A color space on an image mask is ignored, so colorSpace stays null and colorLength
            // stays 1.
            if (imageObject[PdfNames.ColorSpace] != null)
            {
                if (isImageMask == false)
                {
                    colorSpace = PdfColorSpace.CreateFromCosColorSpace(imageObject[PdfNames.ColorSpace]);
                    colorLength = colorSpace.ColorComponentCount;
                }
            }

            // Both arrays are sized from colorLength. The decode array may be rebuilt below if a
            // JPX color space is inferred.
            double[] decodeArray = BuildDecodeArray(imageObject, colorSpace, colorLength, bitsPerComponent);
            int[] chromaKeyMask = BuildChromaKeyMask(imageObject, colorLength);

            PdfVisualImageFormat format = PdfVisualImageFormat.Raw;
            PdfBlockStream decodedStream = null;
            PdfArgbStream argbStream = null;
            bool argbDecoded = false;

            //argb stream format, skip raw decoding
            if (context != null)
            {
                // The ARGB shortcut is taken only when a context asks for rendering and
                // CanDecodeToArgb accepts the image. It skips every raw step below, leaving
                // decodedStream null.
                if (context.DecodeForRendering)
                {
                    if (CanDecodeToArgb(imageObject) == true)
                    {
                        argbStream = DecodeToArgb(imageObject, width, height);
                        argbDecoded = true;
                    }
                }
            }

            if (argbDecoded == false)
            {
                // Bytes per row, rounded up to a whole byte. For example, a row 10 pixels wide of
                // RGB at 8 bits gives (240+7)/8 = 30, and 10 pixels at 1 bit gives 17/8 = 2.
                int byteCount = (width * colorLength * bitsPerComponent + 7) / 8;


                if (forceJpegDecoding == true)
                {
                    // Uses the object's own DecodedStream instead of the filter chain here. format
                    // stays Raw, so the raw post-processing below still runs.
                    decodedStream = imageObject.DecodedStream as PdfBlockStream;
                }
                else
                {
                    decodedStream = DecodeImageStream(imageObject, ref format);
                }


                if (decodedStream != null)
                {
                    // An empty result is treated like no data, so no ImageStream is attached.
                    if (decodedStream.Length == 0L)
                    {
                        decodedStream = null;
                    }
                }

                string filterName = imageObject.GetKeyValueAsString("/Filter", "");

                // Infers the color space from the decoded length when none is usable. For a 10x10
                // image, 300 bytes selects RGB and 400 selects CMYK; any other length leaves the
                // color space unchanged.
                if (filterName.IndexOf("/JPX") != -1)
                {
                    //no usable colorspace for jpx, determine based on color component count
                    if ((decodedStream != null) && ((colorSpace == null) || (colorSpace.Type == PdfColorSpaceType.Indexed)))
                    {
                        if ((decodedStream.Length == (width * height * 3)))
                        {
                            colorSpace = new PdfRgbColorSpace();
                        }
                        if ((decodedStream.Length == (width * height * 4)))
                        {
                            colorSpace = new PdfCmykColorSpace();
                        }

                        decodeArray = BuildDecodeArray(imageObject, colorSpace, colorLength, bitsPerComponent);
                    }
                }


                if ((format == PdfVisualImageFormat.Raw) && (decodedStream != null))
                {
                    // With no filters, DecodeImageStream hands back the object's own encoded
                    // stream. Copying height*byteCount bytes into a new stream keeps the in-place
                    // inversion and remapping below from altering the object's stored data. Short
                    // input leaves the tail of the buffer zeroed.
                    if (decodedStream.Blocks == (imageObject.InternalStream as PdfBlockStream).Blocks)
                    {
                        PdfBlockStream clonedDecodedStream = new PdfBlockStream();
                        byte[] tempBuffer = new byte[height * byteCount];
                        int temp = decodedStream.Read(tempBuffer, 0, tempBuffer.Length);
                        clonedDecodedStream.Write(tempBuffer, 0, tempBuffer.Length);
                        decodedStream = clonedDecodedStream;
                        decodedStream.Position = 0;
                    }

                    // Pads short data so every row up to Height is present. For example, a 10x10
                    // RGB image needs 300 bytes.
                    if (decodedStream.Length < (height * byteCount))
                    {
                        decodedStream.SetLength((height * byteCount));
                    }

                    if (isImageMask == true)
                    {
                        // Flips every bit of every block, so each 1-bit sample becomes its
                        // complement before decode mapping.
                        for (int i = 0; i < decodedStream.Blocks.Count; i++)
                        {
                            int j = 0; while (j < decodedStream.Blocks[i].Length)
                            {
                                decodedStream.Blocks[i][j] = (byte)(~(decodedStream.Blocks[i][j]));
                                j++;
                            }
                        }
                    }


                    // Indexed samples are palette indices, so they are scaled against 2^bpc - 1
                    // rather than 255.
                    if ((colorSpace != null) && (colorSpace.Type == PdfColorSpaceType.Indexed))
                    {
                        MapIndexedDecode(decodedStream, decodeArray, (1 << bitsPerComponent) - 1);
                    }
                    else
                    {
                        MapDecode(decodedStream, decodeArray, colorLength);
                    }

                }
            }

            PdfVisualImage result = new PdfVisualImage()
            {
                Dictionary = imageObject,
                ImageFormat = format
            };


            if (decodedStream != null)
            {
                bool useBuffer = context != null && context.UseBuffer;
                // With UseBuffer, the context's buffer is reused when it is large enough.
                // Otherwise a fresh array is taken, and if buffering is on it is stored back so
                // later calls can reuse the larger buffer. When useBuffer is false, ToArray is
                // used and its length equals the stream's, so the first branch cannot run with a
                // null context.
                byte[] data = useBuffer ? context.Buffer : decodedStream.ToArray();
                // large stream
                if (data.Length < decodedStream.Length)
                {
                    data = decodedStream.ToArray();

                    context.Buffer = data;
                }
                else if (useBuffer)
                {
                    // small stream, use the buffer
                    decodedStream.CopyTo(data);
                }
                result.ImageStream = new PdfMemoryStream(data);
            }

            result.ChromaKeyMask = chromaKeyMask;
            result.BitsPerComponent = bitsPerComponent;
            result.ColorSpace = colorSpace;
            result.Width = width;
            result.Height = height;
            result.IsImageMask = isImageMask;

            // ARGB output replaces any raw stream and always reports RGB, regardless of the
            // dictionary's color space.
            if (argbStream != null)
            {
                result.ImageStream = argbStream;
                result.ColorSpace = new PdfRgbColorSpace();
            }


            //decode mask image
            if (decodeMask == true)
            {
                // A stencil /Mask stream takes precedence over /SMask. A /Mask array is not a
                // stream, so it falls through to /SMask; it is handled as a chroma key instead.
                PdfCosStream maskStream = imageObject[PdfNames.Mask] as PdfCosStream;

                if (maskStream == null)
                {
                    maskStream = imageObject[PdfNames.SMask] as PdfCosStream;
                }

                if (maskStream != null)
                {
                    // Decoding the mask passes decodeMask false, so recursion stops after one
                    // level. It also passes no context, so masks never use the ARGB path or the
                    // shared buffer.
                    result.Mask = Decode(maskStream, true, false, null);
                }
            }


            return result;
        }

        /// <summary>Converts PDF image stream into PdfBlockStream.
        /// </summary>
        /// <param name="imageObject">PDF image object.</param>
        /// <param name="format">PDF visual image format.</param>
        private static PdfBlockStream DecodeImageStream(PdfCosStream imageObject, ref PdfVisualImageFormat format)
        {
            // A single filter name is wrapped into a one-element array. With no /Filter the array
            // stays empty, so the loop never runs and the encoded stream is returned as-is.
            PdfCosArray filters = imageObject[PdfNames.Filter] as PdfCosArray;
            if (filters == null)
            {
                filters = new PdfCosArray();
                PdfCosName filter = imageObject[PdfNames.Filter] as PdfCosName;
                if (filter != null)
                {
                    filters.Add(filter);
                }
            }

            PdfCosArray decodeParams = imageObject[PdfNames.DecodeParms] as PdfCosArray;
            if (decodeParams == null)
            {
                PdfCosDictionary param = imageObject[PdfNames.DecodeParms] as PdfCosDictionary;
                if (param != null)
                {
                    decodeParams = new PdfCosArray();
                    decodeParams.Add(param);
                }
            }

            // Without DecodeParms, one PdfCosNull.OpenActivity is added per filter so
            // decodeParams[i] stays in range inside the loop.
            if (decodeParams == null)
            {
                decodeParams = new PdfCosArray();
                for (int i = 0; i < filters.Length; i++)
                {
                    decodeParams.Add(PdfCosNull.OpenActivity);
                }
            }

            PdfStream encodedStream = imageObject.InternalStream;
            encodedStream.Position = 0L;
            PdfBlockStream workStream = encodedStream as PdfBlockStream;
            PdfBlockStream decodedStream = new PdfBlockStream();

            bool decodeSuccessful = true;
            for (int i = 0; i < filters.Length; i++)
            {
                // Before each filter after the first, the previous output becomes the new input
                // and the other stream is cleared for output. A fresh stream replaces the encoded
                // stream first, so clearing it never truncates the object's own data. After an
                // unrecognised filter no swap happens, and the next filter reads the same input.
                if (i > 0)
                {
                    if (decodeSuccessful == true)
                    {
                        if (workStream == encodedStream)
                        {
                            workStream = new PdfBlockStream();
                        }

                        //swap streams
                        PdfBlockStream temp = workStream;
                        workStream = decodedStream;
                        decodedStream = temp;
                        decodedStream.SetLength(0L, false);
                    }
                }

                decodeSuccessful = true;
                string filter = filters[i].ToString();
                switch (filter)
                {
                    case "/ASCIIHexDecode":
                    case "/AHx":
                        {
                            LineType.AsciiHexDecode(workStream, decodedStream);
                        }
                        break;

                    case "/ASCII85Decode":
                    case "/A85":
                        {
                            LineType.Ascii85Decode(workStream, decodedStream);
                        }
                        break;

                    case "/RunLengthDecode":
                    case "/RL":
                        {
                            LineType.RunLengthDecode(workStream, decodedStream);
                        }
                        break;

                    case "/FlateDecode":
                    case "/Fl":
                        {
                            LineType.FlateDecode((Stream)workStream, decodedStream);

                            // With parameters present, the inflated bytes are swapped into the
                            // input and passed to the predictor step, whose output becomes this
                            // filter's result.
                            PdfCosDictionary decodeParam = decodeParams[i] as PdfCosDictionary;
                            if (decodeParam != null)
                            {
                                PdfBlockStream temp = workStream;
                                workStream = decodedStream;
                                decodedStream = temp;
                                decodedStream.SetLength(0L, false);
                                LineType.DecodePredictor(workStream, decodeParam, decodedStream);
                            }
                        }
                        break;

                    case "/CCITTFaxDecode":
                    case "/CCF":
                        {
                            PluginList decoder = new PluginList(decodeParams[i] as PdfCosDictionary);
                            decoder.Decode(workStream, decodedStream);
                        }
                        break;

                    case "/JBIG2Decode":
                    case "/JBIG2":
                        {
                            RegistryProvider decoder = new RegistryProvider(decodeParams[i] as PdfCosDictionary);
                            decoder.DecodeFirstPage(workStream, decodedStream);
                        }
                        break;

                    case "/DCTDecode":
                    case "/DCT":
                        {
                            // JPEG and JPEG 2000 data are not decompressed here. The compressed
                            // bytes pass through and only format records their type.
                            decodedStream = workStream;
                            format = PdfVisualImageFormat.Jpeg;
                        }
                        break;

                    case "/JPXDecode":
                    case "/JPX":
                        {
                            decodedStream = workStream;
                            format = PdfVisualImageFormat.Jpeg2000;
                        }
                        break;

                    case "/LZWDecode":
                    case "/LZW":
                        {
                            ActionStack decoder = new ActionStack(decodeParams[i] as PdfCosDictionary);
                            decoder.Reset();
                            decoder.Decode((Stream)workStream, (Stream)decodedStream);
                        }
                        break;

                    default:
                        {
                            decodeSuccessful = false;
                        }
                        break;
                }
            }

            // decodedStream is returned when at least one filter ran and either the two streams
            // differ or there was exactly one filter. A multi-filter chain that ends in DCT or JPX
            // leaves both references equal, so the original encoded stream is returned. An unknown
            // filter after a successful swap leaves an empty output, which the caller treats as no
            // data.
            if ((filters.Length > 0) && ((decodedStream != workStream) ||
                filters.Length == 1))
            {
                encodedStream = decodedStream;
            }

            encodedStream.Position = 0L;
            return encodedStream as PdfBlockStream;
        }

        private static double[] BuildDecodeArray(PdfCosStream imageObject, PdfColorSpace colorSpace, int colorLength, int bitsPerComponent)
        {
            //room for the decode ranges of up to 32 color components
            double[] colorArray = new double[64];
            // Entries come in min/max pairs per component, two per component. Only the first
            // colorLength*2 values of a /Decode array are copied, and missing ones stay 0.
            PdfCosArray decodeArray = imageObject[PdfNames.Decode] as PdfCosArray;
            if (decodeArray != null)
            {
                double[] temp = decodeArray.ToDoubleArray();
                for (int i = 0, length = Math.Min(colorLength * 2, temp.Length); i < length; i++)
                {
                    colorArray[i] = temp[i];
                }
            }
            else
            {
                // The default range is [0, 1] per component, or [0, 2^bpc - 1] for Indexed. For
                // example, RGB gives [0,1,0,1,0,1] and Indexed at 8 bits gives [0,255].
                double factor = (colorSpace != null) && (colorSpace.Type == PdfColorSpaceType.Indexed) ? (1 << bitsPerComponent) - 1 : 1;

                for (int i = 0; i < colorLength * 2; i++)
                {
                    colorArray[i] = ((i & 0x1) == 0x1) ? factor : 0;
                }
            }
            return colorArray;
        }

        private static int[] BuildChromaKeyMask(PdfCosStream imageObject, int colorLength)
        {
            // Returns null unless /Mask is an array. The result always has colorLength*2 entries,
            // truncated or zero-padded; for RGB the layout is r0 r1 g0 g1 b0 b1.
            int[] result = null;
            PdfCosArray maskArray = imageObject[PdfNames.Mask] as PdfCosArray;
            if (maskArray != null)
            {
                int[] temp = maskArray.ToIntArray();
                int imageCount = Math.Min(temp.Length, (colorLength * 2));
                result = new int[(colorLength * 2)];
                for (int i = 0; i < imageCount; i++)
                {
                    result[i] = temp[i];
                }
            }

            return result;
        }

        private static void MapIndexedDecode(PdfBlockStream stream, double[] decodeArray, int maxValue)
        {
            // Works in 8.8 fixed point. With maxValue 255, Decode [0 255] gives d0 = 0 and d1 =
            // 65280 = maxValue*256, so nothing is mapped. Decode [255 0] gives intercept 65280 and
            // multiplier -256, so sample 10 maps to (65280 - 2560) >> 8 = 245.
            int intercept = 0; int multiplier = 0;
            int d0 = (int)decodeArray[0] * 256;
            int d1 = (int)decodeArray[1] * 256;

            intercept = d0;
            multiplier = (d1 - d0) / maxValue;

            if ((d0 != 0) || (d1 != (maxValue * 256)))
            {
                for (int i = 0; i < stream.Blocks.Count; i++)
                {
                    int j = 0; while (j < stream.Blocks[i].Length)
                    {
                        stream.Blocks[i][j] = (byte)((intercept + (((stream.Blocks[i][j] << 8) * multiplier) >> 8)) >> 8);
                        j++;
                    }
                }
            }
        }

        private static void MapDecode(PdfBlockStream stream, double[] decodeArray, int colorLength)
        {
            // The per-component tables hold 32 entries, matching the 64 slots of the decode array.
            int[] interceptArray = new int[32];
            int[] multiplierArray = new int[32];
            bool needToMap = false;

            for (int i = 0; i < colorLength; i++)
            {
                // The range is scaled to 0..255. The default [0, 1] gives intercept 0 and
                // multiplier 255, so no remapping is needed; [1, 0] gives 255 and -255.
                int d0 = (int)(decodeArray[i * 2] * 255);
                int d1 = (int)(decodeArray[i * 2 + 1] * 255);

                interceptArray[i] = d0;
                multiplierArray[i] = (d1 - d0);

                needToMap = needToMap || ((d0 != 0) || (d1 != 255));
            }

            if (needToMap == true)
            {
                int c = 0;
                long origPos = stream.Position;
                // Samples are processed in component order, cycling the table index from 0 to
                // colorLength-1. Results above 255 are clipped, and the position is restored
                // afterwards so readers start where they did.
                while (stream.Peek() != -1)
                {
                    for (int i = 0; i < colorLength; i++)
                    {
                        c = stream.Peek();
                        c = interceptArray[i] + DeviceHelper.MultiplyDiv255(c, multiplierArray[i]);
                        if (c > 255)
                        {
                            c = 255;
                        }
                        stream.WriteByte((byte)c);
                    }
                }
                stream.Position = origPos;
            }
        }

        private static PdfArgbStream DecodeToArgb(PdfCosStream imageObject, int width, int height)
        {
            // The pixel stream is sized for width*height pixels. The encoded data is rewound
            // before decoding.
            PdfArgbStream result = new PdfArgbStream(width * height);

            imageObject.InternalStream.Position = 0;
            TreeNodeTree decoder = new TreeNodeTree(imageObject) { PartialDecode = false };
            decoder.Decode(imageObject.InternalStream, result, true);
            return result;
        }

        private static bool CanDecodeToArgb(PdfCosStream imageObject)
        {
            // Accepts only 8 bits per component, a /DeviceRGB or /DeviceCMYK color space, no
            // /Decode array, and exactly one filter spelled /DCTDecode. The abbreviation /DCT does
            // not qualify.
            int bitsPerComponent = imageObject.GetKeyValueAsInt(PdfNames.BitsPerComponent, 0);
            string colorSpace = imageObject.GetKeyValueAsString(PdfNames.ColorSpace, "");
            PdfCosArray filterArray = imageObject[PdfNames.Filter] as PdfCosArray;
            PdfCosArray decodeArray = imageObject[PdfNames.Decode] as PdfCosArray;
            bool isDctDecode = false;

            if (filterArray == null)
            {
                PdfCosName filter = imageObject[PdfNames.Filter] as PdfCosName;
                if (filter != null)
                {
                    filterArray = new PdfCosArray();
                    filterArray.Add(filter);
                }
            }

            if (filterArray != null)
            {
                if (filterArray.Length == 1)
                {
                    isDctDecode = ((filterArray[0] as PdfCosName).Value == "/DCTDecode");
                }
            }

            bool decodeIsDefault = decodeArray == null;

            return (((bitsPerComponent == 8) && ((colorSpace == "/DeviceRGB") || (colorSpace == "/DeviceCMYK"))) && isDctDecode && decodeIsDefault);
        }
    }
}
