/*
 * Rewrites the operators of a content stream one at a time so that the colors they set and the
 * images they draw come out in DeviceCMYK. TransformOperator is fed each operator in order and
 * appends its result to the output list. Two stacks of color spaces, pushed on q and popped on Q,
 * track the current stroke and fill space so that later color-value operators can be read in their
 * own space before conversion. Named color spaces are resolved through the container's resources
 * and cached per container. Inline images and image XObjects go through ConvertImage, which either
 * rewrites an Indexed palette or decodes the samples and re-encodes them as 8-bit CMYK, converting
 * the soft mask's Matte too. CleanUp resets the per-stream state so the next stream starts again
 * from gray with the CMYK prologue pending.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Transforms
{
    /// <summary>
    /// Uses Context, transformedStreams and workBuffer from the base class and keeps per-stream
    /// state in its fields, so operators must arrive in stream order.
    /// </summary>
    public class PdfConvertToCmykTransform : PdfPageTransform
    {

        /// <summary>
        /// Stack of stroke color spaces whose last entry is the current one. It starts with a gray
        /// space and must never be empty, because every color branch indexes Count - 1.
        /// </summary>
        private List<PdfColorSpace> strokeColorSpaces;
        /// <summary>
        /// Fill counterpart of the stroke stack, kept in step with it by q and Q.
        /// </summary>
        private List<  PdfColorSpace  > fillColorSpaces;
        /// <summary>
        /// Scratch output of ConvertToDeviceColor, shared by all conversions. Each conversion reads
        /// it right after filling it, so nothing in it is meant to survive between calls; only the
        /// first four slots are read.
        /// </summary>
        private double[] colorBuffer;
        /// <summary>
        /// Resolved color spaces keyed first by container and then by name, since the same name can
        /// mean different spaces in different resource dictionaries. CleanUp does not clear it, so
        /// entries persist across streams.
        /// </summary>
        private Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>> colorSpaceCache;
        /// <summary>
        /// True until the first operator of a stream is seen, which triggers the CMYK prologue.
        /// </summary>
        private bool isFirstOperator  ;

        public PdfConvertToCmykTransform()
        {
            // Both stacks begin with one gray entry so that a q, or a color operator before any
            // CS/cs, has a current space to read.
            strokeColorSpaces = new List<PdfColorSpace>();
            strokeColorSpaces.Add(new PdfGrayColorSpace());
            fillColorSpaces = new List<PdfColorSpace>();
            fillColorSpaces.Add(new PdfGrayColorSpace());
            colorSpaceCache = new Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>>();
            colorBuffer = new double[8];
            isFirstOperator = true;
        }

        /// <summary>
        /// Emits the prologue once, updates the stacks on q, Q, CS and cs, rewrites color operators
        /// into CMYK forms, converts images, then appends the operator or its replacement to
        /// output.
        /// </summary>
        protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
        {
            // Prologue: both spaces are set to DeviceCMYK with 0 0 0 1, the CMYK form of initial
            // black. This makes the four-value SC/sc rewrites below valid even if the stream never
            // issues CS/cs.
            if (isFirstOperator == true)
            {
                PdfSetStrokeColorSpaceOperator op = new PdfSetStrokeColorSpaceOperator(PdfNames.DeviceCMYK);
                output.Add(op);

                PdfSetStrokeColorOperator sop = new PdfSetStrokeColorOperator(new double[] { 0, 0, 0, 1 });
                output.Add(sop);

                PdfSetFillColorSpaceOperator fop = new PdfSetFillColorSpaceOperator(PdfNames.DeviceCMYK);
                output.Add(fop);

                PdfSetFillColorOperator fsop = new PdfSetFillColorOperator(new double[] { 0, 0, 0, 1 });
                output.Add(fsop);

                isFirstOperator = false;
            }

            if (input.Type == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                // q duplicates the current entries so that changes made inside the saved state are
                // discarded by Q.
                strokeColorSpaces.Add(strokeColorSpaces[strokeColorSpaces.Count - 1]);
                fillColorSpaces.Add(fillColorSpaces[fillColorSpaces.Count - 1]);
            }
            else if (input.Type == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                // Q drops the top entry, returning to the space that was current at the matching
                // q.
                strokeColorSpaces.RemoveAt(strokeColorSpaces.Count - 1);
                fillColorSpaces.RemoveAt(fillColorSpaces.Count - 1);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace || input.Type == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                PdfColorSpace colorSpace = null;

                PdfCosName colorSpaceID = null;

                // The branch is entered for either operator; a failed cast to the stroke type
                // means the input is the fill form.
                PdfSetStrokeColorSpaceOperator ssop = input as PdfSetStrokeColorSpaceOperator;

                if (ssop != null)
                {
                    colorSpaceID = ssop.ColorSpaceID;
                }
                else
                {
                    colorSpaceID = (input as PdfSetFillColorSpaceOperator).ColorSpaceID;
                }

                // One cache bucket per container, created on first use.
                if (colorSpaceCache.ContainsKey(Context) == false)
                {
                    colorSpaceCache[Context] = new Dictionary<PdfCosName, PdfColorSpace>();
                }

                Dictionary<PdfCosName, PdfColorSpace> dict = colorSpaceCache[Context];

                // Lookup order is the cache first, then the four names built without resources,
                // then the container's ColorSpace resource dictionary. The comparisons use the
                // name text with its leading slash.
                if (dict.ContainsKey(colorSpaceID) == true)
                {
                    colorSpace = dict[colorSpaceID];
                }
                else if (colorSpaceID.Value == "/DeviceRGB" || colorSpaceID.Value == "/DeviceCMYK" || colorSpaceID.Value == "/DeviceGray" || colorSpaceID.Value == "/Pattern")
                {
                    colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceID);
                }
                else
                {
                    // A missing Resources or ColorSpace dictionary, or a missing entry, leaves
                    // colorSpace null.
                    PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

                    if (resources != null)
                    {
                        PdfCosDictionary colorSpaces = resources[PdfNames.ColorSpace] as PdfCosDictionary;

                        if (colorSpaces != null)
                        {
                            PdfCosObject entry = colorSpaces[colorSpaceID];

                            if (entry != null)
                            {
                                colorSpace = PdfColorSpace.CreateFromCosColorSpace(entry);
                            }
                        }
                    }
                }


                // If resolution failed, the operator passes through unchanged and the stacks keep
                // their previous top.
                if (colorSpace != null)
                {
                    // Init runs on every CS/cs that selects an Indexed space, including cache
                    // hits.
                    if (colorSpace.Type == PdfColorSpaceType.Indexed)
                    {
                        colorSpace.Init();
                    }

                    // The original space goes on the stack so that later SC/SCN values are read in
                    // it, while the emitted operator switches to DeviceCMYK. Pattern spaces keep
                    // the original operator, because SCN/scn there select a pattern rather than
                    // colorants.
                    if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace)
                    {
                        strokeColorSpaces[strokeColorSpaces.Count - 1] = colorSpace;

                        if (colorSpace.Type != PdfColorSpaceType.Pattern)
                        {
                            input = new PdfSetStrokeColorSpaceOperator(PdfNames.DeviceCMYK);
                        }

                    }
                    else
                    {
                        fillColorSpaces[fillColorSpaces.Count - 1] = colorSpace;

                        if (colorSpace.Type != PdfColorSpaceType.Pattern)
                        {
                            input = new PdfSetFillColorSpaceOperator(PdfNames.DeviceCMYK);
                        }
                    }

                    // Stored under the name so the next use in this container skips resolution; a
                    // hit stores the same object again.
                    dict[colorSpaceID] = colorSpace;
                }

            }
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColor)
            {
                // A fresh zeroed array, so the gray case writes only K and leaves C, M and Y at 0.
                // For example, gray 0.25 gives 0 0 0 0.75.
                double[] newColorValues = new double[4];

                PdfSetStrokeColorOperator op = input as PdfSetStrokeColorOperator;

                // Components are read in the current stroke space and reduced to its device form
                // in colorBuffer before the CMYK mapping below.
                strokeColorSpaces[strokeColorSpaces.Count - 1].ConvertToDeviceColor(op.ColorComponents, 0, colorBuffer, 0);

                if (strokeColorSpaces[strokeColorSpaces.Count - 1].DeviceColorSpaceType == PdfColorSpaceType.Rgb)
                {
                    PdfColorUtility.ConvertRgbToCmyk(colorBuffer[0], colorBuffer[1], colorBuffer[2], out newColorValues[0], out newColorValues[1], out newColorValues[2], out newColorValues[3]);
                }
                else if (strokeColorSpaces[strokeColorSpaces.Count - 1].DeviceColorSpaceType == PdfColorSpaceType.Cmyk)
                {
                    for (int i = 0; i < newColorValues.Length; i++)
                    {
                        newColorValues[i] = colorBuffer[i];
                    }
                }
                else if (strokeColorSpaces[strokeColorSpaces.Count - 1].DeviceColorSpaceType == PdfColorSpaceType.Gray)
                {
                    newColorValues[3] = 1 - colorBuffer[0];
                }

                // Emitted as SC with four values, which is valid because the stream's current
                // stroke space was switched to DeviceCMYK.
                input = new PdfSetStrokeColorOperator(newColorValues);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetFillColor)
            {
                // Same steps as the stroke case, using the fill stack and emitting sc.
                double[] newColorValues = new double[4];

                PdfSetFillColorOperator op = input as PdfSetFillColorOperator;

                fillColorSpaces[fillColorSpaces.Count - 1].ConvertToDeviceColor(op.ColorComponents, 0, colorBuffer,0);

                if (fillColorSpaces[fillColorSpaces.Count - 1].DeviceColorSpaceType == PdfColorSpaceType.Rgb)
                {
                    PdfColorUtility.ConvertRgbToCmyk(colorBuffer[0], colorBuffer[1], colorBuffer[2], out newColorValues[0], out newColorValues[1], out newColorValues[2], out newColorValues[3]);
                }
                else if (fillColorSpaces[fillColorSpaces.Count - 1].DeviceColorSpaceType == PdfColorSpaceType.Cmyk)
                {
                    for (int i = 0; i < newColorValues.Length; i++)
                    {
                        newColorValues[i] = colorBuffer[i];
                    }
                }
                else if (fillColorSpaces[fillColorSpaces.Count - 1].DeviceColorSpaceType == PdfColorSpaceType.Gray)
                {
                    newColorValues[3] = 1 - colorBuffer[0];
                }

                input = new PdfSetFillColorOperator(newColorValues);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                // Differs from SC only in Pattern spaces: there the operator passes through
                // untouched; otherwise it is converted and re-emitted as plain SC.
                double[] newColorValues = new double[4];

                PdfSetStrokeColorNOperator op = input as PdfSetStrokeColorNOperator;


                if (strokeColorSpaces[strokeColorSpaces.Count - 1].Type != PdfColorSpaceType.Pattern)
                {
                    strokeColorSpaces[strokeColorSpaces.Count - 1].ConvertToDeviceColor(op.ColorComponents, 0, colorBuffer, 0);

                    if (strokeColorSpaces[strokeColorSpaces.Count - 1].DeviceColorSpaceType == PdfColorSpaceType.Rgb)
                    {
                        PdfColorUtility.ConvertRgbToCmyk(colorBuffer[0], colorBuffer[1], colorBuffer[2], out newColorValues[0], out newColorValues[1], out newColorValues[2], out newColorValues[3]);
                    }
                    else if (strokeColorSpaces[strokeColorSpaces.Count - 1].DeviceColorSpaceType == PdfColorSpaceType.Cmyk)
                    {
                        for (int i = 0; i < newColorValues.Length; i++)
                        {
                            newColorValues[i] = colorBuffer[i];
                        }
                    }
                    else if (strokeColorSpaces[strokeColorSpaces.Count - 1].DeviceColorSpaceType == PdfColorSpaceType.Gray)
                    {
                        newColorValues[3] = 1 - colorBuffer[0];
                    }

                    input = new PdfSetStrokeColorOperator(newColorValues);
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.SetFillColorN)
            {
                // Fill counterpart of SCN, re-emitted as plain sc when the current fill space is
                // not Pattern.
                double[] newColorValues = new double[4];

                PdfSetFillColorNOperator op = input as PdfSetFillColorNOperator;

                if (fillColorSpaces[fillColorSpaces.Count - 1].Type != PdfColorSpaceType.Pattern)
                {
                    fillColorSpaces[fillColorSpaces.Count - 1].ConvertToDeviceColor(op.ColorComponents, 0, colorBuffer, 0);

                    if (fillColorSpaces[fillColorSpaces.Count - 1].DeviceColorSpaceType == PdfColorSpaceType.Rgb)
                    {
                        PdfColorUtility.ConvertRgbToCmyk(colorBuffer[0], colorBuffer[1], colorBuffer[2], out newColorValues[0], out newColorValues[1], out newColorValues[2], out newColorValues[3]);
                    }
                    else if (fillColorSpaces[fillColorSpaces.Count - 1].DeviceColorSpaceType == PdfColorSpaceType.Cmyk)
                    {
                        for (int i = 0; i < newColorValues.Length; i++)
                        {
                            newColorValues[i] = colorBuffer[i];
                        }
                    }
                    else if (fillColorSpaces[fillColorSpaces.Count - 1].DeviceColorSpaceType == PdfColorSpaceType.Gray)
                    {
                        newColorValues[3] = 1 - colorBuffer[0];
                    }

                    input = new PdfSetFillColorOperator(newColorValues);
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.SetGrayStroke)
            {
                PdfSetGrayStrokeOperator op = input as PdfSetGrayStrokeOperator;

                // G becomes K with only the black channel set to 1 - gray; for example, 0.2 gives
                // 0 0 0 0.8.
                input = new PdfSetCmykStrokeOperator(0, 0, 0, (1 - op.G));
            }
            else if (input.Type == PdfContentStreamOperatorType.SetGrayFill)
            {
                PdfSetGrayFillOperator op = input as PdfSetGrayFillOperator;

                input = new PdfSetCmykFillOperator(0, 0, 0, (1 - op.G));
            }
            else if (input.Type == PdfContentStreamOperatorType.SetRgbStroke)
            {
                // RG becomes K through the shared RGB-to-CMYK routine; rg below does the same for
                // fill.
                PdfSetRgbStrokeOperator op = input as PdfSetRgbStrokeOperator;

                double[] rgb = { op.R, op.G, op.B };
                double[] cmyk = new double[4];

                PdfColorUtility.ConvertRgbToCmyk(rgb[0], rgb[1], rgb[2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);

                input = new PdfSetCmykStrokeOperator(cmyk[0], cmyk[1], cmyk[2], cmyk[3]);

            }
            else if (input.Type == PdfContentStreamOperatorType.SetRgbFill)
            {
                PdfSetRgbFillOperator op = input as PdfSetRgbFillOperator;

                double[] rgb = { op.R, op.G, op.B };
                double[] cmyk = new double[4];

                PdfColorUtility.ConvertRgbToCmyk(rgb[0], rgb[1], rgb[2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);

                input = new PdfSetCmykFillOperator(cmyk[0], cmyk[1], cmyk[2], cmyk[3]);
            }
            else if (input.Type == PdfContentStreamOperatorType.BeginImageData)
            {
                PdfBeginImageDataOperator op = input as PdfBeginImageDataOperator;

                // Gray images and images whose space cannot be resolved are kept as they are.
                // Unlike the XObject branch, CMYK inline images are not excluded here.
                PdfColorSpace colorSpace = PdfColorSpace.CreateFromCosColorSpace(op.ImageDictionary[PdfNames.ColorSpace]);

                if (colorSpace != null && colorSpace.Type != PdfColorSpaceType.Gray)
                {
                    if (op.ImageData != null)
                    {
                        // The inline data is wrapped in a temporary stream built from the inline
                        // dictionary's entries, so ConvertImage can treat it like an XObject.
                        PdfCosStream thisImage = new PdfCosStream(op.ImageDictionary.Items);
                        thisImage.InternalStream = new PdfBlockStream();
                        thisImage.InternalStream.Write(op.ImageData, 0, op.ImageData.Length);

                        // Called with compress false. The new bytes are read from the result's
                        // DecodedStream, and Filter is cleared to match.
                        PdfCosStream image = ConvertImage(thisImage, colorSpace, false);
                        // The cast expects DecodedStream to be a PdfBlockStream. The result's
                        // ColorSpace entry replaces the inline one.
                        op.ImageData = (image.DecodedStream as PdfBlockStream).ToArray();
                        op.ImageDictionary[PdfNames.ColorSpace] = image[PdfNames.ColorSpace];
                        op.ImageDictionary[PdfNames.Filter] = null;
                    }
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.DisplayXObject)
            {
                // Only image XObjects are handled; for any other Do the cast yields null and the
                // operator passes through.
                PdfDisplayImageXObjectOperator op = input as PdfDisplayImageXObjectOperator;

                if (op != null)
                {
                    PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

                    if (resources != null)
                    {
                        PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;

                        if (xObjects != null)
                        {
                            // The image is looked up by its name in the container's XObject
                            // resources.
                            PdfCosStream image = xObjects[op.ImageID] as PdfCosStream;

                            if (image != null)
                            {
                                PdfColorSpace colorSpace = PdfColorSpace.CreateFromCosColorSpace(image[PdfNames.ColorSpace]);
                                if (colorSpace != null && colorSpace.Type != PdfColorSpaceType.Gray)
                                {

                                    // CMYK images are left alone. Others are replaced in the
                                    // resource dictionary itself, so after a new DeviceCMYK stream
                                    // is stored, a later Do of the same name in this container is
                                    // skipped.
                                    if (colorSpace.Type != PdfColorSpaceType.Cmyk)
                                    {
                                        // compress is true here, so a decoded-and-reencoded
                                        // replacement carries a FlateDecode filter.
                                        PdfCosStream replacement = ConvertImage(image, colorSpace, true);
                                        xObjects[op.ImageID] = replacement;
                                    }

                                }
                            }
                        }
                    }
                }
            }

            // Every operator ends here, as either the original or its replacement, after any
            // prologue.
            output.Add(input);
        }

        protected override void CleanUp()
        {
            PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            // a form or pattern transformed within the page leaves the page's state as it is
            if (transformedStreams.Count > 0)
            {
                return;
            }

            // Reached only when no nested transformation is pending. The prologue is armed again
            // and both stacks return to a single gray entry.
            isFirstOperator = true;
            strokeColorSpaces.Clear();
            strokeColorSpaces.Add(new PdfGrayColorSpace());
            fillColorSpaces.Clear();
            fillColorSpaces.Add(new PdfGrayColorSpace());
        }

        /// <summary>
        /// Returns a stream whose samples or palette are CMYK. An Indexed image is returned as the
        /// same stream with only its palette changed; other spaces are decoded and rebuilt as 8-bit
        /// CMYK.
        /// </summary>
        private PdfCosStream ConvertImage(PdfCosStream image, PdfColorSpace colorSpace, bool compress)
        {
            // The soft mask is read before conversion so it can be attached to the new stream and
            // its Matte converted.
            PdfCosDictionary mask = image[PdfNames.SMask] as PdfCosDictionary;

            if (colorSpace.Type == PdfColorSpaceType.Indexed)
            {
                PdfIndexedColorSpace iCS = colorSpace as PdfIndexedColorSpace;


                // Palettes whose base already reduces to gray or CMYK are left unchanged.
                // Otherwise the decoded table is read three values per entry, as RGB.
                if (iCS.BaseColorSpace.DeviceColorSpaceType != PdfColorSpaceType.Gray && iCS.BaseColorSpace.DeviceColorSpaceType != PdfColorSpaceType.Cmyk)
                {
                    iCS.Init();
                    double[] colorTable = iCS.DecodedColorTable;
                    // For example, a table of 768 values gives 256 entries and a 1024-byte CMYK
                    // table.
                    int colorCount = colorTable.Length / 3;

                    double[] cmyk = new double[4];

                    byte[] NewColorTable = new byte[colorCount * 4];

                    for (int j = 0; j < colorCount; j++)
                    {
                        PdfColorUtility.ConvertRgbToCmyk(colorTable[3 * j], colorTable[3 * j + 1], colorTable[3 * j + 2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);

                        // Each value is scaled to 0..255 and 0.5 is added so the cast rounds to
                        // nearest; 0.5 becomes 128.
                        NewColorTable[4 * j] = (byte)((cmyk[0] * 255) + 0.5);
                        NewColorTable[4 * j + 1] = (byte)((cmyk[1] * 255) + 0.5);
                        NewColorTable[4 * j + 2] = (byte)((cmyk[2] * 255) + 0.5);
                        NewColorTable[4 * j + 3] = (byte)((cmyk[3] * 255) + 0.5);
                    }

                    // Only the palette changes; the index samples stay the same.
                    iCS.BaseColorSpace = new PdfCmykColorSpace();

                    iCS.ColorTable = NewColorTable;
                }
            }
            else
            {

                // Images that do not decode to 8 bits per component return the original stream
                // unchanged, and their Matte is not touched.
                PdfVisualImage visualImage = PdfImageDecoder.DecodeImage(image, true);
                if (visualImage.BitsPerComponent != 8)
                {
                    return image;
                }
                image = ConvertImageToCmyk(visualImage, compress);
                // The freshly built stream has no SMask of its own, so the mask read above is
                // attached here.
                image[PdfNames.SMask] = mask;
            }

            // Matte is given in the parent image's original space, so it is converted with that
            // space to stay consistent with the CMYK samples.
            if (mask != null)
            {
                PdfCosArray matte = mask[PdfNames.Matte] as PdfCosArray;

                if (matte != null)
                {
                    mask[PdfNames.Matte] = ConvertMatte(matte, colorSpace);
                }
            }

            return image;
        }

        private PdfCosStream ConvertImageToCmyk(PdfVisualImage image, bool compress)
        {
            // This is a reference to the base buffer, not a copy: Read fills workBuffer, and the
            // loop reads and overwrites the same bytes through this name. The buffer must hold at
            // least four bytes and at least compCount bytes.
            byte[] workBufferBufferCopy = workBuffer;

            PdfBlockStream blockStream = new PdfBlockStream();

            int compCount = image.ColorSpace.ColorComponentCount;

            if (image.BitsPerComponent == 8)
            {
                double[] cc = new double[compCount];

                double[] cmyk = new double[4];

                // One pixel per pass; a short read ends the loop, dropping any trailing partial
                // pixel.
                while (image.ImageStream.Read(workBuffer, 0, compCount) == compCount)
                {
                    for (int i = 0; i < compCount; i++)
                    {
                        // Bytes are scaled to 0..1 for ConvertToDeviceColor; for example, 204
                        // becomes 0.8.
                        cc[i] = workBufferBufferCopy[i] / 255.0;
                    }

                    image.ColorSpace.ConvertToDeviceColor(cc, 0, colorBuffer, 0);

                    if (image.ColorSpace.DeviceColorSpaceType == PdfColorSpaceType.Rgb)
                    {
                        PdfColorUtility.ConvertRgbToCmyk(colorBuffer[0], colorBuffer[1], colorBuffer[2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);
                    }
                    else if (image.ColorSpace.DeviceColorSpaceType == PdfColorSpaceType.Cmyk)
                    {
                        for (int i = 0; i < cmyk.Length; i++)
                        {
                            cmyk[i] = colorBuffer[i];
                        }
                    }
                    else if (image.ColorSpace.DeviceColorSpaceType == PdfColorSpaceType.Gray)
                    {
                        // The explicit zeros are needed because cmyk is reused for every pixel and
                        // would otherwise keep the previous pixel's C, M and Y.
                        cmyk[0] = cmyk[1] = cmyk[2] = 0;
                        cmyk[3] = 1 - colorBuffer[0];
                    }

                    // The pixel's input bytes are overwritten in place with four CMYK bytes,
                    // rounded as in the palette path; K 0.75 gives 191.
                    workBufferBufferCopy[0] = (byte)(cmyk[0] * 255 + 0.5);
                    workBufferBufferCopy[1] = (byte)(cmyk[1] * 255 + 0.5);
                    workBufferBufferCopy[2] = (byte)(cmyk[2] * 255 + 0.5);
                    workBufferBufferCopy[3] = (byte)(cmyk[3] * 255 + 0.5);

                    // Output is four bytes per pixel; for example, 100 x 50 pixels give 20000
                    // bytes.
                    blockStream.Write(workBufferBufferCopy, 0, 4);
                }
            }

            // Rewound so that encoding or reading starts at the first byte.
            blockStream.Position = 0;

            // The dictionary is built from scratch. Only the entries below are set, so source
            // entries such as SMask are not carried over here.
            PdfCosStream newImage = new PdfCosStream();
            newImage[PdfNames.Type] = PdfNames.XObject;
            newImage[PdfNames.Subtype] = PdfNames.Image;
            newImage[PdfNames.Width] = new PdfCosNumber(image.Width);
            newImage[PdfNames.Height] = new PdfCosNumber(image.Height);
            newImage[PdfNames.ColorSpace] = PdfNames.DeviceCMYK;
            newImage[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
            // With compress, the rewound data is Flate-encoded and the matching Filter is
            // declared; otherwise the raw bytes are attached with no Filter.
            if (compress == true)
            {
                newImage[PdfNames.Filter] = PdfNames.FlateDecode;
                newImage.InternalStream = NetStandard.LineType.FlateEncode(blockStream);
            }
            else
            {
                newImage.InternalStream = blockStream;
            }
            return newImage;
        }

        /// <summary>
        /// Converts a Matte array, given in the parent image's original space, into an array of
        /// four CMYK numbers.
        /// </summary>
        private PdfCosArray ConvertMatte(PdfCosArray matte, PdfColorSpace colorSpace)
        {
            double[] cmyk = new double[4];
            double[] rgb = matte.ToDoubleArray();

            // Matte values are read as components of that space and reduced to its device form
            // first.
            colorSpace.ConvertToDeviceColor(rgb, 0, colorBuffer,0);

            if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Rgb)
            {
                PdfColorUtility.ConvertRgbToCmyk(colorBuffer[0], colorBuffer[1], colorBuffer[2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);
            }
            else if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Cmyk)
            {
                for (int i = 0; i < cmyk.Length; i++)
                {
                    cmyk[i] = colorBuffer[i];
                }
            }
            else if (colorSpace.DeviceColorSpaceType == PdfColorSpaceType.Gray)
            {
                // Gray maps to K only; for example, 0.3 becomes 0 0 0 0.7.
                cmyk[0] = cmyk[1] = cmyk[2] = 0;
                cmyk[3] = 1 - colorBuffer[0];
            }

            return new PdfCosArray(cmyk);
        }
    }
}
