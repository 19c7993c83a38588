/*
 * Turns a PDF content stream into a flat list of visual objects (paths, clipping paths, images,
 * shadings, text fragments and optionally form containers) while tracking the graphics state. The
 * base parser calls HandleOperator once per operator; state operators mutate the state on top of
 * the graphicsState stack, path construction operators append to currentPath, and painting
 * operators turn that path into a path object and reset it. Text operators are passed on to a
 * MemoryDesigner that yields fragments. Form XObjects are parsed by a nested PartitionService that
 * shares the openForms list, so a form that draws itself is not entered again.
 */
using System;
using System.Collections.Generic;

using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Collects visual objects while the inherited parser walks a content stream; read
	/// VisualObjects after parsing has finished.
	/// </summary>
	internal class PartitionService : PdfContentParser
	{
		/// <summary>
		/// Starts from a fresh PdfGraphicsState, as for a top-level page stream.
		/// </summary>
		internal PartitionService() : this(new PdfGraphicsState())
		{
		}
		/// <summary>
		/// The given state becomes the base of the graphics state stack, which is how a nested form
		/// parse inherits the caller's CTM, colors and clipping path.
		/// </summary>
		internal PartitionService(PdfGraphicsState initialState) : base(initialState)
		{
			visualObjects = new List<PdfVisualObject>();
			// The text decoder gets the same initial state; before each text operator
			// ExtractPlugin is called with the current state.
			decoder = new MemoryDesigner(initialState);
			currentPath = new List<PdfPathItem>();
			// Replaced by the parent's list when this instance parses a nested form, so all levels
			// of nesting see one shared list.
			openForms = new List<PdfCosStream>();
		}

		/// <summary>
		/// Returns the live list, not a copy; the form handling below reads the nested renderer's
		/// objects through it.
		/// </summary>
		internal List<PdfVisualObject> VisualObjects
		{
			get
			{
				return visualObjects;
			}
		}

			#region public methods
        
		/// <summary>
		/// Dispatches one operator with its numeric and object operands; operators matching no
		/// branch are ignored. Branches that read Resources or IncludeImageData need Context to be
		/// a NetworkSettings.
		/// </summary>
		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{

			// get content stream context                               
			NetworkSettings ctx = context as NetworkSettings;
			// Refreshed on every call so the text decoder sees the current resources, which change
			// while a form is parsed.
			decoder.Context = ctx;

			// get graphics state
			PdfGraphicsState graphicsState = this.graphicsState.Peek();

			//*************************************************************
			//  General Graphics State Operators
			//*************************************************************
            
			// q Save Graphics State
			if (op == PdfContentStreamOperatorType.SaveGraphicsState)
			{
				// q pushes a copy of the current state, so changes made before the matching Q
				// touch only the copy.
				this.graphicsState.Push(new PdfGraphicsState(graphicsState));
			}
			// Q Restore Graphics State
			else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
			{
				// Q drops the top copy and brings back the state saved by the matching q.
				this.graphicsState.Pop();
			}
			// gs Set Graphics State from ext g state
			else if (op == PdfContentStreamOperatorType.SetGraphicsState)
			{
				PdfCosName gsName = objectOperands[0] as PdfCosName;

				// The name is recorded even when no dictionary is found, so emitted objects still
				// carry the ExtGState name.
				graphicsState.ExtGStateName = gsName.Value;

				// Missing dictionary leaves alpha and blend mode unchanged.
				PdfCosDictionary gsDict = FindExtGStateInResources(ctx.Resources, gsName);

				if (gsDict != null)
				{
					// The current values act as defaults, so a dictionary that sets only ca keeps
					// the old stroke alpha.
					graphicsState.FillAlpha = gsDict.GetKeyValueAsNumber(PdfNames.ca, graphicsState.FillAlpha);
					graphicsState.StrokeAlpha = gsDict.GetKeyValueAsNumber(PdfNames.CA, graphicsState.StrokeAlpha);
					try
					{
						// A missing BM key yields "/Normal".
						string str = gsDict.GetKeyValueAsString(PdfNames.BM, "/Normal");
						// The leading slash is dropped and the rest is matched to PdfBlendMode
						// ignoring case, e.g. "/Multiply" gives Multiply; if reading or parsing
						// fails, the catch keeps the previous blend mode.
						graphicsState.BlendMode = (PdfBlendMode)Enum.Parse(typeof(PdfBlendMode), str.Substring(1), true);
					}
					catch { }
				}
			}
			// Setting matrix operator
			else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
			{
				HandleConcatenateMatrix(graphicsState, doubleOperands);
			}
			// Setting drawing states that are in the path\stroke drawing state group
			else if (op == PdfContentStreamOperatorType.SetLineWidth)
			{
				HandleSetLineWidth(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetLineCap)
			{
				HandleSetLineCap(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetLineJoin)
			{
				HandleSetLineJoin(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetLineDashPattern)
			{
				HandleSetLineDashPattern(graphicsState, doubleOperands, objectOperands);
			}

			//*************************************************************
			//  Path Construction Operators
			//*************************************************************

			// beginning of a path construction operator
			// m MoveTo and l LineTo
			else if (op == PdfContentStreamOperatorType.MoveTo || op == PdfContentStreamOperatorType.LineTo)
			{
				// Points are stored in user space; GetCorrectedCTMPath maps them to device space
				// when the path is painted.
				PdfPathItem pathItem = new PdfPathItem(op == PdfContentStreamOperatorType.MoveTo ? PdfPathItemType.MoveTo : PdfPathItemType.LineTo);
				// Numeric operands are read from index 1 onward here and in the other path
				// operators.
				pathItem.Points = new PdfPoint[] { new PdfPoint(doubleOperands[1], doubleOperands[2]) };
				currentPath.Add(pathItem);
                
				// c, v, y CurveTo
			}
			else if(op == PdfContentStreamOperatorType.CCurveTo)
			{
                    
				PdfPathItem pathItem = new PdfPathItem(PdfPathItemType.CCurveTo);
				// c carries two control points and an end point, six numbers in all.
				pathItem.Points = new PdfPoint[] { new PdfPoint(doubleOperands[1], doubleOperands[2]), new PdfPoint(doubleOperands[3], doubleOperands[4]), new PdfPoint(doubleOperands[5], doubleOperands[6]) };
				currentPath.Add(pathItem);
			}
			else if (op == PdfContentStreamOperatorType.VCurveTo || op == PdfContentStreamOperatorType.YCurveTo)
			{

				// v and y carry only two points each, one control point and the end point; the
				// item type records which control point is implied.
				PdfPathItem pathItem = new PdfPathItem(op == PdfContentStreamOperatorType.VCurveTo ? PdfPathItemType.VCurveTo : PdfPathItemType.YCurveTo);
				pathItem.Points = new PdfPoint[] { new PdfPoint(doubleOperands[1], doubleOperands[2]), new PdfPoint(doubleOperands[3], doubleOperands[4]) };
				currentPath.Add(pathItem);




			}
			// re Rectangle
			else if (op == PdfContentStreamOperatorType.Rectangle)
			{

				PdfPathItem pathItem = new PdfPathItem(PdfPathItemType.Rectangle);
				// re x y w h is kept as two opposite corners, e.g. re 10 20 30 40 gives (10,20)
				// and (40,60).
				pathItem.Points = new PdfPoint[] { new PdfPoint(doubleOperands[1], doubleOperands[2]), new PdfPoint(doubleOperands[1] + doubleOperands[3], doubleOperands[2] + doubleOperands[4]) };
				currentPath.Add(pathItem);
			}
			// h CloseSubpath
			else if (op == PdfContentStreamOperatorType.CloseSubpath)
			{
				// Has no points; GetCorrectedCTMPath skips items whose Points is null.
				PdfPathItem pathItem = new PdfPathItem(PdfPathItemType.CloseSubpath);
				currentPath.Add(pathItem);
			}


			//*************************************************************
			//  Path Painting Operators
			//*************************************************************
			// S Stroke
			else if (op == PdfContentStreamOperatorType.Stroke)
			{
				DrawPath(graphicsState);
			}
			// s CloseStroke
			else if (op == PdfContentStreamOperatorType.CloseStroke)
			{
				// s is h followed by S: the subpath is closed before stroking.
				PdfPathItem pathItem = new PdfPathItem(PdfPathItemType.CloseSubpath);
				currentPath.Add(pathItem);
				DrawPath(graphicsState);
			}
			// f FillNonZero, F FillNonZero, f* FillOddEven 
			else if (op == PdfContentStreamOperatorType.FillNonZero || op == PdfContentStreamOperatorType.FillNonZero2 || op == PdfContentStreamOperatorType.FillOddEven)
			{
				FillPath(graphicsState, op);
			}
			// B FillNonZeroStroke, B* FillEvenOddStroke 
			else if (op == PdfContentStreamOperatorType.FillNonZeroStroke || op == PdfContentStreamOperatorType.FillEvenOddStroke)
			{
				FillStrokePath(graphicsState, op);
			}
			// b CloseFillNonZeroStroke, b* CloseFillEvenOddStroke 
			else if (op == PdfContentStreamOperatorType.CloseFillNonZeroStroke || op == PdfContentStreamOperatorType.CloseFillEvenOddStroke)
			{
				// b and b* close the subpath and then go the same way as B and B*.
				PdfPathItem pathItem = new PdfPathItem(PdfPathItemType.CloseSubpath);
				currentPath.Add(pathItem);
				FillStrokePath(graphicsState, op);
			}
			// n EndPath - only to consume shapes in current path
			else if (op == PdfContentStreamOperatorType.EndPath)
			{
				HandleEndPath(graphicsState);
			}
            
			//*************************************************************
			//    Clipping Path Operators
			//*************************************************************
			// W SetClipNonZero, W* SetClipEvenOddBounds
			else if (op == PdfContentStreamOperatorType.SetClipNonZero || op == PdfContentStreamOperatorType.SetClipEvenOdd)
			{                
				HandleSetClip(graphicsState, op);
			}
         
			//*************************************************************
			//    Image Operators
			//*************************************************************

			// Do Display XObject (image, form)
			else if (op == PdfContentStreamOperatorType.DisplayXObject)
			{
				// Only a resource found by name is handled; an unknown name makes no object.
				PdfCosName name = objectOperands[0] as PdfCosName;
				PdfCosStream xObject = FindXObjectInResources(ctx.Resources, name);

				if (xObject != null)
				{
					string subType = xObject.GetKeyValueAsString("/Subtype", "");
                     
					// image
					if (subType == "/Image")
					{
						// Without IncludeImageData only geometry and metadata are recorded and the
						// pixels are not decoded.
						PdfVisualImage visualImage = ctx.IncludeImageData ? PdfImageDecoder.Decode(xObject, false, true, null) : new PdfVisualImage();
						visualImage.ImageID = name.Value;

						// Image space is the unit square; mapping its four corners through the CTM
						// gives the placed quadrilateral on the page.
						PdfPoint[] imageCorners = { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
						graphicsState.CTM.TransformPoints(imageCorners);

						visualImage.ImageCorners = imageCorners;
						visualImage.Width = xObject.GetKeyValueAsInt(PdfNames.Width, 0);
						visualImage.Height = xObject.GetKeyValueAsInt(PdfNames.Height, 0);

						if (visualImage.DisplayWidth != 0)
						{
							// Pixels per 72 units of display size; e.g. 600 pixels across a
							// display width of 144 gives 300.
							visualImage.DpiX = visualImage.Width * 72 / visualImage.DisplayWidth;
						}

						if (visualImage.DisplayHeight != 0)
						{
							visualImage.DpiY = visualImage.Height * 72 / visualImage.DisplayHeight;
						}

						visualImage.BitsPerComponent = xObject.GetKeyValueAsInt(PdfNames.BitsPerComponent, 0);

						if (xObject[PdfNames.ColorSpace] != null)
						{
							visualImage.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(xObject[PdfNames.ColorSpace]);
						}

						PdfVisualObject visualObject = new PdfImageVisualObject(visualImage);

						// A copy of the CTM, so later cm operators do not move objects that were
						// already emitted.
						visualObject.CTM = new PdfMatrix(graphicsState.CTM);
						visualObject.GraphicsState = new PdfVisualObjectGraphicsState();
						// The clipping path object itself is referenced, not copied.
						visualObject.GraphicsState.ClippingPath = graphicsState.ClippingPath;

						visualObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
						visualObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;

						visualObject.GraphicsState.ExtGStateName = graphicsState.ExtGStateName;

						visualObjects.Add(visualObject);
					}
					// form
					else if (subType == "/Form" && !IsFormOpen(xObject))
					{
						// The form's own /Matrix is applied on a copy of the state, so the outer
						// state's CTM is not changed by this form.
						PdfCosArray matrix = xObject[PdfNames.Matrix] as PdfCosArray;
                        
						if (matrix != null)
						{
							PdfMatrix m = new PdfMatrix(matrix.ToDoubleArray());
							graphicsState = new PdfGraphicsState(graphicsState);

							// Forms without /Matrix are parsed with the caller's CTM as is.
							graphicsState.CTM.Multiply(m);
						}
                        
						// The nested renderer starts from the (possibly adjusted) state and
						// collects its own objects.
						PartitionService contentRenderer = new PartitionService(graphicsState);

						// While the form is parsed its stream dictionary serves as the resources,
						// linked to the enclosing resources through /Parent; both are restored
						// after the parse.
						xObject[PdfNames.Parent] = ctx.Resources;
						PdfCosDictionary rootCopy = ctx.Resources;
						ctx.Resources = xObject;

						contentRenderer.Context = ctx;
						// Sharing the list lets nested parses see every form already open above
						// them.
						contentRenderer.openForms = openForms;
						// Pushed before parsing and popped in finally, so the list matches the
						// nesting depth even when parsing throws.
						openForms.Add(xObject);
						try
						{
							contentRenderer.ParseContent(xObject.DecodedStream, true, true);
						}
						finally
						{
							openForms.RemoveAt(openForms.Count - 1);
						}

						xObject[PdfNames.Parent] = null;
						// Puts back the enclosing resources for the operators that follow Do.
						ctx.Resources = rootCopy;
                        
						// Either wraps the form's objects in one container object or merges them
						// straight into this list.
						if (ctx.KeepGraphicContainers)
						{
							PdfPoint[] xObjectCorners = null;
							double xObjectCornersMinX = 0;
							double xObjectCornersMinY = 0;
							double xObjectCornersMaxX = 0;
							double xObjectCornersMaxY = 0;

							PdfCosArray bboxArray;

							// Without a BBox the corners stay null and width and height stay 0.
							if ((bboxArray = xObject[PdfNames.BBox] as PdfCosArray) != null)
							{
								double[] bbox = bboxArray.ToDoubleArray();

								// Min and max normalise a BBox given in any corner order, e.g.
								// [100 50 0 0] gives min (0,0) and max (100,50).
								xObjectCornersMinX = Math.Min(bbox[0], bbox[2]);
								xObjectCornersMinY = Math.Min(bbox[1], bbox[3]);
								xObjectCornersMaxX = Math.Max(bbox[0], bbox[2]);
								xObjectCornersMaxY = Math.Max(bbox[1], bbox[3]);

								xObjectCorners = new PdfPoint[] { new PdfPoint(xObjectCornersMinX, xObjectCornersMinY), new PdfPoint(xObjectCornersMaxX, xObjectCornersMinY), new PdfPoint(xObjectCornersMaxX, xObjectCornersMaxY), new PdfPoint(xObjectCornersMinX, xObjectCornersMaxY) };

								// Corners are mapped to page space, while Width and Height below
								// stay in form space.
								graphicsState.CTM.TransformPoints(xObjectCorners);
							}

							List<PdfVisualObject> nestedVisualObjects = new List<PdfVisualObject>();

							for (int i = 0; i < contentRenderer.VisualObjects.Count; i++)
							{
								nestedVisualObjects.Add(contentRenderer.VisualObjects[i]);
							}

							PdfFormXObjectVisualObject visualObject = new PdfFormXObjectVisualObject();
                            
							visualObject.FormXObjectID = name.Value;
							visualObject.VisualObjects = new PdfVisualObjectCollection(nestedVisualObjects);
							visualObject.CTM = new PdfMatrix(graphicsState.CTM);
							visualObject.GraphicsState = new PdfVisualObjectGraphicsState();
                            
							visualObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
							visualObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;

							visualObject.GraphicsState.ClippingPath = graphicsState.ClippingPath;
							visualObject.GraphicsState.ExtGStateName = graphicsState.ExtGStateName;
							visualObject.FormXObjectCorners = xObjectCorners;
							visualObject.Width = xObjectCornersMaxX - xObjectCornersMinX;
							visualObject.Height = xObjectCornersMaxY - xObjectCornersMinY; 

							PdfCosDictionary group;

							if ((group = xObject[PdfNames.Group] as PdfCosDictionary) != null)
							{
								// The /Group dictionary is kept on the container as its
								// transparency group.
								visualObject.TransparencyGroup = PdfGroupXObject.GetInstance(group);                                
							}
                            
							visualObjects.Add(visualObject);
						}
						else
						{
							// Flattening: the form's objects appear in this list as if drawn
							// directly.
							for (int i = 0; i < contentRenderer.VisualObjects.Count; i++)
							{
								visualObjects.Add(contentRenderer.VisualObjects[i]);
							}
						}
					}
				}
			}

			// inline images
			// BI start an inline image
			else if (op == PdfContentStreamOperatorType.BeginImage)
			{
				// The inline image dictionary is parsed from the base parser's working buffer.
				PdfCosDictionary imageDictionary = uriHandle.ParseDictionary(workBuffer, 0L, 0);

				PdfVisualImage visualImage = new PdfVisualImage();

				visualImage.ImageID = null;

				PdfPoint[] imageCorners = { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
				graphicsState.CTM.TransformPoints(imageCorners);

				visualImage.ImageCorners = imageCorners;

				// Inline images may use the abbreviated keys /W and /H, so they are tried when the
				// full key yields 0.
				visualImage.Width = imageDictionary.GetKeyValueAsInt("/Width", 0);
				if (visualImage.Width == 0)
				{
					visualImage.Width = imageDictionary.GetKeyValueAsInt("/W", 0);
				}
                
				visualImage.Height = imageDictionary.GetKeyValueAsInt("/Height", 0);
				if (visualImage.Height == 0)
				{
					visualImage.Height = imageDictionary.GetKeyValueAsInt("/H", 0);
				}

				if (visualImage.DisplayWidth != 0)
				{
					visualImage.DpiX = visualImage.Width * 72 / visualImage.DisplayWidth;
				}

				if (visualImage.DisplayHeight != 0)
				{
					visualImage.DpiY = visualImage.Height * 72 / visualImage.DisplayHeight;
				}

				// Stream data, color space and bits per component come from HandleInlineImage; if
				// it returns null those stay at their defaults.
				PdfVisualImage visualImageFromStream = HandleInlineImage(new PdfContentStreamContainer(ctx.Resources as PdfCosDictionaryContainer), imageDictionary, ctx.IncludeImageData);

				// Geometry and size were already filled in above, so they are kept either way.
				if (visualImageFromStream != null)
				{
					visualImage.ImageStream = visualImageFromStream.ImageStream;
					visualImage.ColorSpace = visualImageFromStream.ColorSpace;
					visualImage.BitsPerComponent = visualImageFromStream.BitsPerComponent;
				}

				PdfVisualObject visualObject = new PdfImageVisualObject(visualImage);

				visualObject.CTM = new PdfMatrix(graphicsState.CTM);
				visualObject.GraphicsState = new PdfVisualObjectGraphicsState();
				visualObject.GraphicsState.ClippingPath = graphicsState.ClippingPath;

				visualObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
				visualObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;
				visualObject.GraphicsState.ExtGStateName = graphicsState.ExtGStateName;

				visualObjects.Add(visualObject);
			}
            
			//*************************************************************
			//    Color Operators
			//*************************************************************

			// CS stroke color space
			else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
			{
				HandleSetStrokeColorSpace(graphicsState, ctx.Resources, objectOperands[0] as PdfCosName);
			}
			// cs fill color space
			else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
			{
				HandleSetFillColorSpace(graphicsState, ctx.Resources, objectOperands[0] as PdfCosName);
			}
			// SC stroke color
			else if (op == PdfContentStreamOperatorType.SetStrokeColor)
			{
				HandleSetStrokeColor(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetStrokeColorN)
			{
				HandleSetStrokeColor(graphicsState, doubleOperands);

				// A pattern name may follow the components of SCN; it is used only when the stroke
				// color space is already Pattern.
				if (objectOperands.Count > 0)
				{
					if (graphicsState.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
					{
						PdfCosName strokePatternNameAsCos = objectOperands[0] as PdfCosName;
						graphicsState.StrokePatternColorID = strokePatternNameAsCos.Value;
                        
						// The stroke color space is replaced by a fresh pattern space named after
						// the pattern.
						graphicsState.StrokeColorSpace = new PdfPatternColorSpace(null);
						graphicsState.StrokeColorSpace.Name = strokePatternNameAsCos.Value;
					}
				}
			}
			// sc, scn fill color
			else if (op == PdfContentStreamOperatorType.SetFillColor)
			{
				HandleSetFillColor(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetFillColorN)
			{
				HandleSetFillColor(graphicsState, doubleOperands);

				// Same pattern handling as SCN, applied to the fill side.
				if (objectOperands.Count > 0)
				{
					if (graphicsState.FillColorSpace.Type == PdfColorSpaceType.Pattern)
					{
						PdfCosName fillPatternNameAsCos = objectOperands[0] as PdfCosName;
						graphicsState.FillPatternColorID = fillPatternNameAsCos.Value;

						graphicsState.FillColorSpace = new PdfPatternColorSpace(null);
						graphicsState.FillColorSpace.Name = fillPatternNameAsCos.Value;
					}
				}
			}
			// RG stroke color
			else if (op == PdfContentStreamOperatorType.SetRgbStroke)
			{
				HandleSetRgbStroke(graphicsState, doubleOperands);
			}
			// rg fill color
			else if (op == PdfContentStreamOperatorType.SetRgbFill)
			{
				HandleSetRgbFill(graphicsState, doubleOperands);
			}
			// K stroke color
			else if (op == PdfContentStreamOperatorType.SetCmykStroke)
			{
				HandleSetCmykStroke(graphicsState, doubleOperands);
			}
			// k FillCMYK Color
			else if (op == PdfContentStreamOperatorType.SetCmykFill)
			{
				HandleSetCmykFill(graphicsState, doubleOperands);
			}
			// G stroke color
			else if (op == PdfContentStreamOperatorType.SetGrayStroke)
			{
				HandleSetGrayStroke(graphicsState, doubleOperands);
			}
			// g fill color
			else if (op == PdfContentStreamOperatorType.SetGrayFill)
			{
				HandleSetGrayFill(graphicsState, doubleOperands);
			}

			//*************************************************************
			//    Shading Operators
			//*************************************************************
			// sh shading fill
			else if (op == PdfContentStreamOperatorType.SetShading)
			{
				// set up cs and color
				if (objectOperands.Count > 0)
				{
					// The operand is the shading's resource name; an unknown name emits nothing.
					PdfCosName shadingName = objectOperands[0] as PdfCosName;
					PdfCosDictionaryContainer shadingContainer = FindShadingInResources(ctx.Resources, shadingName) as PdfCosDictionaryContainer;

					if (shadingContainer != null)
					{
						// Shadings paint directly under the current CTM and clip, with no path
						// attached.
						PdfShading pdfShading = PdfShading.CreateFromDictionary(shadingContainer);

						PdfShadingVisualObject visualObject = new PdfShadingVisualObject();
						visualObject.Shading = pdfShading;
						visualObject.ShadingID = shadingName.Value;
						visualObject.CTM = new PdfMatrix(graphicsState.CTM);
						visualObject.GraphicsState = new PdfVisualObjectGraphicsState();
						visualObject.GraphicsState.ClippingPath = graphicsState.ClippingPath;
						visualObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
						visualObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;
						visualObject.GraphicsState.ExtGStateName = graphicsState.ExtGStateName;
                        
						visualObjects.Add(visualObject);
					}
				}
			}
			//*************************************************************
			//    Text Operators
			//*************************************************************

			// BT start text object
			else if (op == PdfContentStreamOperatorType.BeginText)
			{
				HandleBeginText(graphicsState);
			}
			// Set text leading matrix
			else if (op == PdfContentStreamOperatorType.SetTextMatrix)
			{
				HandleSetTextMatrix(graphicsState, doubleOperands);
			}
			// Td - MoveTextPosition
			else if (op == PdfContentStreamOperatorType.MoveTextPosition)
			{
				HandleMoveTextPosition(graphicsState, doubleOperands);
			}
			// TD -  MoveTextPositionSetLeading
			else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
			{
				HandleMoveTextPositionSetLeading(graphicsState, doubleOperands);
			}
			// tstar - MoveStartNextLine
			else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
			{
				HandleMoveStartNextTextLine(graphicsState);
			}
			// Tc - SetCharacterSpacing
			else if (op == PdfContentStreamOperatorType.SetCharacterSpacing)
			{
				HandleSetCharacterSpacing(graphicsState, doubleOperands);
			}
			// Tw - SetWordSpacing
			else if (op == PdfContentStreamOperatorType.SetWordSpacing)
			{
				HandleSetWordSpacing(graphicsState, doubleOperands);
			}
			// Tz - SetHorizontalScaling
			else if (op == PdfContentStreamOperatorType.SetTextHorizontalScaling)
			{
				HandleSetTextHorizontalScaling(graphicsState, doubleOperands);
			}
			// TL - SetLeading
			else if (op == PdfContentStreamOperatorType.SetTextLeading)
			{
				HandleSetTextLeading(graphicsState, doubleOperands);
			}
			// Tr - SetTextRenderingMode
			else if (op == PdfContentStreamOperatorType.SetTextRendering)
			{
				HandleSetTextRendering(graphicsState, doubleOperands);
			}
			// Ts - setRise
			else if (op == PdfContentStreamOperatorType.SetTextRise)
			{
				HandleSetTextRise(graphicsState, doubleOperands);
			}
			// Tf - set Font
			else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
			{
				// The decoder needs the current state before it handles Tf so the font it selects
				// lands in that state.
				decoder.ExtractPlugin(graphicsState);
				decoder.HandleOperator(op, doubleOperands, objectOperands);
			}
			// ' Text Show
			// " TextShowWithMoveToNextLineWithSpacing
			// Tj - TextShowSimple or
			// TJ - TextShow
			else if (op == PdfContentStreamOperatorType.ShowText || op == PdfContentStreamOperatorType.ShowText2 || op == PdfContentStreamOperatorType.ShowText3 || op == PdfContentStreamOperatorType.ShowText4)
			{
				// After HandleOperator the decoder's Fragments hold the pieces of this show
				// operator.
				decoder.ExtractPlugin(graphicsState);
				decoder.HandleOperator(op, doubleOperands, objectOperands);

				for (int i = 0; i < decoder.Fragments.Count; i++)
				{
					PdfTextVisualObject visualObject = new PdfTextVisualObject(decoder.Fragments[i]);
					// Text properties are copied from the state at the time of the show operator,
					// so later Tc, Tw or Tr changes do not affect these fragments.
					visualObject.RenderingMode = graphicsState.TextRenderingMode;
					visualObject.CTM = new PdfMatrix(graphicsState.CTM);
					visualObject.TextMatrix = new PdfMatrix(graphicsState.Tm);
					visualObject.GraphicsState = new PdfVisualObjectGraphicsState();
					visualObject.GraphicsState.ClippingPath = graphicsState.ClippingPath;

					visualObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
					visualObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;
					visualObject.GraphicsState.ExtGStateName = graphicsState.ExtGStateName;
                    
					visualObject.CharacterSpacing = graphicsState.CharacterSpacing;
					visualObject.WordSpacing = graphicsState.WordSpacing;
					visualObject.HorizontalScaling = graphicsState.HorizontalScaling;
					visualObject.TextLeading = graphicsState.TextLeading;
					visualObject.TextRise = graphicsState.TextRise;
                    
					visualObject.FontDictionary = graphicsState.FontDictionary;
					visualObject.FontDictionaryID = graphicsState.FontDictionaryID;

					visualObjects.Add(visualObject);
				}

				// Cleared so the next show operator does not emit these fragments again.
				decoder.Fragments.Clear();
			}
		}
		#endregion public methods

		#region Path construction methods
		/// <summary>
		/// Uses reference identity: only the very same stream object counts as open, so a form
		/// drawing itself directly or through other forms is skipped.
		/// </summary>
		private bool IsFormOpen(PdfCosStream form)
		{
			for (int i = 0; i < openForms.Count; i++)
			{
				if (ReferenceEquals(openForms[i], form))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds the stroking pen from stroke color, line width, cap, join and dash; paths that
		/// are only filled never call this.
		/// </summary>
		private void UpdateGraphicsContext(PdfGraphicsState graphicsState, PdfPathVisualObject visualObject)
		{


			// A Pattern color space yields a PdfPatternPen, anything else a plain PdfPen.
			if (graphicsState.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
			{
				visualObject.Pen = new PdfPatternPen(graphicsState.StrokeColorSpace.CreateColor(graphicsState.StrokeColor) as PdfPatternColor, graphicsState.LineWidth);
			}
			else
			{
				visualObject.Pen = new PdfPen(graphicsState.StrokeColorSpace.CreateColor(graphicsState.StrokeColor), graphicsState.LineWidth);
			}

			visualObject.Pen.LineCap = graphicsState.LineCap;
			visualObject.Pen.LineJoin = graphicsState.LineJoin;
			visualObject.Pen.DashPattern = graphicsState.DashPattern;
			visualObject.Pen.DashOffset = graphicsState.DashPhase;

		}

		/// <summary>
		/// Maps the pending path into device space with the current CTM, e.g. a CTM translating by
		/// (100,50) turns (10,20) into (110,70).
		/// </summary>
		private List<PdfPathItem> GetCorrectedCTMPath(PdfGraphicsState graphicsState)
		{
			List<PdfPathItem> correctedCurrentPath = new List<PdfPathItem>();

			for (int i = 0; i < currentPath.Count; i++)
			{
				// Each item is rebuilt with the PdfPathItem copy constructor before its points are
				// transformed.
				PdfPathItem pathItem = new PdfPathItem(currentPath[i]);

				// Items without points, such as CloseSubpath, are added unchanged.
				if (pathItem.Points != null)
				{
					for (int k = 0; k < pathItem.Points.Length; k++)
					{
						pathItem.Points[k] = graphicsState.CTM.TransformPoint(pathItem.Points[k]);
					}
				}

				correctedCurrentPath.Add(pathItem);
			}

			return correctedCurrentPath;
		}

		/// <summary>
		/// S: emits the pending path with a pen but no brush.
		/// </summary>
		private void DrawPath(PdfGraphicsState graphicsState)
		{
			List<PdfPathItem> correctedPath = GetCorrectedCTMPath(graphicsState);
			PdfPathVisualObject pathVisualObject = new PdfPathVisualObject();
			pathVisualObject.PathItems = new PdfPathItemCollection(correctedPath);

			UpdateGraphicsContext(graphicsState, pathVisualObject);

			pathVisualObject.CTM = new PdfMatrix(graphicsState.CTM);
			pathVisualObject.GraphicsState = new PdfVisualObjectGraphicsState();
			pathVisualObject.GraphicsState.ClippingPath = graphicsState.ClippingPath;
			pathVisualObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
			pathVisualObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;
			pathVisualObject.GraphicsState.ExtGStateName = graphicsState.ExtGStateName;

			visualObjects.Add(pathVisualObject);
            
			// A new list replaces the old one so the next path starts empty.
			currentPath = new List<PdfPathItem>();

		}
        
		/// <summary>
		/// f, F and f*: emits the pending path with a brush but no pen.
		/// </summary>
		private void FillPath(PdfGraphicsState graphicsState, PdfContentStreamOperatorType op)
		{

			List<PdfPathItem> correctedPath = GetCorrectedCTMPath(graphicsState);
            
			PdfPathVisualObject pathVisualObject = new PdfPathVisualObject();
			pathVisualObject.PathItems = new PdfPathItemCollection(correctedPath);


			// Only f* fills even-odd; f and F fill by nonzero winding.
			pathVisualObject.FillMode = op == PdfContentStreamOperatorType.FillOddEven ? PdfFillMode.EvenOdd : PdfFillMode.NonZeroWinding;

            
			if (graphicsState.FillColorSpace.Type == PdfColorSpaceType.Pattern)
			{
				pathVisualObject.Brush = new PdfPatternBrush(graphicsState.FillColorSpace.CreateColor(graphicsState.FillColor) as PdfPatternColor);
			}
			else
			{
				pathVisualObject.Brush = new PdfBrush(graphicsState.FillColorSpace.CreateColor(graphicsState.FillColor));
			}

			pathVisualObject.CTM = new PdfMatrix(graphicsState.CTM);
			pathVisualObject.GraphicsState = new PdfVisualObjectGraphicsState();
			pathVisualObject.GraphicsState.ClippingPath = graphicsState.ClippingPath;
			pathVisualObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
			pathVisualObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;
			pathVisualObject.GraphicsState.ExtGStateName = graphicsState.ExtGStateName;

			visualObjects.Add(pathVisualObject);
            
			currentPath = new List<PdfPathItem>();
		}

		/// <summary>
		/// B, B*, b and b*: emits the pending path with both a pen and a brush.
		/// </summary>
		private void FillStrokePath(PdfGraphicsState graphicsState, PdfContentStreamOperatorType op)
		{
			List<PdfPathItem> correctedPath = GetCorrectedCTMPath(graphicsState);

			PdfPathVisualObject pathVisualObject = new PdfPathVisualObject();
			pathVisualObject.PathItems = new PdfPathItemCollection(correctedPath);
			// B* and b* select even-odd; B and b select nonzero winding.
			pathVisualObject.FillMode = (op == PdfContentStreamOperatorType.FillEvenOddStroke || op == PdfContentStreamOperatorType.CloseFillEvenOddStroke) ? PdfFillMode.EvenOdd : PdfFillMode.NonZeroWinding;

			// Sets the pen; the brush is set just below.
			UpdateGraphicsContext(graphicsState, pathVisualObject);

			if (graphicsState.FillColorSpace.Type == PdfColorSpaceType.Pattern)
			{
				pathVisualObject.Brush = new PdfPatternBrush(graphicsState.FillColorSpace.CreateColor(graphicsState.FillColor) as PdfPatternColor);
			}
			else
			{
				pathVisualObject.Brush = new PdfBrush(graphicsState.FillColorSpace.CreateColor(graphicsState.FillColor));
			}

			pathVisualObject.CTM = new PdfMatrix(graphicsState.CTM);
			pathVisualObject.GraphicsState = new PdfVisualObjectGraphicsState();
			pathVisualObject.GraphicsState.ClippingPath = graphicsState.ClippingPath;
			pathVisualObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
			pathVisualObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;
			pathVisualObject.GraphicsState.ExtGStateName = graphicsState.ExtGStateName;

			visualObjects.Add(pathVisualObject);

			currentPath = new List<PdfPathItem>();
		}

		/// <summary>
		/// W and W*: emits the pending path as a clipping path object and makes it the state's
		/// clipping path. The pending path is left in place for the n or painting operator that
		/// follows.
		/// </summary>
		private void HandleSetClip(PdfGraphicsState graphicsState, PdfContentStreamOperatorType op)
		{
			List<PdfPathItem> correctedPath = GetCorrectedCTMPath(graphicsState);

			PdfPathVisualObject pathVisualObject = new PdfPathVisualObject();
			pathVisualObject.PathItems = new PdfPathItemCollection(correctedPath);
            
			pathVisualObject.FillMode = op == PdfContentStreamOperatorType.SetClipEvenOdd ? PdfFillMode.EvenOdd : PdfFillMode.NonZeroWinding;
			// HandleEndPath checks this flag to tell a W n pair from a lone n.
			pathVisualObject.IsClippingPath = true;

			pathVisualObject.CTM = new PdfMatrix(graphicsState.CTM);
			pathVisualObject.GraphicsState = new PdfVisualObjectGraphicsState();
			pathVisualObject.GraphicsState.ClippingPath = graphicsState.ClippingPath;
			pathVisualObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
			pathVisualObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;
			pathVisualObject.GraphicsState.ExtGStateName = graphicsState.ExtGStateName;

			visualObjects.Add(pathVisualObject);
			// Objects emitted later under this state reference this object as their clip.
			graphicsState.ClippingPath = pathVisualObject;

		}

		// n EndPath - only to consume shapes in current path
		private void HandleEndPath(PdfGraphicsState graphicsState)
		{
			// Nothing to emit.
			if (currentPath.Count == 0)
			{
				// allow only nonzero length paths
				return;
			}

			PdfPathVisualObject pathVisualObject = null;

			// If the last emitted object is a clipping path, this n closes a W n pair; the clip
			// was already emitted, so the path is only discarded.
			if (visualObjects.Count > 0)
			{
				pathVisualObject = visualObjects[visualObjects.Count - 1] as PdfPathVisualObject;

				if (pathVisualObject != null)
				{
					if (pathVisualObject.IsClippingPath)
					{
						currentPath = new List<PdfPathItem>();
						return;
					}
				}
			}

			// A lone n still emits the path, with neither pen nor brush.
			List<PdfPathItem> correctedPath = GetCorrectedCTMPath(graphicsState);
			pathVisualObject = new PdfPathVisualObject();
			pathVisualObject.PathItems = new PdfPathItemCollection(correctedPath);

			pathVisualObject.CTM = new PdfMatrix(graphicsState.CTM);
			pathVisualObject.GraphicsState = new PdfVisualObjectGraphicsState();
			pathVisualObject.GraphicsState.ClippingPath = graphicsState.ClippingPath;
			pathVisualObject.GraphicsState.FillAlpha = graphicsState.FillAlpha;
			pathVisualObject.GraphicsState.StrokeAlpha = graphicsState.StrokeAlpha;
			pathVisualObject.GraphicsState.ExtGStateName = graphicsState.ExtGStateName;
			visualObjects.Add(pathVisualObject);

			currentPath = new List<PdfPathItem>();
		}
		#endregion


		#region Fields
        
		/// <summary>
		/// Text decoder; its Context is refreshed on each operator call and its Fragments are
		/// drained after each show.
		/// </summary>
		private MemoryDesigner decoder;

		/// <summary>
		/// Path under construction in user space; painting, clipping and n operators consume it.
		/// </summary>
		private List<PdfPathItem> currentPath;
		/// <summary>
		/// Output list, in content stream order.
		/// </summary>
		private List<PdfVisualObject> visualObjects;
		/// <summary>
		/// Stack of forms being parsed, shared with nested renderers.
		/// </summary>
		private List<PdfCosStream> openForms;

		#endregion
	}
}
