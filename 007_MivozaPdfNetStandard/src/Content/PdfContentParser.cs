/*
 * Reads a PDF page content stream token by token and collects operands until an operator keyword
 * arrives, then hands that operator and its operands to the overridable HandleOperator;
 * HandleEndParsing runs after the stream ends unless Stop was called. Numeric operands sit in a
 * double array whose slot 0 holds their count, and object operands sit in a list; both are cleared
 * after each operator. Protected helpers update a PdfGraphicsState for common operators, check
 * operand counts, and search Resources dictionaries up the Parent chain. HandleInlineImage reads
 * from the same reader that ParseContent creates, so it works only while ParseContent is running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Parses page PDF content stream.
	/// </summary>
	public class PdfContentParser
	{
		///<summary/>
		protected Stack<PdfGraphicsState> graphicsState;
		///<summary/>
		internal BitmapAttribute uriHandle;
		/// <summary>
		/// Set by Stop and read before each token in ParseContent. It is volatile so that a Stop
		/// call from another thread is seen by the running loop. No member sets it back to false
		/// after Stop, so later ParseContent calls exit before reading any token.
		/// </summary>
		private volatile bool stopRequested;
		///<summary/>
		protected object context;

		///<summary/>
		protected long operatorStartIndex;
		///<summary/>
		protected long operatorEndIndex;
		/// <summary>
		/// Non-numeric operands (arrays, dictionaries, names and strings) gathered since the last
		/// operator, in stream order; the list is cleared after each operator is handled.
		/// </summary>
		private List<PdfCosObject> objectOperandsList;
		/// <summary>
		/// Numeric operands, with the count kept in slot 0 and the values in slots 1 through count,
		/// so handlers read the first operand at index 1. With 65 slots, 64 numbers fit before
		/// ParseContent doubles the array.
		/// </summary>
		private double[] numericOperands;
		///<summary/>
		protected byte[] workBuffer;

		///<summary/>
		public PdfContentParser()
		{
			// The stack starts with one default state, so it is not empty when parsing begins.
			graphicsState = new Stack<PdfGraphicsState>();
			graphicsState.Push(new PdfGraphicsState());

			objectOperandsList = new List<PdfCosObject>();
			numericOperands = new double[65];
			numericOperands[0] = 0;
			stopRequested = false;
			// The lexer writes each token's bytes into this shared buffer, and the next token
			// overwrites them, so anything kept must be copied out.
			workBuffer = new byte[16384];
		}

		///<summary/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfContentParser(PdfGraphicsState initialGraphicsState)
		{
			graphicsState = new Stack<PdfGraphicsState>();
			// Pushes a new PdfGraphicsState built from the given state rather than the given
			// instance.
			graphicsState.Push(new PdfGraphicsState(initialGraphicsState));

			objectOperandsList = new List<PdfCosObject>();
			numericOperands = new double[65];
			numericOperands[0] = 0;
			// stopRequested is not assigned here and keeps its default of false.
			workBuffer = new byte[16384];
		}

		///<summary/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object Context
		{
			get
			{
				// An opaque value for callers and subclasses; this class stores it and never reads
				// it.
				return (context);
			}
			set
			{
				context = value;
			}
		}
		
		///<summary/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ParseContent(PdfStream stream, bool clearOperandsList, bool notifyEndParsing)
		{
			DatabaseTree token;
			int count = 0;
			bool done = false;
			// Both positions restart at 0 for each stream, so the first operator's range starts at
			// the beginning of the stream.
			operatorStartIndex = operatorEndIndex = 0;
			// When false, operands read after the last operator of a previous call stay in place
			// and are handed to the first operator of this call together with the new ones.
			if (clearOperandsList)
			{
				objectOperandsList.Clear();
				numericOperands[0] = 0;
			}

			PdfCosObject item = null;

			// A new reader is built over this stream on every call. HandleInlineImage reads
			// through it, so it only works while this call runs, for example from within
			// HandleOperator.
			uriHandle = new BitmapAttribute(stream);

			while (!done)
			{
				// Checked once per token, so Stop takes effect before the next token is read, not
				// in the middle of an operator handler.
				if (stopRequested)
				{
					break;
				}
				// ReadToken fills workBuffer with the token's bytes and returns their length; a
				// negative result marks input that the lexer could not read.
				count = uriHandle.Lexer.ReadToken(workBuffer, out token);
				if (count < 0)
				{
					throw new PdfInvalidPageContentException("Invalid token in page content stream.");
				}

				switch (token)
				{
					// Either of these token kinds ends the loop; operands collected after the last
					// operator are not passed to any handler.
					case DatabaseTree.nextValues:
					case DatabaseTree.keywords:
						done = true;
						break;
					case DatabaseTree.addressCache:
						// Arrays and dictionaries are parsed whole from the reader and kept as
						// single object operands.
						item = uriHandle.ParseArray(workBuffer, 0, 0);
						objectOperandsList.Add(item);
						break;
					case DatabaseTree.captionPosition:
						item = uriHandle.ParseDictionary(workBuffer, 0, 0);
						objectOperandsList.Add(item);
						break;
					case DatabaseTree.valuesLength:
						// The decoded token text lacks the leading slash, so the slash is added
						// before the PdfCosName is looked up.
						string val = "/" + (NetworkToken.Instance.Decode(workBuffer, 0, count));
						item = PdfNames.GetMatchingName(val);
						objectOperandsList.Add(item);
						break;
					case DatabaseTree.propStoreID:
					case DatabaseTree.keywordsList:
						// The count in slot 0 is raised first, and the array grows if that index
						// is past the end. With 65 slots, the 65th number makes the count 65, the
						// array doubles to 130, and the value goes into index 65.
						numericOperands[0]++;
						if ((int)numericOperands[0] >= numericOperands.Length)
						{
							Array.Resize(ref numericOperands, numericOperands.Length * 2);
						}
						numericOperands[(int)numericOperands[0]] = ProjectTable.ParseNumber(workBuffer, 0, count);
						break;
					case DatabaseTree.versionSet:
						// The bytes are copied out because workBuffer is reused for the next
						// token.
						byte[] sourceStr = new byte[count];
						Array.Copy(workBuffer, sourceStr, count);
						item = new PdfCosString();
						(item as PdfCosString).BinaryValue = sourceStr;
						objectOperandsList.Add(item);
						break;
					case DatabaseTree.currentReason:
						// The previous operator's end becomes this one's start, and the stream
						// position after this keyword becomes the end. The range therefore runs
						// from just after the previous operator to just after this one.
						operatorStartIndex = operatorEndIndex;
						operatorEndIndex = stream.Position;

						PdfContentStreamOperatorType op = PdfContentStreamOperator.ListConnection(workBuffer, count);
						// Handlers receive the shared operand array and list themselves, not
						// copies. Both are reset right after the call, so a handler that needs
						// them later must copy them.
						HandleOperator(op, numericOperands, objectOperandsList);
						objectOperandsList.Clear();
						numericOperands[0] = 0;
						break;
					default:
						break;
				}
			}
			// HandleEndParsing runs only when the caller asks for it and the loop ended without
			// Stop; an exception thrown during parsing skips it too.
			if (notifyEndParsing && !stopRequested)
			{
				HandleEndParsing();
			}
			// Dropping the reader here is why HandleInlineImage cannot be called after
			// ParseContent returns.
			uriHandle = null;
		}
	
		///<summary/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
		}

		///<summary/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void HandleEndParsing()
		{
		}

		///<summary/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Stop()
		{
			// Only sets the flag; the parse loop notices it before reading its next token.
			stopRequested = true;
		}

		internal void ExtractPlugin(PdfGraphicsState initialState)
		{
			// Replaces the whole stack with a single state. Unlike the second constructor, this
			// pushes the given instance itself, so changes made to the top state change the
			// caller's object.
			graphicsState.Clear();
			graphicsState.Push(initialState);
		}

		///<summary/>
		protected bool IsValidOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			// Operators not listed below are always accepted. Each listed operator needs an exact
			// numeric count in slot 0 and an exact number of object operands, with a type check on
			// the object where one is required.
			bool result = true;

			switch (op)
			{
				case PdfContentStreamOperatorType.ConcatenateMatrix:
					result = ((doubleOperands[0] == 6) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.CCurveTo:
					result = ((doubleOperands[0] == 6) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.VCurveTo:
					result = ((doubleOperands[0] == 4) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.YCurveTo:
					result = ((doubleOperands[0] == 4) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.DisplayXObject:
					// One name and no numbers; the color space, graphics state and shading
					// operators below use the same form.
					result = ((doubleOperands[0] == 0) && (objectOperands.Count == 1) && (objectOperands[0] is PdfCosName));
					break;
				case PdfContentStreamOperatorType.LineTo:
					result = ((doubleOperands[0] == 2) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.MoveTextPosition:
					result = ((doubleOperands[0] == 2) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.MoveTextPositionSetLeading:
					result = ((doubleOperands[0] == 2) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.MoveTo:
					result = ((doubleOperands[0] == 2) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.Rectangle:
					result = ((doubleOperands[0] == 4) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetCharacterSpacing:
					result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetCmykFill:
					result = ((doubleOperands[0] == 4) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetCmykStroke:
					result = ((doubleOperands[0] == 4) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetFillColorSpace:
					result = ((doubleOperands[0] == 0) && (objectOperands.Count == 1) && (objectOperands[0] is PdfCosName));
					break;
				case PdfContentStreamOperatorType.SetFlatnessTolerance:
					result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetGrayFill:
					result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetGraphicsState:
					result = ((doubleOperands[0] == 0) && (objectOperands.Count == 1) && (objectOperands[0] is PdfCosName));
					break;
				case PdfContentStreamOperatorType.SetGrayStroke:
					result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetLineCap:
					result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetLineJoin:
					result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetLineWidth:
					result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetMiterLimit:
					result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetRgbFill:
					result = ((doubleOperands[0] == 3) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetRgbStroke:
					result = ((doubleOperands[0] == 3) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetShading:
					result = ((doubleOperands[0] == 0) && (objectOperands.Count == 1) && (objectOperands[0] is PdfCosName));
					break;
				case PdfContentStreamOperatorType.SetStrokeColorSpace:
					result = ((doubleOperands[0] == 0) && (objectOperands.Count == 1) && (objectOperands[0] is PdfCosName));
					break;
				case PdfContentStreamOperatorType.SetTextFontAndSize:
					// The font operator is the only listed case that mixes kinds: one name plus
					// one number.
					result = ((doubleOperands[0] == 1) && (objectOperands.Count == 1) && (objectOperands[0] is PdfCosName));
					break;
				case PdfContentStreamOperatorType.SetTextHorizontalScaling:
					result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetTextLeading:
					result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetTextMatrix:
					result = ((doubleOperands[0] == 6) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetTextRendering:
					result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetTextRise:
					result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.SetWordSpacing:
					result = ((doubleOperands[0] == 1) && (objectOperands.Count == 0));
					break;
				case PdfContentStreamOperatorType.ShowText:
					result = ((doubleOperands[0] == 0) && (objectOperands.Count == 1) && (objectOperands[0] is PdfCosString));
					break;
				case PdfContentStreamOperatorType.ShowText2:
					// This text form takes a single array operand, while the other three take a
					// string.
					result = ((doubleOperands[0] == 0) && (objectOperands.Count == 1) && (objectOperands[0] is PdfCosArray));
					break;
				case PdfContentStreamOperatorType.ShowText3:
					result = ((doubleOperands[0] == 0) && (objectOperands.Count == 1) && (objectOperands[0] is PdfCosString));
					break;
				case PdfContentStreamOperatorType.ShowText4:
					// This needs a count of 2 in slot 0 plus one PdfCosString; a count of 1 or 3
					// fails even when the string is present.
					result = ((doubleOperands[0] == 2) && (objectOperands.Count == 1) && (objectOperands[0] is PdfCosString));
					break;
				default:
					break;
			}

			return (result);
		}

		///<summary/>
		protected PdfCosDictionary FindFontInResources(PdfCosDictionary containerDictionary, PdfCosName fontID)
		{
			// Checks the container's /Resources /Font entry first, then repeats on each /Parent
			// dictionary, so a font found closer wins over one with the same name higher up. An
			// entry that is not a dictionary is treated as absent, and the search moves on.
			PdfCosDictionary result = null;

			while (containerDictionary != null)
			{
				PdfCosDictionary resources = containerDictionary[PdfNames.Resources] as PdfCosDictionary;

				if (resources != null)
				{
					PdfCosDictionary fonts = resources[PdfNames.Font] as PdfCosDictionary;

					if (fonts != null)
					{
						result = fonts[fontID] as PdfCosDictionary;
					}
				}

				if (result != null)
				{
					break;
				}

				// A /Parent value that is missing or not a dictionary ends the search, and the
				// method returns null.
				containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
			}

			return (result);
		}

		///<summary/>
		protected PdfCosObject FindColorSpaceInResources(PdfCosDictionary containerDictionary, PdfCosName colorSpaceID)
		{
			PdfCosObject result = null;

			//return device color spaces as is...no mapping is requared to supported color spaces by the lib
			if (colorSpaceID.Value == "/DeviceRGB" || colorSpaceID.Value == "/DeviceCMYK" || colorSpaceID.Value == "/DeviceGray")
			{
				// The name object itself is returned for the three device spaces. Otherwise the
				// result is whatever PdfCosObject the resource dictionary holds under that name.
				return colorSpaceID;
			}

			while (containerDictionary != null)
			{
				PdfCosDictionary resources = containerDictionary[PdfNames.Resources] as PdfCosDictionary;

				if (resources != null)
				{
					PdfCosDictionary colorSapces = resources[PdfNames.ColorSpace] as PdfCosDictionary;

					if (colorSapces != null)
					{
						// There is no cast here, unlike the other lookups, so an object of any
						// type stored under the name ends the search.
						result = colorSapces[colorSpaceID];
					}
				}

				if (result != null)
				{
					break;
				}

				containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
			}

			return (result);
		}

		///<summary/>
		protected PdfCosStream FindXObjectInResources(PdfCosDictionary containerDictionary, PdfCosName xObjectID)
		{
			// The same Parent walk as FindFontInResources, but over /XObject, and an entry counts
			// only if it is a PdfCosStream.
			PdfCosStream result = null;

			while (containerDictionary != null)
			{
				PdfCosDictionary resources = containerDictionary[PdfNames.Resources] as PdfCosDictionary;

				if (resources != null)
				{
					PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;

					if (xObjects != null)
					{
						result = xObjects[xObjectID] as PdfCosStream;
					}
				}

				if (result != null)
				{
					break;
				}

				containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
			}

			return (result);
		}

		///<summary/>
		protected PdfCosDictionary FindShadingInResources(PdfCosDictionary containerDictionary, PdfCosName shadingID)
		{
			// The same Parent walk over /Shading; only dictionary entries count.
			PdfCosDictionary result = null;

			while (containerDictionary != null)
			{
				PdfCosDictionary resources = containerDictionary[PdfNames.Resources] as PdfCosDictionary;

				if (resources != null)
				{
					PdfCosDictionary shadings = resources[PdfNames.Shading] as PdfCosDictionary;

					if (shadings != null)
					{
						result = shadings[shadingID] as PdfCosDictionary;
					}
				}

				if (result != null)
				{
					break;
				}

				containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
			}

			return (result);
		}

		///<summary/>
		protected PdfCosDictionary FindPatternInResources(PdfCosDictionary containerDictionary, PdfCosName patternID)
		{
			// The same Parent walk over /Pattern; only dictionary entries count.
			PdfCosDictionary result = null;

			while (containerDictionary != null)
			{
				PdfCosDictionary resources = containerDictionary[PdfNames.Resources] as PdfCosDictionary;

				if (resources != null)
				{
					PdfCosDictionary patterns = resources[PdfNames.Pattern] as PdfCosDictionary;

					if (patterns != null)
					{
						result = patterns[patternID] as PdfCosDictionary;
					}
				}

				if (result != null)
				{
					break;
				}

				containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
			}

			return (result);
		}

		///<summary/>
		protected PdfCosDictionary FindExtGStateInResources(PdfCosDictionary containerDictionary, PdfCosName gsID)
		{
			// The same Parent walk over /ExtGState; only dictionary entries count.
			PdfCosDictionary result = null;

			while (containerDictionary != null)
			{
				PdfCosDictionary resources = containerDictionary[PdfNames.Resources] as PdfCosDictionary;

				if (resources != null)
				{
					PdfCosDictionary exts = resources[PdfNames.ExtGState] as PdfCosDictionary;

					if (exts != null)
					{
						result = exts[gsID] as PdfCosDictionary;
					}
				}

				if (result != null)
				{
					break;
				}

				containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
			}

			return (result);
		}

		///<summary/>
		protected PdfCosDictionary FindPropertyInResources(PdfCosDictionary containerDictionary, PdfCosName propertyID)
		{
			// The same Parent walk over /Properties; only dictionary entries count.
			PdfCosDictionary result = null;

			while (containerDictionary != null)
			{
				PdfCosDictionary resources = containerDictionary[PdfNames.Resources] as PdfCosDictionary;

				if (resources != null)
				{
					PdfCosDictionary exts = resources[PdfNames.Properties] as PdfCosDictionary;

					if (exts != null)
					{
						result = exts[propertyID] as PdfCosDictionary;
					}
				}

				if (result != null)
				{
					break;
				}

				containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
			}

			return (result);
		}
		
		///<summary/>
		protected void HandleConcatenateMatrix(PdfGraphicsState gs, double[] doubleOperands)
		{
			// Operands come from slots 1 to 6. Slots beyond the count in slot 0 keep values from
			// earlier operators, so a count of 6 should be confirmed with IsValidOperator first.
			PdfMatrix matrix = new PdfMatrix(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
			gs.CTM.Multiply(matrix);
		}

		///<summary/>
		protected void HandleSetStrokeColorSpace(PdfGraphicsState gs, PdfCosDictionary container, PdfCosName colorSpaceID)
		{
			// The raw resource name is stored first. It is kept when the lookup fails, and it is
			// replaced by a device name when the resolved space is RGB, CMYK or gray.
			gs.StrokeColorSpaceID = colorSpaceID.Value;

			PdfCosObject cosColorSpace = FindColorSpaceInResources(container, colorSpaceID);

			if (cosColorSpace != null)
			{
				gs.StrokeColorSpace = PdfColorSpace.CreateFromCosColorSpace(cosColorSpace);

				if (gs.StrokeColorSpace != null)
				{
					// For example, a name /CS0 whose resource resolves to an RGB space ends with
					// StrokeColorSpaceID "/DeviceRGB", Name "/CS0" and a color of three zeros.
					gs.StrokeColorSpace.Name = colorSpaceID.Value;
					switch (gs.StrokeColorSpace.Type)
					{
						case PdfColorSpaceType.Rgb:

							gs.StrokeColorSpaceID = "/DeviceRGB";
							gs.StrokeColor = new double[3];
							break;
						case PdfColorSpaceType.Cmyk:

							gs.StrokeColorSpaceID = "/DeviceCMYK";
							// CMYK starts at 0, 0, 0, 1; RGB and gray start at all zeros.
							gs.StrokeColor = new double[4] { 0, 0, 0, 1 };
							break;
						case PdfColorSpaceType.Gray:

							gs.StrokeColorSpaceID = "/DeviceGray";
							gs.StrokeColor = new double[1];
							break;
						case PdfColorSpaceType.Indexed:

							(gs.StrokeColorSpace as PdfIndexedColorSpace).Init();

							break;

						case PdfColorSpaceType.IccBased:

							// ICC spaces keep their original ID, and only the color array is
							// resized to match the alternate space. Any other alternate type
							// leaves the current color unchanged.
							PdfIccColorSpace iccColorSpace = gs.StrokeColorSpace as PdfIccColorSpace;

							if (iccColorSpace.AlternateColorSpace.Type == PdfColorSpaceType.Rgb)
							{
								gs.StrokeColor = new double[3];
							}
							else if (iccColorSpace.AlternateColorSpace.Type == PdfColorSpaceType.Cmyk)
							{
								gs.StrokeColor = new double[4] { 0, 0, 0, 1 };
							}
							else if (iccColorSpace.AlternateColorSpace.Type == PdfColorSpaceType.Gray)
							{
								gs.StrokeColor = new double[1];
							}
							break;
					}
				}
			}
			else
			{
				// When no resource is found, only the name /Pattern gets a color space, one built
				// with null. Any other unknown name leaves the previous StrokeColorSpace in place,
				// while StrokeColorSpaceID already holds the new name.
				if (colorSpaceID.Value == "/Pattern")
				{
					gs.StrokePatternColorID = "/Pattern";

					gs.StrokeColorSpace = new PdfPatternColorSpace(null);
					gs.StrokeColorSpace.Name = colorSpaceID.Value;
				}
			}
		}

		///<summary/>
		protected void HandleSetFillColorSpace(PdfGraphicsState gs, PdfCosDictionary container, PdfCosName colorSpaceID)
		{
			// Mirrors HandleSetStrokeColorSpace field for field on the fill side; the two should
			// be changed together.
			gs.FillColorSpaceID = colorSpaceID.Value;

			PdfCosObject cosColorSpace = FindColorSpaceInResources(container, colorSpaceID);

			if (cosColorSpace != null)
			{
				gs.FillColorSpace = PdfColorSpace.CreateFromCosColorSpace(cosColorSpace);

				if (gs.FillColorSpace != null)
				{
					gs.FillColorSpace.Name = colorSpaceID.Value;
					switch (gs.FillColorSpace.Type)
					{
						case PdfColorSpaceType.Rgb:

							gs.FillColorSpaceID = "/DeviceRGB";
							gs.FillColor = new double[3];
							break;
						case PdfColorSpaceType.Cmyk:

							gs.FillColorSpaceID = "/DeviceCMYK";
							gs.FillColor = new double[4] { 0, 0, 0, 1 };
							break;
						case PdfColorSpaceType.Gray:

							gs.FillColorSpaceID = "/DeviceGray";
							gs.FillColor = new double[1];
							break;
						case PdfColorSpaceType.Indexed:

							(gs.FillColorSpace as PdfIndexedColorSpace).Init();

							break;

						case PdfColorSpaceType.IccBased:

							PdfIccColorSpace iccColorSpace = gs.FillColorSpace as PdfIccColorSpace;

							if (iccColorSpace.AlternateColorSpace.Type == PdfColorSpaceType.Rgb)
							{
								gs.FillColor = new double[3];
							}
							else if (iccColorSpace.AlternateColorSpace.Type == PdfColorSpaceType.Cmyk)
							{
								gs.FillColor = new double[4] { 0, 0, 0, 1 };
							}
							else if (iccColorSpace.AlternateColorSpace.Type == PdfColorSpaceType.Gray)
							{
								gs.FillColor = new double[1];
							}
							break;
					}
				}
			}
			else
			{
				if (colorSpaceID.Value == "/Pattern")
				{
					gs.FillPatternColorID = "/Pattern";

					gs.FillColorSpace = new PdfPatternColorSpace(null);
					gs.FillColorSpace.Name = colorSpaceID.Value;
				}
			}
		}

		///<summary/>
		protected void HandleSetStrokeColor(PdfGraphicsState gs, double[] operands)
		{
			// Clearing the pattern ID marks the stroke color as plain components again. The array
			// is sized by the count, so operands [3, 0.2, 0.4, 0.6] give {0.2, 0.4, 0.6}.
			gs.StrokePatternColorID = "";
			gs.StrokeColor = new double[(int)operands[0]];
			Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
		}

		///<summary/>
		protected void HandleSetFillColor(PdfGraphicsState gs, double[] operands)
		{
			// Works the same way as the stroke version, for the fill color.
			gs.FillPatternColorID = "";
			gs.FillColor = new double[(int)operands[0]];
			Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
		}

		///<summary/>
		protected void HandleSetRgbStroke(PdfGraphicsState gs, double[] operands)
		{
			gs.StrokeColorSpaceID = "/DeviceRGB";
			gs.StrokeColorSpace = new PdfRgbColorSpace();
			// The color length comes from slot 0, not from the color space, so the array has three
			// entries only if the count was checked first.
			gs.StrokeColor = new double[(int)operands[0]];
			Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
		}

		///<summary/>
		protected void HandleSetRgbFill(PdfGraphicsState gs, double[] operands)
		{
			gs.FillColorSpaceID = "/DeviceRGB";
			gs.FillColorSpace = new PdfRgbColorSpace();
			gs.FillColor = new double[(int)operands[0]];
			Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
		}

		///<summary/>
		protected void HandleSetCmykStroke(PdfGraphicsState gs, double[] operands)
		{
			// As with RGB, the color array is sized by the operand count, not fixed at four.
			gs.StrokeColorSpaceID = "/DeviceCMYK";
			gs.StrokeColorSpace = new PdfCmykColorSpace();
			gs.StrokeColor = new double[(int)operands[0]];
			Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
		}

		///<summary/>
		protected void HandleSetCmykFill(PdfGraphicsState gs, double[] operands)
		{
			gs.FillColorSpaceID = "/DeviceCMYK";
			gs.FillColorSpace = new PdfCmykColorSpace();
			gs.FillColor = new double[(int)operands[0]];
			Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
		}

		///<summary/>
		protected void HandleSetGrayStroke(PdfGraphicsState gs, double[] operands)
		{
			gs.StrokeColorSpaceID = "/DeviceGray";
			gs.StrokeColorSpace = new PdfGrayColorSpace();
			gs.StrokeColor = new double[(int)operands[0]];
			Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
		}

		///<summary/>
		protected void HandleSetGrayFill(PdfGraphicsState gs, double[] operands)
		{
			gs.FillColorSpaceID = "/DeviceGray";
			gs.FillColorSpace = new PdfGrayColorSpace();
			gs.FillColor = new double[(int)operands[0]];
			Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
		}

		///<summary/>
		protected void HandleSetLineWidth(PdfGraphicsState gs, double[] operands)
		{
			// Reads index 1 because slot 0 holds the count.
			gs.LineWidth = operands[1];
		}

		///<summary/>
		protected void HandleSetLineCap(PdfGraphicsState gs, double[] operands)
		{
			// The number is truncated to int before the enum cast, so 1.7 becomes 1, and any
			// integer passes through the cast.
			gs.LineCap = (PdfLineCap)(int)operands[1];
		}

		///<summary/>
		protected void HandleSetLineJoin(PdfGraphicsState gs, double[] operands)
		{
			gs.LineJoin = (PdfLineJoin)(int)operands[1];
		}

		///<summary/>
		protected void HandleSetLineDashPattern(PdfGraphicsState gs, double[] operands, List<PdfCosObject> objectOperands)
		{
			// The phase is taken only when at least one number came with the operator. The dash
			// array is taken only when an object operand is present, and it is read from the first
			// object.
			if (operands[0] > 0)
			{
				gs.DashPhase = operands[1];
			}

			if (objectOperands.Count > 0)
			{
				PdfCosArray dashArray = objectOperands[0] as PdfCosArray;

				// The first object is expected to be a PdfCosArray; its elements are converted
				// with GetElementAsNumber into a new double array.
				double[] pattern = new double[dashArray.Length];

				for (int i = 0; i < pattern.Length; i++)
				{
					pattern[i] = dashArray.GetElementAsNumber(i);
				}

				gs.DashPattern = pattern;
			}
		}

		///<summary/>
		protected void HandleBeginText(PdfGraphicsState gs)
		{
			// Both text matrices restart as new default PdfMatrix instances at the start of each
			// text block.
			gs.Tm = new PdfMatrix();
			gs.Tlm = new PdfMatrix();
		}

		///<summary/>
		protected void HandleSetTextMatrix(PdfGraphicsState gs, double[] operands)
		{
			gs.Tm = new PdfMatrix(operands[1], operands[2], operands[3], operands[4], operands[5], operands[6]);
			// Tlm gets its own PdfMatrix built from Tm, rather than sharing the Tm instance.
			gs.Tlm = new PdfMatrix(gs.Tm);
		}

		///<summary/>
		protected void HandleMoveTextPosition(PdfGraphicsState gs, double[] operands)
		{
			// The offset is applied to Tm, and Tlm is then rebuilt from it, which leaves the two
			// equal.
			gs.Tm.Translate(operands[1], operands[2]);
			gs.Tlm = new PdfMatrix(gs.Tm);
		}

		///<summary/>
		protected void HandleMoveTextPositionSetLeading(PdfGraphicsState gs, double[] operands)
		{
			HandleMoveTextPosition(gs, operands);
			// The leading becomes the negated vertical offset, so operands 0 -14 give a leading of
			// 14.
			gs.TextLeading = -operands[2];
		}

		///<summary/>
		protected void HandleMoveStartNextTextLine(PdfGraphicsState gs)
		{
			// Moves down by the leading: a leading of 14 translates by (0, -14), the same as
			// moving by 0 -14.
			gs.Tm.Translate(0, -gs.TextLeading);
			gs.Tlm = new PdfMatrix(gs.Tm);
		}

		///<summary/>
		protected void HandleSetCharacterSpacing(PdfGraphicsState gs, double[] operands)
		{
			gs.CharacterSpacing = operands[1];
		}

		///<summary/>
		protected void HandleSetWordSpacing(PdfGraphicsState gs, double[] operands)
		{
			gs.WordSpacing = operands[1];
		}

		///<summary/>
		protected void HandleSetTextHorizontalScaling(PdfGraphicsState gs, double[] operands)
		{
			// The operand is a percentage, so 100 becomes 1.0 and 50 becomes 0.5.
			gs.HorizontalScaling = operands[1] / 100d;
		}

		///<summary/>
		protected void HandleSetTextLeading(PdfGraphicsState gs, double[] operands)
		{
			gs.TextLeading = operands[1];
		}

		///<summary/>
		protected void HandleSetTextRendering(PdfGraphicsState gs, double[] operands)
		{
			// Uses the same int truncation and cast as the line cap and line join handlers.
			gs.TextRenderingMode = (PdfTextRenderingMode)(int)operands[1];
		}

		///<summary/>
		protected void HandleSetTextRise(PdfGraphicsState gs, double[] operands)
		{
			gs.TextRise = operands[1];
		}

		///<summary/>
		protected PdfVisualImage HandleInlineImage(PdfContentStreamContainer container, PdfCosDictionary imageDictionary, bool decodeImageData)
		{
			// A null dictionary means the image's key-value pairs have not been read yet, so they
			// are parsed from the current reader position.
			if (imageDictionary == null)
			{
				imageDictionary = uriHandle.ParseDictionary(workBuffer, 0, 0);
			}

			// One whitespace byte separates the dictionary from the data. If the next byte is a
			// line feed (10), it is consumed too, so a CR LF pair is skipped as a whole.
			int currentByte = uriHandle.Stream.Peek();

			if (currentByte == (int)CharBits.CR || currentByte == (int)CharBits.LF || currentByte == (int)CharBits.Space)
			{
				uriHandle.Stream.ReadByte();
				if (uriHandle.Stream.Peek() == 10)
				{
					currentByte = uriHandle.Stream.ReadByte();
				}
			}

			// From here on, the dictionary's keys are normalized on the stream object.
			PdfCosStream stream = imageDictionary.ToStream();

			#region inflate
			// Each block below moves an abbreviated key to its full name and removes the short
			// key, but only when the full key is absent, so a full key always wins over its
			// abbreviation.
			if (stream[PdfNames.ColorSpace] == null)
			{
				stream[PdfNames.ColorSpace] = stream[PdfNames.CS];
				stream[PdfNames.CS] = null;
			}

			PdfCosName cs = stream[PdfNames.ColorSpace] as PdfCosName;

			// When the container returns a resource for the name, that object replaces the name;
			// otherwise the name stays as it is.
			if (cs != null)
			{
				//in case of named color spaces we need to get values from Resources/ColorSpace dictionary 
				PdfCosObject resource = container.GetColorSpaceResource(cs);

				if (resource != null)
				{
					stream[PdfNames.ColorSpace] = resource;
				}
			}

			if (stream[PdfNames.Width] == null)
			{
				stream[PdfNames.Width] = stream[PdfNames.W];
				stream[PdfNames.W] = null;
			}

			if (stream[PdfNames.Height] == null)
			{
				stream[PdfNames.Height] = stream[PdfNames.H];
				stream[PdfNames.H] = null;
			}

			if (stream[PdfNames.BitsPerComponent] == null)
			{
				stream[PdfNames.BitsPerComponent] = stream["/BPC"];
				stream["/BPC"] = null;
			}

			if (stream[PdfNames.Decode] == null)
			{
				stream[PdfNames.Decode] = stream[PdfNames.D];
				stream[PdfNames.D] = null;
			}

			if (stream[PdfNames.ImageMask] == null)
			{
				stream[PdfNames.ImageMask] = stream["/IM"];
				stream["/IM"] = null;
			}

			if (stream[PdfNames.DecodeParms] == null)
			{
				stream[PdfNames.DecodeParms] = stream[PdfNames.DP];
				stream[PdfNames.DP] = null;
			}

			if (stream[PdfNames.Filter] == null)
			{
				stream[PdfNames.Filter] = stream[PdfNames.F];
				stream[PdfNames.F] = null;
			}
			#endregion

			int prev = 0;
			PdfVisualImage resultImage = null;

			// The decoder is given the content stream itself as its source, so it reads the image
			// data straight from the current position.
			if (decodeImageData)
			{
				stream.InternalStream = uriHandle.Stream;
				stream.PartialDecode = true;

				long pos = uriHandle.Stream.Position;
				resultImage = PdfImageDecoder.Decode(stream, true, true, null);
				long newPos = uriHandle.Stream.Position;

				// If the decoder left the position unchanged, the position is moved forward by the
				// length of the decoded image's stream, so the scan below starts after the data.
				if (pos == newPos)
				{
					uriHandle.Stream.Position += resultImage.ImageStream.Length;
				}

				currentByte = uriHandle.Stream.Peek();

				// This sets up the end-marker scan. If the next byte is I, the E before it is
				// taken as already read; if it is E, it is consumed. In both cases prev becomes a
				// space, so the marker counts as preceded by whitespace.
				if (currentByte == 'I')
				{
					currentByte = 'E';
					prev = ' ';
				}
				else
				{
					if (currentByte == 'E')
					{
						prev = ' ';
						uriHandle.Stream.ReadByte();
					}
				}
			}
			else
			{
				// Without decoding, unfiltered data is skipped by its computed size. Filtered data
				// is not skipped and is scanned byte by byte instead.
				if (stream[PdfNames.Filter] == null)
				{
					int width = stream.GetKeyValueAsInt(PdfNames.Width, 0);
					int height = stream.GetKeyValueAsInt(PdfNames.Height, 0);
					int bits = stream.GetKeyValueAsInt(PdfNames.BitsPerComponent, 0);
					int componentsCount = 1;

					if (stream[PdfNames.ColorSpace] != null)
					{
						componentsCount = PdfColorSpace.CreateFromCosColorSpace(stream[PdfNames.ColorSpace]).ColorComponentCount;
					}

					int colorSize = 0;

					// Only depths of 1 and 8 bits are sized; other depths leave colorSize at 0, so
					// nothing is skipped. At 1 bit a row is (width + 7) / 8 bytes whatever the
					// component count, so a width of 10 gives 2. At 8 bits an RGB row of width 10
					// is 30 bytes.
					switch (bits)
					{
						case 1:
							colorSize = (width + 7) / 8;
							break;
						case 8:
							colorSize = width * componentsCount;
							break;
					}

					// For example, a height of 5 with 2-byte rows skips 10 bytes.
					uriHandle.Stream.Position += height * colorSize;

					// This space becomes prev on the first pass of the loop, so an end marker
					// right after the skipped data is accepted.
					currentByte = ' ';
				}
			}

			// Scans to the end of the stream for the end marker: an E, then an I, then a
			// whitespace byte that is peeked but not consumed, where the byte before the E is
			// whitespace, '>' or '~'. The last two let the marker directly follow the end-of-data
			// markers of hex or base-85 data.
			while (currentByte != -1)
			{
				if (currentByte == 'E')
				{
					currentByte = uriHandle.Stream.ReadByte();
					if (currentByte == 'I')
					{
						if (StubType.IsWhiteSpace(uriHandle.Stream.Peek()))
						{
							if (StubType.IsWhiteSpace(prev) || prev == '>' || prev == '~')
							{
								break;
							}
						}
					}
				}

				// prev holds the byte just read, so the check on the next E looks at the byte
				// directly before it.
				prev = currentByte;
				currentByte = uriHandle.Stream.ReadByte();
			}

			return (resultImage);
		}
	}
}
