/*
 * StreamList is a content parser whose base calls HandleOperator once per operator in a content
 * stream. It tracks graphics state on a stack and copies into _optionalContentStream every
 * operator between a BDC /OC whose properties /Name equals OptionalContentGroupName and the EMC
 * that closes it. On entering that group, it first writes each saved graphics state with q, then
 * the current state and any open text object, so the copied operators render in the same context;
 * closing writes one Q per level. It also gathers the named resources the copied content refers to
 * into Resources: fonts, ExtGStates, non-device color spaces and patterns at any depth, and
 * XObjects, shadings and properties only inside the group. Inline images are read byte by byte up
 * to EI, and copied when inside the group.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;

namespace Mivoza.Pdf.NetStandard
{
	internal class StreamList : PdfContentParser
	{
        /// <summary>
        /// Compared against the /Name entry of the properties dictionary named by a BDC /OC
        /// operator.
        /// </summary>
        private string _optionalContentGroupName;
        /// <summary>
        /// Nesting depth of marked content inside the selected group; zero means outside it. A
        /// matching BDC starts it at one, and while it is above zero each further BDC or BMC adds
        /// one and each EMC subtracts one.
        /// </summary>
        private int _optionalContentGroupLevel;

        private PdfBlockStream _optionalContentStream;
        /// <summary>
        /// Serializes object operands and inline image dictionaries; the constructor points it at
        /// the initial _optionalContentStream.
        /// </summary>
        private ControlResolver _optionalContentWriter;

        /// <summary>
        /// Set by BT and cleared by ET, so entering the group mid text can reopen a text object and
        /// leaving it can close one with ET.
        /// </summary>
        private bool _textBegan;
        /// <summary>
        /// Holds the seven sub-dictionaries below under their resource-type keys; HandleOperator
        /// fills the sub-dictionaries, not this one.
        /// </summary>
        private PdfCosDictionary _resources;

        private PdfCosDictionary _xobjectResources;
        private PdfCosDictionary _fontResources;
        private PdfCosDictionary _colorSpaceResources;
        private PdfCosDictionary _exgGStateResources;
        private PdfCosDictionary _shadingResources;
        private PdfCosDictionary _patternResources;
        private PdfCosDictionary _propertyResources;

        internal StreamList()
            : this(new PdfGraphicsState())
        {

        }

        internal StreamList(PdfGraphicsState graphicsState)
            : base(graphicsState)
        {
            _optionalContentStream = new PdfBlockStream();
            // The writer gets the same stream object as the PluginSite calls, so serialized
            // operands and written operator text land in one output in call order.
            this._optionalContentWriter = new ControlResolver(0, _optionalContentStream, new WindowSerializer(), false);
            this._optionalContentGroupLevel = 0;
            this._textBegan = false;

            _xobjectResources = new PdfCosDictionary();
            _fontResources = new PdfCosDictionary();
            _colorSpaceResources = new PdfCosDictionary();
            _exgGStateResources = new PdfCosDictionary();
            _shadingResources = new PdfCosDictionary();
            _patternResources = new PdfCosDictionary();
            _propertyResources = new PdfCosDictionary();

            // Each entry refers to the same dictionary instance held in a field, so a font added
            // to _fontResources is visible under Resources at once.
            _resources = new PdfCosDictionary();
            _resources[PdfNames.XObject] = _xobjectResources;
            _resources[PdfNames.Font] = _fontResources;
            _resources[PdfNames.ColorSpace] = _colorSpaceResources;
            _resources[PdfNames.ExtGState] = _exgGStateResources;
            _resources[PdfNames.Shading] = _shadingResources;
            _resources[PdfNames.Pattern] = _patternResources;
            _resources[PdfNames.Properties] = _propertyResources;
        }

		internal string OptionalContentGroupName
		{
			get
			{
				return _optionalContentGroupName;
			}
			set
			{
				_optionalContentGroupName = value;
			}
		}

        internal PdfBlockStream OptionalContentStream
        {
            get
            {
                return _optionalContentStream;
            }

            // The writer created in the constructor keeps the stream it was given, so after this
            // setter object operands still go to that first stream.
            set
            {
                _optionalContentStream = value;
            }
        }

        internal PdfCosDictionary Resources
        {
            get
            {
                return _resources;
            }

            // Replacing the dictionary leaves the sub-dictionary fields unchanged; HandleOperator
            // keeps filling those, and they are not entries of the new dictionary.
            set
            {
                _resources = value;
            }
        }

        /// <summary>
        /// Each branch updates the graphics state or collects a resource; the block after the
        /// branches then writes the operator with its operands while inside the group.
        /// doubleOperands[0] holds the count of numeric operands, which follow from index 1: for
        /// "/F1 12 Tf" it is {1, 12}.
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // Read before any push or pop, so every branch works on the state that was on top when
            // the operator arrived.
            PdfGraphicsState currentGraphicsState = this.graphicsState.Peek();            

            if (op == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                // q pushes a copy of the current state, so changes after it can be undone by Q.
                PdfGraphicsState pgs = new PdfGraphicsState(currentGraphicsState);
                this.graphicsState.Push(pgs);
            }
            else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                PdfGraphicsState pgs = this.graphicsState.Pop();                
            }
            else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
            {
                this.HandleConcatenateMatrix(currentGraphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineWidth)
            {
                HandleSetLineWidth(currentGraphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineCap)
            {
                HandleSetLineCap(currentGraphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineJoin)
            {
                HandleSetLineJoin(currentGraphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                // XObjects are recorded only inside the group, since only there is the Do operator
                // copied.
                if (_optionalContentGroupLevel > 0)
                {
                    PdfCosName xobjectName = objectOperands[0] as PdfCosName;
                    // Lookups search the dictionary in the base class context field; if context is
                    // not a dictionary, the cast gives null.
                    PdfCosStream xobject = this.FindXObjectInResources(this.context as PdfCosDictionary, xobjectName);
                    if (xobject != null)
                    {
                        this._xobjectResources[xobjectName] = xobject;
                    }
                }                
            }
            else if (op == PdfContentStreamOperatorType.BeginText)
            {
                this._textBegan = true;
                // The text matrix restarts at identity for each BT, matching the text-object rule
                // of PDF.
                currentGraphicsState.Tm = new PdfMatrix(1, 0, 0, 1, 0, 0);
            }
            else if (op == PdfContentStreamOperatorType.EndText)
            {
                this._textBegan = false;
            }
            else if (op == PdfContentStreamOperatorType.SetTextRendering)
            {
                HandleSetTextRendering(currentGraphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextMatrix)
            {
                HandleSetTextMatrix(currentGraphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
            {
                HandleMoveStartNextTextLine(currentGraphicsState);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPosition)
            {
                HandleMoveTextPosition(currentGraphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
            {
                HandleMoveTextPositionSetLeading(currentGraphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
            {
                PdfCosName fontName = objectOperands[0] as PdfCosName;
                PdfCosDictionary fontDictionary = this.FindFontInResources(this.context as PdfCosDictionary, fontName);
                if (fontDictionary != null)
                {
                    this._fontResources[fontName] = fontDictionary;
                }

                // doubleOperands[1] is the first numeric operand, the size; the name's Value, with
                // its leading slash, is kept so it can be written back before Tf later.
                currentGraphicsState.FontSize = doubleOperands[1];
                currentGraphicsState.FontDictionaryID = fontName.Value;
            }
            else if (op == PdfContentStreamOperatorType.SetGraphicsState)
            {
                PdfCosName exgStateName = objectOperands[0] as PdfCosName;
                PdfCosDictionary exgState = this.FindExtGStateInResources(this.context as PdfCosDictionary, exgStateName);
                if (exgState != null)
                {
                    this._exgGStateResources[exgStateName] = exgState;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                HandleSetStrokeColorSpace(currentGraphicsState, this.context as PdfCosDictionary, objectOperands[0] as PdfCosName);

                PdfCosName csName = objectOperands[0] as PdfCosName;
                currentGraphicsState.StrokeColorSpaceID = csName.Value;

                // The three device color spaces need no resource entry; any other name is looked
                // up and copied into the color space resources.
                if (csName.Value != "/DeviceRGB")
                {
                    if (csName.Value != "/DeviceCMYK")
                    {
                        if (csName.Value != "/DeviceGray")
                        {
                            PdfCosObject cs = this.FindColorSpaceInResources(this.context as PdfCosDictionary, csName);
                            if (cs != null)
                            {
                                this._colorSpaceResources[csName] = cs;
                            }
                        }
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                HandleSetFillColorSpace(currentGraphicsState, this.context as PdfCosDictionary, objectOperands[0] as PdfCosName);

                PdfCosName csName = objectOperands[0] as PdfCosName;
                currentGraphicsState.FillColorSpaceID = csName.Value;

                if (csName.Value != "/DeviceRGB")
                {
                    if (csName.Value != "/DeviceCMYK")
                    {
                        if (csName.Value != "/DeviceGray")
                        {
                            PdfCosObject cs = this.FindColorSpaceInResources(this.context as PdfCosDictionary, csName);
                            if (cs != null)
                            {
                                this._colorSpaceResources[csName] = cs;
                            }
                        }
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetShading)
            {
                if (this._optionalContentGroupLevel > 0)
                {
                    PdfCosName shadingName = objectOperands[0] as PdfCosName;
                    PdfCosDictionary shading = this.FindShadingInResources(this.context as PdfCosDictionary, shadingName);
                    if (shading != null)
                    {
                        this._shadingResources[shadingName] = shading;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // The inline image dictionary is parsed first, so inside the group BI, the
                // dictionary and ID are written before any image bytes.
                PdfCosDictionary metadata = this.uriHandle.ParseDictionary(this.workBuffer, 0, 0);

                if (this._optionalContentGroupLevel > 0)
                {
                    PluginSite.WriteString(_optionalContentStream, "\nBI\n");

                    metadata.WriteDictionary(this._optionalContentWriter, 0);

                    PluginSite.WriteString(_optionalContentStream, "\nID");
                }

                // The one byte after ID is its whitespace separator; a CR followed by LF is taken
                // as one two-byte separator, and both bytes are consumed and copied.
                int firstImageDataByte = this.uriHandle.Stream.ReadByte();
                if (this._optionalContentGroupLevel > 0)
                {
                    _optionalContentStream.WriteByte((byte)firstImageDataByte);
                }
                if (firstImageDataByte == 13) //CR
                {
                    if (this.uriHandle.Stream.Peek() == 10) //LF
                    {
                        firstImageDataByte = this.uriHandle.Stream.ReadByte();
                        if (this._optionalContentGroupLevel > 0)
                        {
                            _optionalContentStream.WriteByte((byte)firstImageDataByte);
                        }
                    }
                }
                int rawDataLength = 0;
                // The keys use the abbreviated inline names; a missing W, H or BPC gives zero, and
                // a missing CS gives "/Mask".
                int width = metadata.GetKeyValueAsInt(PdfNames.W, 0);
                int height = metadata.GetKeyValueAsInt(PdfNames.H, 0);
                int bitsPerComponent = metadata.GetKeyValueAsInt("/BPC", 0);
                string colorSpaceID = metadata.GetKeyValueAsString("/CS", "/Mask");

                // A length is derived only for uncompressed layouts this code knows; other cases
                // keep zero and the end is found by the byte scan alone.
                if (width != 0 && height != 0 && bitsPerComponent != 0)
                {
                    if (bitsPerComponent == 8)
                    {
                        switch (colorSpaceID)
                        {
                            case "/RGB":
                                // For example a 10 by 4 RGB image at 8 bits is 10 * 4 * 3 = 120
                                // bytes.
                                rawDataLength = width * height * 3;
                                break;
                            case "/CMYK":
                                rawDataLength = width * height * 4;
                                break;
                            case "/Gray":
                                rawDataLength = width * height;
                                break;
                        }
                    }
                    if (bitsPerComponent == 1)
                    {
                        if (colorSpaceID == "/Gray" || colorSpaceID == "/Mask")
                        {
                            // Rows of one bit per pixel are padded to whole bytes: width 10 gives
                            // (10 + 7) / 8 = 2 bytes per row, so height 4 gives 8 bytes.
                            rawDataLength = ((width + 7) / 8) * height;
                        }
                    }
                }

                int b;
                // With a known length the image body is read in one call and skipped over, so
                // bytes in it that happen to spell EI are not taken as the end marker.
                if (rawDataLength > 0)
                {
                    byte[] imageData = new byte[rawDataLength];
                    int readedCount = this.uriHandle.Stream.Read(imageData, 0, rawDataLength);
                    if (this._optionalContentGroupLevel > 0)
                    {
                        _optionalContentStream.Write(imageData, 0, rawDataLength);
                    }
                }
                else
                {
                    // With no known length, scanning starts at the first data byte.
                    firstImageDataByte = this.uriHandle.Stream.ReadByte();
                    if (this._optionalContentGroupLevel > 0)
                    {
                        _optionalContentStream.WriteByte((byte)firstImageDataByte);
                    }
                }

                // b holds the byte read before the current one; zero at the start means no
                // previous byte.
                b = 0;
                while (firstImageDataByte != -1)
                {
                    if (firstImageDataByte == 69)
                    {
                        firstImageDataByte = this.uriHandle.Stream.ReadByte();
                        if (this._optionalContentGroupLevel > 0)
                        {
                            _optionalContentStream.WriteByte((byte)firstImageDataByte);
                        }

                        if (firstImageDataByte == 73) //EI
                        {
                            if (StubType.IsWhiteSpace(this.uriHandle.Stream.Peek()))
                            {
                                if (StubType.IsWhiteSpace(b) || b == '>' || b == 0x7e) //  space, LF, '>',  '~'
                                {
                                    if (this._optionalContentGroupLevel > 0)
                                    {
                                        // A newline follows the copied EI so the next copied
                                        // operator starts on its own line.
                                        _optionalContentStream.WriteByte((byte)10);
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    b = firstImageDataByte;
                    // Reading stops when ReadByte returns -1 at the end of the stream, if no end
                    // marker was found.
                    firstImageDataByte = this.uriHandle.Stream.ReadByte();
                    if (this._optionalContentGroupLevel > 0)
                    {
                        _optionalContentStream.WriteByte((byte)firstImageDataByte);
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColor)
            {
                HandleSetStrokeColor(currentGraphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                // SCN and scn may carry a pattern name after the components; when present it is
                // recorded and stored in the state so it can be written again later.
                HandleSetStrokeColor(currentGraphicsState, doubleOperands);

                if (objectOperands.Count > 0)
                {
                    PdfCosName patternName = objectOperands[0] as PdfCosName;
                    PdfCosDictionary pattern = this.FindPatternInResources(this.context as PdfCosDictionary, patternName);
                    if (pattern != null)
                    {
                        this._patternResources[patternName] = pattern;
                    }

                    currentGraphicsState.StrokePatternColorID = patternName.Value;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetFillColor)
            {
                HandleSetFillColor(currentGraphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorN)
            {
                HandleSetFillColor(currentGraphicsState, doubleOperands);

                if (objectOperands.Count > 0)
                {
                    PdfCosName patternName = objectOperands[0] as PdfCosName;
                    PdfCosDictionary pattern = this.FindPatternInResources(this.context as PdfCosDictionary, patternName);
                    if (pattern != null)
                    {
                        this._patternResources[patternName] = pattern;
                    }

                    currentGraphicsState.FillPatternColorID = patternName.Value;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetRgbStroke)
            {
                HandleSetRgbStroke(currentGraphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetRgbFill)
            {
                HandleSetRgbFill(currentGraphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykStroke)
            {
                HandleSetCmykStroke(currentGraphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykFill)
            {
                HandleSetCmykFill(currentGraphicsState, doubleOperands);

            }
            else if (op == PdfContentStreamOperatorType.SetGrayStroke)
            {
                HandleSetGrayStroke(currentGraphicsState, doubleOperands);

            }
            else if (op == PdfContentStreamOperatorType.SetGrayFill)
            {
                HandleSetGrayFill(currentGraphicsState, doubleOperands);

            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
            {
                // Inside the group every BDC counts as a nested level, whatever its tag.
                bool optionalContentBegin = this._optionalContentGroupLevel > 0;
                PdfCosDictionary properties = null;

                PdfCosName tag = objectOperands[0] as PdfCosName;
                PdfCosName propertiesName = (objectOperands[1] as PdfCosName);
                // The properties operand may be a name in the resources; when it is not a name,
                // properties stays null and no /Name match is possible.
                if (propertiesName != null)
                {
                    properties = this.FindPropertyInResources(this.context as PdfCosDictionary, propertiesName);
                }
                if (tag.Value == "/OC" && properties != null)
                {
                    if (properties.GetKeyValueAsString("/Name", "") == this._optionalContentGroupName)
                    {
                        optionalContentBegin = true;
                        // Only the outermost match writes the setup; a nested BDC with the same
                        // name just adds a level.
                        if (_optionalContentGroupLevel == 0)
                        {
                            PluginSite.WriteString(_optionalContentStream, "\n");

                            int depth = graphicsState.Count;

                            List<PdfGraphicsState> statesStack = new List<PdfGraphicsState>();
                            // The whole stack is popped and inserted at the front, so
                            // statesStack[0] is the bottom state and the last item is the current
                            // state.
                            while (graphicsState.Count > 0)
                            {
                                statesStack.Insert(0, graphicsState.Pop());
                            }
                            // Every state but the top is written and then saved with q, so the
                            // copied content sits under the same nesting; with depth 3, states 0
                            // and 1 each get a q and the top state is written without one.
                            for (int i = 0; i < depth - 1; i++)
                            {
                                this.HandleOptionalContentState(_optionalContentStream, statesStack[i]);
                                PluginSite.WriteString(_optionalContentStream, "q\n");
                            }

                          
                            // Pushing the list back in order restores the stack exactly as it was.
                            for (int i = 0; i < statesStack.Count; i++)
                            {
                                graphicsState.Push(statesStack[i]);
                            }

                            HandleOptionalContentState(_optionalContentStream, currentGraphicsState);
                            // If the group begins inside BT, a new text object is opened with the
                            // current font, rendering mode and text matrix, so the copied text
                            // operators are valid.
                            if (this._textBegan)
                            {
                                PluginSite.WriteString(_optionalContentStream, "BT\n");

                                if (!String.IsNullOrEmpty(currentGraphicsState.FontDictionaryID))
                                {
                                    PluginSite.WriteString(_optionalContentStream, currentGraphicsState.FontDictionaryID + " ");
                                    PluginSite.WriteReals(_optionalContentStream, new double[] { currentGraphicsState.FontSize });
                                    PluginSite.WriteString(_optionalContentStream, "Tf\n");
                                }

                                PluginSite.WriteIntegers(_optionalContentStream, new long[] { (int)currentGraphicsState.TextRenderingMode });
                                PluginSite.WriteString(_optionalContentStream, "Tr\n");

                                PluginSite.WriteReals(_optionalContentStream, new double[] { currentGraphicsState.Tm.M11, currentGraphicsState.Tm.M12, currentGraphicsState.Tm.M21, currentGraphicsState.Tm.M22, currentGraphicsState.Tm.TX, currentGraphicsState.Tm.TY });
                                PluginSite.WriteString(_optionalContentStream, "Tm\n");
                            }
                        }
                    }
                }
                // The level rises before the block after the branches runs, so the BDC that starts
                // the group is itself copied to the stream.
                if (optionalContentBegin)
                {
                    _optionalContentGroupLevel++;
                }

                if (this._optionalContentGroupLevel > 0)
                {
                    if (properties != null)
                    {
                        // The properties are recorded because the copied BDC refers to them by
                        // name.
                        this._propertyResources[propertiesName] = properties;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContent)
            {
                // Counting BMC only inside the group keeps its EMC from closing the group early.
                if (this._optionalContentGroupLevel > 0)
                {
                    _optionalContentGroupLevel++;
                }
            }
            else if (op == PdfContentStreamOperatorType.EndMarkedContent)
            {
                // Level one means this EMC closes the group: an open text object is ended, EMC is
                // written here because the level drops to zero before the copy block, and one Q is
                // written per state below the top.
                if (_optionalContentGroupLevel == 1)
                {
                    if (this._textBegan)
                    {
                        PluginSite.WriteString(_optionalContentStream, "ET\n");
                    }

                    PluginSite.WriteString(_optionalContentStream, "\nEMC\n");

                    int ctxDepth = graphicsState.Count;
                    for (int i = 0; i < ctxDepth - 1; i++)
                    {
                        PluginSite.WriteString(_optionalContentStream, "Q\n");
                    }
                }
                if (_optionalContentGroupLevel > 0)
                {
                    _optionalContentGroupLevel--;
                }
            }

            // Inline images are left out because the BeginImage branch has already copied their
            // bytes.
            if (this._optionalContentGroupLevel > 0 && op != PdfContentStreamOperatorType.BeginImage)
            {
                // For SCN and scn the color components come first and any pattern name last; other
                // operators get their object operands first, as in "/F1 12 Tf".
                if (op == PdfContentStreamOperatorType.SetStrokeColorN || op == PdfContentStreamOperatorType.SetFillColorN)
                {
                    if (doubleOperands[0] > 0)
                    {
                        PluginSite.WriteReals(_optionalContentStream, doubleOperands, 1, (int)doubleOperands[0]);
                    }
                    for (int i = 0; i < objectOperands.Count; i++)
                    {
                        objectOperands[i].Save(_optionalContentWriter, 0);
                        // A space separates each serialized object from what follows.
                        this._optionalContentStream.WriteByte((byte)32);
                    }
                }
                else
                {
                    for (int i = 0; i < objectOperands.Count; i++)
                    {
                        objectOperands[i].Save(_optionalContentWriter, 0);
                        this._optionalContentStream.WriteByte((byte)32);
                    }
                    if (doubleOperands[0] > 0)
                    {
                        PluginSite.WriteReals(_optionalContentStream, doubleOperands, 1, (int)doubleOperands[0]);
                    }
                }
                // The operator text comes from OpenActivity and ends the line.
                string op2 = PdfContentStreamOperator.OpenActivity(op);
                PluginSite.WriteString(_optionalContentStream, op2 + "\n");
            }
        }

        /// <summary>
        /// Writes one graphics state as operators: the CTM as cm, line cap, join, width, miter
        /// limit, stroke and fill color spaces and colors, and dash pattern, then a BT...ET block
        /// with font, rendering mode and text matrix.
        /// </summary>
        private void HandleOptionalContentState(Stream s, PdfGraphicsState state)
        {
            ActionSet.ConcatenateMatrix(s, state.CTM.M11, state.CTM.M12, state.CTM.M21, state.CTM.M22, state.CTM.TX, state.CTM.TY);
            ActionSet.SetLineCap(s, (int)state.LineCap);
            ActionSet.SetLineJoin(s, (int)state.LineJoin);
            ActionSet.SetLineWidth(s, state.LineWidth);
            ActionSet.SetMiterLimit(s, state.MiterLimit);
            ActionSet.SetStrokeColorSpace(s, state.StrokeColorSpaceID);
            // SCN with the pattern name is used when the space is named /Pattern or the resolved
            // color space has Pattern type; otherwise only the components are written.
            if (state.StrokeColorSpaceID == "/Pattern" || ((state.StrokeColorSpace != null) && state.StrokeColorSpace.Type == PdfColorSpaceType.Pattern))
            {
                ActionSet.SetStrokeColorN(s, state.StrokeColorSpace, state.StrokePatternColorID, state.StrokeColor, 0, state.StrokeColor.Length);
            }
            else
            {
                ActionSet.SetStrokeColor(s, state.StrokeColorSpace, state.StrokeColor, 0, state.StrokeColor.Length);
            }
            ActionSet.SetFillColorSpace(s, state.FillColorSpaceID);
            if (state.FillColorSpaceID == "/Pattern" || (state.FillColorSpace != null && state.FillColorSpace.Type == PdfColorSpaceType.Pattern))
            {
                ActionSet.SetFillColorN(s, state.FillColorSpace, state.FillPatternColorID, state.FillColor, 0, state.FillColor.Length);
            }
            else
            {
                ActionSet.SetFillColor(s, state.FillColorSpace, state.FillColor, 0, state.FillColor.Length);
            }

            ActionSet.SetLineDashPattern(s, state.DashPattern, state.DashPhase);

            PluginSite.WriteString(s, "BT\n");
            // Tf is written only when a font has been set, since an empty name would not form a
            // valid operand.
            if (!String.IsNullOrEmpty(state.FontDictionaryID))
            {
                PluginSite.WriteString(s, state.FontDictionaryID + " ");
                PluginSite.WriteReals(s, new double[] { state.FontSize });
                PluginSite.WriteString(s, "Tf\n");
            }
            PluginSite.WriteIntegers(s, new long[] { (int)state.TextRenderingMode });
            PluginSite.WriteString(s, "Tr\n");
            PluginSite.WriteReals(s, new double[] { state.Tm.M11, state.Tm.M12, state.Tm.M21, state.Tm.M22, state.Tm.TX, state.Tm.TY });
            PluginSite.WriteString(s, "Tm\n");
            PluginSite.WriteString(s, "ET\n");
        }
	}
}
