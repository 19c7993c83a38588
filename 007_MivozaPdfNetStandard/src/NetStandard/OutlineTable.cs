/*
 * Rewrites a PDF content stream so that content under redaction rectangles is removed. Each parsed
 * operator is either copied byte for byte from the source stream into OutputStream or replaced by
 * regenerated content. Text-showing operators whose glyphs touch a rectangle are written out again
 * as TJ arrays, in which the removed glyphs become negative positioning numbers so the remaining
 * text keeps its place. Image XObjects have the covered pixels cleared and their stream re-encoded
 * in place. Form XObjects are rewritten recursively by a child instance that shares the set of
 * forms currently being processed.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Redaction;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Expects its Context to be a DialogScope, which supplies the rectangles and redact types;
    /// HandleOperator casts the same context both to ViewOptions and to DialogScope.
    /// </summary>
    internal class OutlineTable : MemoryDesigner
    {
        /// <summary>
        /// Scratch buffer of 16384 bytes (1 &lt;&lt; 14), used to copy the original operator bytes
        /// in chunks rather than reading a whole operator at once.
        /// </summary>
        private byte[] copyBuffer;
        private PdfBlockStream outputStream;
        /// <summary>
        /// Forms whose content is being rewritten on the current call chain. Child instances share
        /// this same set, so a form that draws itself, directly or through other forms, is not
        /// entered a second time.
        /// </summary>
        private HashSet<PdfCosStream> activeForms = new HashSet<PdfCosStream>();

        internal OutlineTable()
        {
            this.outputStream = new PdfBlockStream();
            this.copyBuffer = new byte[1 << 14];
        }

        /// <summary>
        /// Used for a form's content, so parsing starts from the graphics state in effect at its
        /// Do, with the form matrix already applied.
        /// </summary>
        internal OutlineTable(PdfGraphicsState graphicsState)
            : base(graphicsState)
        {
            this.outputStream = new PdfBlockStream();
            this.copyBuffer = new byte[1 << 14];
        }

        /// <summary>
        /// Receives the rewritten content; RedactForm swaps in a fresh stream for each child before
        /// parsing.
        /// </summary>
        internal PdfBlockStream OutputStream
        {
            get
            {
                return this.outputStream;
            }

            set
            {
                this.outputStream = value;
            }
        }

        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // Byte span of the current operator and its operands in the source stream, captured
            // here for the verbatim copy in the last branch.
            long operatorLength = this.operatorEndIndex - this.operatorStartIndex;

            // No bytes are copied here for these three operators; their output comes from the
            // HandleShowText override.
            if (op == PdfContentStreamOperatorType.ShowText || op == PdfContentStreamOperatorType.ShowText3 || op == PdfContentStreamOperatorType.ShowText4)
            {
                base.HandleOperator(op, doubleOperands, objectOperands);
            }
            else if (op == PdfContentStreamOperatorType.ShowText2)
            {
                // A TJ array is always regenerated rather than copied, even when nothing in it is
                // redacted.
                this.RedactTextArray(this.graphicsState.Peek(), this.context as ViewOptions, objectOperands[0] as PdfCosArray);
            }
            else if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                PdfCosDictionary resources = (this.context as ViewOptions).Resources;
                PdfCosName ninst = objectOperands[0] as PdfCosName;

                // The XObject is looked up by name in the current resources; the Do operator
                // itself is written back only on the branches below.
                PdfCosStream xObject = this.FindXObjectInResources(resources, ninst);

                if (xObject != null)
                {
                    string subtype = xObject.GetKeyValueAsString("/Subtype", string.Empty);

                    if (subtype == "/Image")
                    {
                        // The Do is written only when the image could be processed; when
                        // RedactImage returns false, the image is left out of the output.
                        if (this.RedactImage(this.graphicsState.Peek() as PdfGraphicsState, this.context as DialogScope, xObject))
                        {
                            PluginSite.WriteString(this.outputStream, ninst.Value + " Do\n");
                        }
                    }
                    else if (subtype == "/Form")
                    {
                        // Forms are rewritten in place before the Do that draws them is written
                        // out again.
                        this.RedactForm(this.graphicsState.Peek() as PdfGraphicsState, this.context as DialogScope, xObject as PdfCosStream);
                        PluginSite.WriteString(this.outputStream, ninst.Value + " Do\n");
                    }
                }
            }
            else
            {
                // Every other operator updates state through the base class and is then copied
                // unchanged from the source bytes.
                base.HandleOperator(op, doubleOperands, objectOperands);

                this.uriHandle.Stream.Position = this.operatorStartIndex;

                while (operatorLength > 0)
                {
                    // Each pass copies at most copyBuffer.Length bytes; the count actually read is
                    // what gets written and subtracted, since Read may return fewer bytes than
                    // asked.
                    int bytesToRead = (int)Math.Min(operatorLength, this.copyBuffer.Length);

                    bytesToRead = this.uriHandle.Stream.Read(this.copyBuffer, 0, bytesToRead);

                    this.outputStream.Write(this.copyBuffer, 0, bytesToRead);

                    operatorLength -= bytesToRead;
                }
            }
        }

        protected internal override void HandleShowText(PdfGraphicsState graphicsState, ViewOptions options, PdfCosString text, PdfContentStreamOperatorType op)
        {
            // Offset 0 is the preceding adjustment for a lone string, unlike TJ arrays, where the
            // last number before the string is passed.
            PdfCosArray cosArray = this.RedactTextString(graphicsState, options, text, 0);

            if (cosArray != null)
            {
                // Because the replacement is a TJ array, the other two operators get a T* first so
                // the text still starts on the next line. For ShowText4, the word and character
                // spacing held by the graphics state are written before it.
                if (op != PdfContentStreamOperatorType.ShowText)
                {
                    PluginSite.WriteString(this.outputStream, "\n");

                    if (op == PdfContentStreamOperatorType.ShowText4)
                    {
                        ActionSet.SetWordSpacing(this.outputStream, graphicsState.WordSpacing);
                        ActionSet.SetCharacterSpacing(this.outputStream, graphicsState.CharacterSpacing);
                    }

                    PluginSite.WriteString(this.outputStream, "T*\n");
                }

                ControlResolver enumerator = new ControlResolver(0, this.outputStream, new WindowSerializer(), false);
                cosArray.Save(enumerator, 0);
                PluginSite.WriteString(this.outputStream, "TJ\n");
            }
            else
            {
                // Nothing was redacted, or the font could not be decoded or measured, so the
                // original operator bytes are copied as they were.
                this.uriHandle.Stream.Position = this.operatorStartIndex;

                long operatorLength = this.operatorEndIndex - this.operatorStartIndex;

                while (operatorLength > 0)
                {
                    int bytesToRead = (int)Math.Min(operatorLength, this.copyBuffer.Length);

                    bytesToRead = this.uriHandle.Stream.Read(this.copyBuffer, 0, bytesToRead);

                    this.outputStream.Write(this.copyBuffer, 0, bytesToRead);

                    operatorLength -= bytesToRead;
                }
            }
        }

        /// <summary>
        /// Rebuilds a TJ array: each string is replaced by its redacted pieces, or kept when
        /// nothing in it is covered, and numbers and other items are kept in order. The leading
        /// newline keeps the new array apart from the bytes written before it.
        /// </summary>
        private void RedactTextArray(PdfGraphicsState graphicsState, ViewOptions options, PdfCosArray strings)
        {
            PluginSite.WriteString(this.outputStream, "\n");

            PdfCosArray newArray = new PdfCosArray();

            // Holds the most recent number in the array, passed to RedactTextString for the next
            // string. It is not reset after a string, so a later string with no number of its own
            // receives the last one seen.
            double prevAdjust = 0;

            for (int i = 0; i < strings.Length; i++)
            {
                PdfCosString cosString = strings[i] as PdfCosString;

                if (cosString != null)
                {
                    PdfCosArray cosArray = this.RedactTextString(graphicsState, options, cosString, prevAdjust);

                    if (cosArray != null)
                    {
                        int j = 0;

                        while (j < cosArray.Length)
                        {
                            // The redacted pieces are spliced directly into the outer array,
                            // keeping TJ's flat layout of strings and numbers.
                            newArray.Add(cosArray[j]);
                            j++;
                        }
                    }
                    else
                    {
                        newArray.Add(cosString);
                    }
                }
                else
                {
                    newArray.Add(strings[i]);
                    PdfCosNumber adjust = strings[i] as PdfCosNumber;

                    if (adjust != null)
                    {
                        prevAdjust = adjust.Value;
                    }
                }
            }

            ControlResolver enumerator = new ControlResolver(0, this.outputStream, new WindowSerializer(), false);
            newArray.Save(enumerator, 0);
            PluginSite.WriteString(this.outputStream, "TJ\n");
        }    

        /// <summary>
        /// Returns null when the font has no decoder or metrics, or when no glyph touches a text
        /// rectangle; the caller then keeps the string as it was. Otherwise it returns the kept
        /// byte strings separated by negative numbers that skip the width of each removed run.
        /// </summary>
        private PdfCosArray RedactTextString(Mivoza.Pdf.Graphics.PdfGraphicsState graphicsState, ViewOptions options, PdfCosString text, double prev)
        {
            PdfCosArray cosArray = null;

            byte[] inputText = text.BinaryValue;

            DialogScope dialogScope = options as DialogScope;

            if (options.FontDecoders.ContainsKey(graphicsState.FontDictionary))
            {
                List<PdfTextGlyph> glyphs = options.FontDecoders[graphicsState.FontDictionary].DecodeGlyphs(inputText);

                for (int i = 0; i < glyphs.Count; i++)
                {
                    // Before layout, the X of each glyph's first corner is set to the preceding TJ
                    // adjustment passed in as prev.
                    glyphs[i].GlyphCorners[0].X = prev;
                }

                PdfTextFragment textFragment = new PdfTextFragment();
                textFragment.FontSize = graphicsState.FontSize;
                textFragment.Glyphs = new PdfTextGlyphCollection(glyphs);

                if (options.FontMetrics.ContainsKey(graphicsState.FontDictionary))
                {
                    PdfFontMetrics metrics = options.FontMetrics[graphicsState.FontDictionary];

                    this.LayoutTextFragment(textFragment, graphicsState, metrics, null);

                    // Removes from the fragment the glyphs with char code 0 whose text is a single
                    // space. It runs backwards so that removing a glyph does not shift the indices
                    // still to be visited.
                    for (int i = textFragment.Glyphs.Count - 1; i >= 0; i--)
                    {
                        if (textFragment.Glyphs[i].CharCode == 0 && textFragment.Glyphs[i].Text == " ")
                        {
                            textFragment.Glyphs.RemoveGlyphAt(i);
                        }
                    }

                    // Flat list of (start, count) pairs, one per run of consecutive covered
                    // glyphs. Example: if glyphs 2, 3, 4 and 7 are covered, it ends as [2, 3, 7,
                    // 1].
                    List<int> detailsSection = new List<int>();

                    for (int i = 0; i < glyphs.Count; i++)
                    {
                        for (int j = 0; j < dialogScope.Rectangles.Count; j++)
                        {
                            // Only rectangles whose redact type includes Text are tested.
                            if ((dialogScope.RedactTypes[j] & PdfContentRedactType.Text) != 0)
                            {
                                if (ActionSet.IntersectsPolygon(dialogScope.Rectangles[j], glyphs[i].GlyphCorners))
                                {
                                    if (detailsSection.Count == 0)
                                    {
                                        detailsSection.Add(i);
                                        detailsSection.Add(1);
                                    }
                                    else
                                    {
                                        int last = detailsSection.Count;

                                        // A glyph directly after the last run extends that run;
                                        // otherwise a new run starts.
                                        if (detailsSection[last - 2] + detailsSection[last - 1] == i)
                                        {
                                            ++detailsSection[last - 1];
                                        }
                                        else
                                        {
                                            detailsSection.Add(i);
                                            detailsSection.Add(1);
                                        }
                                    }

                                    // One hit is enough; the break keeps a glyph from being
                                    // counted once per rectangle.
                                    break;
                                }
                            }
                        }
                    }

                    if (detailsSection.Count > 0)
                    {
                        cosArray = new PdfCosArray();

                        PdfCosString cosString = null;

                        List<byte> redactedBytes = new List<byte>();

                        double adjustWidth = 0;

                        int startIndex = 0;

                        for (int i = 0; i < detailsSection.Count; i += 2)
                        {
                            int e = detailsSection[i];

                            int count = detailsSection[i + 1];

                            redactedBytes.Clear();

                            // Kept glyphs between the previous run and this one are turned back
                            // into bytes, most significant first, CharCodeLength bytes each.
                            // Example: code 0x0102 with length 2 gives 0x01, 0x02.
                            for (int j = startIndex; j < e; j++)
                            {
                                int rightShift = (glyphs[j].CharCodeLength - 1) * 8;

                                for (int k = 0; k < glyphs[j].CharCodeLength; k++)
                                {
                                    redactedBytes.Add((byte)((glyphs[j].CharCode >> rightShift) & 0xff));

                                    rightShift -= 8;
                                }
                            }

                            if (redactedBytes.Count > 0)
                            {
                                cosString = new PdfCosString();
                                cosString.BinaryValue = redactedBytes.ToArray();
                                cosArray.Add(cosString);
                            }

                            adjustWidth = 0;

                            for (int j = e; j < e + count; j++)
                            {
                                adjustWidth += glyphs[j].Width;
                            }

                            if (adjustWidth > 0)
                            {
                                // TJ numbers are thousandths of text space and are subtracted from
                                // the position, so a negative value moves the text forward by the
                                // width of the removed glyphs. Example: width 6 at font size 12
                                // gives -500.
                                PdfCosNumber adjust = new PdfCosNumber((-adjustWidth * 1000) / graphicsState.FontSize);
                                cosArray.Add(adjust);
                            }

                            // The next kept span starts right after this run.
                            startIndex = e + count;
                        }

                        adjustWidth = 0;

                        redactedBytes.Clear();

                        // Glyphs after the last run form the trailing kept string.
                        for (int j = startIndex; j < glyphs.Count; j++)
                        {
                            int rightShift = (glyphs[j].CharCodeLength - 1) * 8;

                            for (int k = 0; k < glyphs[j].CharCodeLength; k++)
                            {
                                redactedBytes.Add((byte)((glyphs[j].CharCode >> rightShift) & 0xff));

                                rightShift -= 8;
                            }
                        }

                        if (redactedBytes.Count > 0)
                        {
                            cosString = new PdfCosString();
                            cosString.BinaryValue = redactedBytes.ToArray();
                            cosArray.Add(cosString);
                        }
                    }
                }
            }

            return cosArray;
        }

        // false when the image can't be redacted (its data, such as JPEG 2000, isn't decoded here) and must not be drawn
        private bool RedactImage(PdfGraphicsState graphicsState, DialogScope dialogScope, PdfCosStream image)
        {
            // The unit square of image space, mapped by the CTM to where the image lands on the
            // page, is what each redaction rectangle is clipped against.
            PdfPoint[] points = new PdfPoint[] 
            {
                new PdfPoint(0,0),
                new PdfPoint(1,0),
                new PdfPoint(1,1),
                new PdfPoint(0,1)
            };

            graphicsState.CTM.TransformPoints(points);

            PdfVisualImage image1 = null;

            for (int i = 0; i < dialogScope.Rectangles.Count; i++)
            {
                if ((dialogScope.RedactTypes[i] & PdfContentRedactType.Image) != 0)
                {
                    // Clipping yields the covered part of the image; a null or empty result means
                    // this rectangle misses it.
                    PdfPoint[] points1 = dialogScope.Rectangles[i].ClipPolygon(points);

                    if (points1 != null && points1.Length != 0)
                    {   
                        // Back in unit image space, where 0 to 1 on each axis spans the whole
                        // image.
                        graphicsState.CTM.InverseTransformPoints(points1);

                        if (image1 == null)
                        {
                            // The image is decoded only once, on the first rectangle that overlaps
                            // it, and every later rectangle clears pixels in that same decoded
                            // copy.
                            image1 = PdfImageDecoder.DecodeImage(image, true);

                            if (image1.ImageFormat == PdfVisualImageFormat.Jpeg2000 || image1.ImageStream == null)
                            {
                                return false;
                            }
                        }

                        // The bounds start inverted, so the first point sets both ends of each
                        // range.
                        int minY = image1.Height - 1, maxY = 0, minX = image1.Width - 1, maxX = 0;

                        for (int j = 0; j < points1.Length; j++)
                        {
                            // Unit coordinates become pixel indices, rounded and clamped. Y is
                            // flipped because image row 0 is the top of the unit square. Example:
                            // width 101 and x 0.25 give 25; height 101 and y 0.25 give 75.
                            points1[j].X = (int)((points1[j].X * (image1.Width - 1)) + 0.5);
                            points1[j].X = points1[j].X < 0 ? 0 : points1[j].X > image1.Width - 1 ? image1.Width - 1 : points1[j].X;

                            points1[j].Y = (int)(((1 - points1[j].Y) * (image1.Height - 1)) + 0.5);
                            points1[j].Y = points1[j].Y < 0 ? 0 : points1[j].Y > image1.Height - 1 ? image1.Height - 1 : points1[j].Y;

                            if (points1[j].X < minX)
                            {
                                minX = (int)points1[j].X;
                            }

                            if (points1[j].X > maxX)
                            {
                                maxX = (int)points1[j].X;
                            }

                            if (points1[j].Y < minY)
                            {
                                minY = (int)points1[j].Y;
                            }

                            if (points1[j].Y > maxY)
                            {
                                maxY = (int)points1[j].Y;
                            }
                        }

                        // A four-point polygon whose diagonals have equal X spans and equal Y
                        // spans is treated as an axis-aligned rectangle. It is cleared as its
                        // bounding box, or the whole image is cleared if the box covers it all.
                        if (points1.Length == 4)
                        {
                            double ha = Math.Abs(points1[0].X - points1[2].X);

                            double wa = Math.Abs(points1[1].X - points1[3].X);
                            //
                            // quick check for straight rectangle.
                            //
                            if (ha == wa && Math.Abs(points1[0].Y - points1[2].Y) == Math.Abs(points1[1].Y - points1[3].Y))
                            {
                                if (minX != 0 || maxX != image1.Width - 1 || minY != 0 || maxY != image1.Height - 1)
                                {
                                    image1.ClearArea(minX, minY, maxX, maxY);
                                }
                                else
                                {
                                    image1.Clear();
                                }

                                continue;
                            }
                        }

                        // General case: one slot per pixel row from minY to maxY. Each edge,
                        // including the closing edge from the last point back to the first,
                        // records x positions per row through ScanEdge. Each row is then cleared
                        // between its two recorded x values.
                        int[][] lineBuffer = new int[maxY - minY + 1][];

                        for (int k = 0; k < points1.Length - 1; k++)
                        {
                            this.ScanEdge((int)points1[k + 0].X, (int)points1[k + 0].Y, (int)points1[k + 1].X, (int)points1[k + 1].Y, lineBuffer, minY);
                        }

                        this.ScanEdge((int)points1[points1.Length - 1].X, (int)points1[points1.Length - 1].Y, (int)points1[0].X, (int)points1[0].Y, lineBuffer, minY);

                        for (int j = 0; j < lineBuffer.Length; j++)
                        {
                            if (lineBuffer[j] != null)
                            {
                                image1.ClearRow(lineBuffer[j][0], lineBuffer[j][1], j + minY);
                            }
                        }
                    }
                }
            }

            // image1 is set only when some rectangle overlapped, so untouched images keep their
            // original stream and filter.
            if (image1 != null)
            {
                // For one bit per pixel, an image that was CCITT-coded (CCF is the short filter
                // name) is coded again with CCITT. Everything else is Flate-coded and its
                // DecodeParms removed.
                if (image1.BitsPerComponent * image1.ColorSpace.ColorComponentCount == 1)
                {
                    string filter = image.GetKeyValueAsString("/Filter", string.Empty);

                    if (filter.IndexOf("CCITT") != -1 || filter.IndexOf("CCF") != -1)
                    {
                        CcittEncoder encoder = new CcittEncoder(image1.Width, image1.Height, image1.ImageStream);

                        // The XObject stream is replaced in place, so every use of this image
                        // draws the redacted version.
                        image.InternalStream = encoder.Encode();

                        image[PdfNames.Filter] = PdfNames.CCITTFaxDecode;
                    }
                    else
                    {
                        image.InternalStream = LineType.FlateEncode(image1.ImageStream);

                        image[PdfNames.Filter] = PdfNames.FlateDecode;
                        image[PdfNames.DecodeParms] = null;
                    }
                }
                else
                {
                    image.InternalStream = LineType.FlateEncode(image1.ImageStream);

                    image[PdfNames.Filter] = PdfNames.FlateDecode;
                    image[PdfNames.DecodeParms] = null;                   
                }
            }

            return true;
        }

        /// <summary>
        /// Rasterizes one polygon edge into buffer, indexed by row minus startIndex. Each row keeps
        /// two x values: the first edge to touch it fills slot 0 and sets slot 1 to -1, and each
        /// later touch overwrites slot 1. Except for a horizontal edge, rows from the lower y up to
        /// but not including the upper y are written, so a vertex row shared by two edges is not
        /// written by both.
        /// </summary>
        private void ScanEdge(int x0, int y0, int x1, int y1, int[][] buffer, int startIndex)
        {
            // Edges are always walked from the smaller y to the larger y.
            if (y0 > y1)
            {
                int _ = y0;

                y0 = y1;

                y1 = _;

                _ = x0;

                x0 = x1;

                x1 = _;
            }

            int dx, dy, direction;            

            if ((dx = (int)x1 - (int)x0) > 0)
            {
                direction = 1;
            }
            else
            {
                direction = -1;
            }

            dy = (int)y1 - (int)y0;

            // After the swap dy is never negative, so this is a horizontal edge: only its x0 is
            // recorded, in row y1.
            if (dy <= 0)
            {
                int index = (int)y1 - startIndex;

                if (buffer[index] == null)
                {
                    buffer[index] = new int[2];

                    buffer[index][0] = x0;
                    buffer[index][1] = -1;
                }
                else
                {
                    buffer[index][1] = x0;
                }

                return;
            }

            int abs_dx, dy2;

            // Vertical edge: the same x is recorded for each row.
            if ((abs_dx = Math.Abs(dx)) == 0)
            {
                for (dx = dy; dx > 0; dx--)
                {
                    int index = (int)y0  - startIndex + dy - dx;

                    if (buffer[index] == null)
                    {
                        buffer[index] = new int[2];

                        buffer[index][0] = x0;
                        buffer[index][1] = -1;
                    }
                    else
                    {
                        buffer[index][1] = x0;
                    }
                }

                return;
            }

            // 45-degree edge: x moves one pixel per row.
            if (abs_dx == dy)
            {
                for (dx = dy; dx > 0; dx--)
                {
                    int index = (int)y0 - startIndex + dy - dx;

                    if (buffer[index] == null)
                    {
                        buffer[index] = new int[2];

                        buffer[index][0] = x0;
                        buffer[index][1] = -1;
                    }
                    else
                    {
                        buffer[index][1] = x0;
                    }

                    x0 += direction;
                }

                return;
            }

            // Steep edge: x moves at most one pixel per row, stepping when the accumulated abs_dx
            // passes zero. The start value -dy + 1 for leftward edges shifts when that step
            // happens.
            if (dy > abs_dx)
            {
                if (dx >= 0)
                {
                    dy2 = 0;
                }
                else
                {
                    dy2 = -dy + 1;
                }

                for (dx = dy; dx > 0; dx--)
                {
                    int index = (int)y0 - startIndex + dy - dx;

                    if (buffer[index] == null)
                    {
                        buffer[index] = new int[2];

                        buffer[index][0] = x0;
                        buffer[index][1] = -1;
                    }
                    else
                    {
                        buffer[index][1] = x0;
                    }

                    if ((dy2 += abs_dx) > 0)
                    {
                        x0 += direction;
                        dy2 -= dy;
                    }
                }

                return;
            }

            // Shallow edge: x advances by the whole quotient abs_dx / dy each row, plus one more
            // pixel whenever the remainder accumulates past zero. Example: (0,0) to (10,3) gives
            // step 3 and error 1, and records x 0, 4 and 7 for rows 0, 1 and 2.
            int step = abs_dx / dy * direction;

            int error;

            error = abs_dx % dy;

            if (dx >= 0)
            {
                dy2 = 0;
            }
            else
            {
                dy2 = -dy + 1;
            }

            for (dx = dy; dx > 0; dx--)
            {
                int index = (int)y0 - startIndex + dy - dx;

                if (buffer[index] == null)
                {
                    buffer[index] = new int[2];

                    buffer[index][0] = x0;
                    buffer[index][1] = -1;
                }
                else
                {
                    buffer[index][1] = x0;
                }

                x0 += step;

                if ((dy2 += error) > 0)
                {
                    x0 += direction;
                    dy2 -= dy;
                }
            }
        }

        private void RedactForm(PdfGraphicsState graphicsState, DialogScope dialogScope, PdfCosStream form)
        {
            // A form already on the current chain of nested forms is skipped, which stops endless
            // recursion when a form draws itself; HandleOperator still writes its Do.
            if (!this.activeForms.Add(form))
            {
                return;
            }

            PdfCosArray matrixArray = form[PdfNames.Matrix] as PdfCosArray;

            // The form's /Matrix is applied to a copy of the graphics state, leaving the caller's
            // state unchanged.
            if (matrixArray != null)
            {
                PdfMatrix formMatrix = new PdfMatrix(matrixArray.ToDoubleArray());
                graphicsState = new PdfGraphicsState(graphicsState);
                graphicsState.CTM.Multiply(formMatrix);
            }

            OutlineTable contentGenerator = new OutlineTable(graphicsState);
            // The child parses with a DialogScope built from the form, carrying the same
            // rectangles and types as the parent.
            DialogScope formScope = new DialogScope(form);

            formScope.Rectangles.AddRange(dialogScope.Rectangles);
            formScope.RedactTypes.AddRange(dialogScope.RedactTypes);

            contentGenerator.Context = formScope;

            contentGenerator.OutputStream = new PdfBlockStream();
            // Sharing the set lets nested forms see every form above them.
            contentGenerator.activeForms = this.activeForms;

            contentGenerator.ParseContent(form.DecodedStream, true, true);
            // The form leaves the set once parsed, so a later, separate Do of it is rewritten
            // again.
            this.activeForms.Remove(form);

            // Rewinds the child's output so the encoder reads it from the start.
            contentGenerator.OutputStream.Position = 0;

            // The stream now holds Flate data, so the filter is set to match and the old decode
            // parameters are removed.
            form[PdfNames.Filter] = PdfNames.FlateDecode;
            form[PdfNames.DecodeParms] = null;
            form.InternalStream = LineType.FlateEncode(contentGenerator.OutputStream);
        }
    }
}
