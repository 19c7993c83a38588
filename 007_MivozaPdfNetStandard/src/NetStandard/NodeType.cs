/*
 * Turns each operator reported by the content-stream parser into a typed operator object and hands
 * it to the page transform supplied at construction. HandleOperator is the single entry point. It
 * selects a branch by operator type, reads numbers from doubleOperands starting at index 1 (index
 * 0 holds a count, which the colour branches use as a length), and reads names, strings and arrays
 * from objectOperands. Branches that need resources (colour spaces, shadings, XObjects, fonts)
 * look them up through the inherited context, cast to PdfContentStreamContainer. Operator types
 * outside the handled set build nothing and are not forwarded.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Transforms;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Parser subclass that only builds operator objects; the actual processing of each operator
	/// happens in the PdfPageTransform it forwards to.
	/// </summary>
	internal class NodeType : PdfContentParser
	{
		/// <summary>
		/// Receiver of every operator object this parser builds, fixed for the parser's lifetime.
		/// </summary>
		private PdfPageTransform pageTransform;
		
		/// <summary>
		/// State kept between calls: replaced on each font-and-size operator, and set to null when
		/// that operator's font cannot be resolved.
		/// </summary>
		private DriveService currentFontHelper;

        internal NodeType(PdfPageTransform pageTransform)
		{
			this.pageTransform = pageTransform;
		}

		/// <summary>
		/// Called once per operator, with the numeric and object operands already split. In each
		/// fixed-arity branch, operand k is read from doubleOperands[k]. For example, a six-number
		/// matrix operator uses indices 1 through 6.
		/// </summary>
		public override void HandleOperator(PdfContentStreamOperatorType operatorType, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			// Stays null when no branch matches, which is what keeps unrecognised operators from
			// reaching the page transform.
			PdfContentStreamOperator pdfContentStreamOperator = null;

			// These operators carry no operands, so the generic operator class holding only the
			// type is enough to represent them.
			if (operatorType == PdfContentStreamOperatorType.CloseFillNonZeroStroke || operatorType == PdfContentStreamOperatorType.CloseFillEvenOddStroke || 
					operatorType == PdfContentStreamOperatorType.FillNonZeroStroke || operatorType == PdfContentStreamOperatorType.FillEvenOddStroke || 
					operatorType == PdfContentStreamOperatorType.BeginText || operatorType == PdfContentStreamOperatorType.BeginCompatibilitySection || 
					operatorType == PdfContentStreamOperatorType.EndMarkedContent || operatorType == PdfContentStreamOperatorType.EndText || 
					operatorType == PdfContentStreamOperatorType.EndCompatibilitySection || operatorType == PdfContentStreamOperatorType.FillNonZero || 
					operatorType == PdfContentStreamOperatorType.FillNonZero2 || operatorType == PdfContentStreamOperatorType.FillOddEven || 
					operatorType == PdfContentStreamOperatorType.CloseSubpath || operatorType == PdfContentStreamOperatorType.EndPath || 
					operatorType == PdfContentStreamOperatorType.SaveGraphicsState || operatorType == PdfContentStreamOperatorType.RestoreGraphicsState || 
					operatorType == PdfContentStreamOperatorType.Stroke || operatorType == PdfContentStreamOperatorType.CloseStroke || 
					operatorType == PdfContentStreamOperatorType.MoveStartNextTextLine || operatorType == PdfContentStreamOperatorType.SetClipNonZero || 
					operatorType == PdfContentStreamOperatorType.SetClipEvenOdd)
			{
				pdfContentStreamOperator = new PdfContentStreamOperator(operatorType);
			}
			else if (operatorType == PdfContentStreamOperatorType.CCurveTo)
			{
				pdfContentStreamOperator = new PdfCCurveToOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], 
																																doubleOperands[4], doubleOperands[5], doubleOperands[6]);
			}
			else if (operatorType == PdfContentStreamOperatorType.ConcatenateMatrix)
			{
				pdfContentStreamOperator = new PdfConcatenateMatrixOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3],
																																						doubleOperands[4], doubleOperands[5], doubleOperands[6]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetType3GlyphWidth)
			{
				pdfContentStreamOperator = new PdfSetType3GlyphWidthOperator(doubleOperands[1], doubleOperands[2]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox)
			{
				pdfContentStreamOperator = new PdfSetType3GlyphWidthAndBoundingBoxOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], 
																																										doubleOperands[4], doubleOperands[5], doubleOperands[6]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetGrayFill)
			{
				pdfContentStreamOperator = new PdfSetGrayFillOperator(doubleOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetGrayStroke)
			{
				pdfContentStreamOperator = new PdfSetGrayStrokeOperator(doubleOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetRgbFill)
			{
				pdfContentStreamOperator = new PdfSetRgbFillOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetRgbStroke)
			{
				pdfContentStreamOperator = new PdfSetRgbStrokeOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetCmykFill)
			{
				pdfContentStreamOperator = new PdfSetCmykFillOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetCmykStroke)
			{
				pdfContentStreamOperator = new PdfSetCmykStrokeOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetFlatnessTolerance)
			{
				pdfContentStreamOperator = new PdfSetFlatnessToleranceOperator(doubleOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetLineJoin)
			{
				// The explicit cast from double to enum truncates toward zero, so an operand of
				// 1.0 yields the enum member with value 1.
				pdfContentStreamOperator = new PdfSetLineJoinOperator((PdfLineJoin) doubleOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetLineCap)
			{
				pdfContentStreamOperator = new PdfSetLineCapOperator((PdfLineCap) doubleOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.LineTo)
			{
				pdfContentStreamOperator = new PdfLineToOperator(doubleOperands[1], doubleOperands[2]);
			}
			else if (operatorType == PdfContentStreamOperatorType.MoveTo)
			{
				pdfContentStreamOperator = new PdfMoveToOperator(doubleOperands[1], doubleOperands[2]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetMiterLimit)
			{
				pdfContentStreamOperator = new PdfSetMiterLimitOperator(doubleOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.Rectangle)
			{
				pdfContentStreamOperator = new PdfRectangleOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetFillColor)
			{
				// Here the count at index 0 sets how many components to copy. For example,
				// operands {3, 0.2, 0.4, 0.6} give comps = {0.2, 0.4, 0.6}.
				double[] comps = new double[(int) doubleOperands[0]];
				// Copying starts at index 1 so the count itself is not included among the colour
				// components.
				Array.Copy(doubleOperands, 1, comps, 0, comps.Length);
				pdfContentStreamOperator = new PdfSetFillColorOperator(comps);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetStrokeColor)
			{
				double[] comps = new double[(int) doubleOperands[0]];
				Array.Copy(doubleOperands, 1, comps, 0, comps.Length);
				pdfContentStreamOperator = new PdfSetStrokeColorOperator(comps);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetFillColorN)
			{
				double[] comps = null;

				// When there are no numeric operands, comps stays null instead of becoming an
				// empty array. For example, "/P1 scn" gives comps null and pattern /P1, while "0.5
				// /P1 scn" gives comps {0.5}.
				if (doubleOperands[0] > 0.0)
				{
					comps = new double[(int) doubleOperands[0]];
					Array.Copy(doubleOperands, 1, comps, 0, comps.Length);
				}

				PdfCosName pattern = null;

				if (objectOperands.Count > 0)
				{
					// If the object operand is not a name, the "as" cast gives null, and the
					// operator is built with a null pattern.
					pattern = objectOperands[0] as PdfCosName;
				}

				pdfContentStreamOperator = new PdfSetFillColorNOperator(comps, pattern);

			}
			else if (operatorType == PdfContentStreamOperatorType.SetStrokeColorN)
			{
				double[] comps = null;

				if (doubleOperands[0] > 0.0)
				{
					comps = new double[(int) doubleOperands[0]];
					Array.Copy(doubleOperands, 1, comps, 0, comps.Length);
				}

				PdfCosName pattern = null;

				if (objectOperands.Count > 0)
				{
					pattern = objectOperands[0] as PdfCosName;
				}

				pdfContentStreamOperator = new PdfSetStrokeColorNOperator(comps, pattern);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetCharacterSpacing)
			{
				pdfContentStreamOperator = new PdfSetCharacterSpacingOperator(doubleOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.MoveTextPosition)
			{
				pdfContentStreamOperator = new PdfMoveTextPositionOperator(doubleOperands[1], doubleOperands[2]);
			}
			else if (operatorType == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
			{
				pdfContentStreamOperator = new PdfMoveTextPositionSetLeadingOperator(doubleOperands[1], doubleOperands[2]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetTextLeading)
			{
				pdfContentStreamOperator = new PdfSetTextLeadingOperator(doubleOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetTextMatrix)
			{
				pdfContentStreamOperator = new PdfSetTextMatrixOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], 
																																doubleOperands[4], doubleOperands[5], doubleOperands[6]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetTextRendering)
			{
				pdfContentStreamOperator = new PdfSetTextRenderingOperator((int) doubleOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetTextRise)
			{
				pdfContentStreamOperator = new PdfSetTextRiseOperator(doubleOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetWordSpacing)
			{
				pdfContentStreamOperator = new PdfSetWordSpacingOperator(doubleOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetTextHorizontalScaling)
			{
				pdfContentStreamOperator = new PdfSetTextHorizontalScalingOperator(doubleOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.VCurveTo)
			{
				pdfContentStreamOperator = new PdfVCurveToOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetLineWidth)
			{
				pdfContentStreamOperator = new PdfSetLineWidthOperator(doubleOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.YCurveTo)
			{
				pdfContentStreamOperator = new PdfYCurveToOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetFillColorSpace)
			{
				PdfCosName colorSpaceName = null;
				PdfCosObject colorSpaceObject = null;

				if (objectOperands.Count > 0)
				{
					colorSpaceName = objectOperands[0] as PdfCosName;

					// The context must be a PdfContentStreamContainer here; otherwise container is
					// null and the lookup on the next line throws.
					PdfContentStreamContainer container = context as PdfContentStreamContainer;

					colorSpaceObject = container.GetColorSpaceResource(colorSpaceName);

					// A name with no entry in the resources, such as a device colour-space name
					// like /DeviceRGB, is passed on as the name itself so CreateFromCosColorSpace
					// can still resolve it.
					if (colorSpaceObject == null)
					{
						colorSpaceObject = colorSpaceName;
					}
				}

				// With no object operand, both the name and the colour-space object stay null, and
				// CreateFromCosColorSpace receives null.
				pdfContentStreamOperator = new PdfSetFillColorSpaceOperator(colorSpaceName, PdfColorSpace.CreateFromCosColorSpace(colorSpaceObject));
				// The container is attached so the operator can refer to the same resources that
				// were used to resolve it.
				pdfContentStreamOperator.Context = context as PdfContentStreamContainer;
			}
			else if (operatorType == PdfContentStreamOperatorType.SetStrokeColorSpace)
			{
				PdfCosName colorSpaceName = null;
				PdfCosObject colorSpaceObject = null;

				if (objectOperands.Count > 0)
				{
					colorSpaceName = objectOperands[0] as PdfCosName;

					PdfContentStreamContainer container = context as PdfContentStreamContainer;

					colorSpaceObject = container.GetColorSpaceResource(colorSpaceName);

					if (colorSpaceObject == null)
					{
						colorSpaceObject = colorSpaceName;
					}
				}

				pdfContentStreamOperator = new PdfSetStrokeColorSpaceOperator(colorSpaceName, PdfColorSpace.CreateFromCosColorSpace(colorSpaceObject));
				pdfContentStreamOperator.Context = context as PdfContentStreamContainer;
			}
			else if (operatorType == PdfContentStreamOperatorType.SetGraphicsState)
			{
				PdfCosName stateName = null;

				if (objectOperands.Count > 0)
				{
					stateName = objectOperands[0] as PdfCosName;
				}

				pdfContentStreamOperator = new PdfSetGraphicsStateOperator(stateName);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetShading)
			{
				PdfCosName shadingName = null;
				PdfCosDictionaryContainer shading = null;

				if (objectOperands.Count > 0)
				{
					shadingName = objectOperands[0] as PdfCosName;
					// The shading lookup result is cast with "as", so a resource that is not a
					// dictionary container gives a null shading, just as a missing one does.
					shading = (context as PdfContentStreamContainer).GetShadingResource(shadingName) as PdfCosDictionaryContainer;
				}

				pdfContentStreamOperator = new PdfSetShadingOperator(shadingName, shading);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetRenderingIntent)
			{
				PdfCosName intentName = null;

				if (objectOperands.Count > 0)
				{
					intentName = objectOperands[0] as PdfCosName;
				}

				pdfContentStreamOperator = new PdfSetRenderingIntentOperator(intentName);
			}
			else if (operatorType == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
			{
				PdfCosName tagName = null;

				if (objectOperands.Count > 0)
				{
					tagName = objectOperands[0] as PdfCosName;
				}

				// The tag is the first object operand and the property list is the second, which
				// is read without checking the count.
				pdfContentStreamOperator = new PdfBeginMarkedContentPropertyListOperator(tagName, objectOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.BeginMarkedContent)
			{
				PdfCosName tagName = null;

				if (objectOperands.Count > 0)
				{
					tagName = objectOperands[0] as PdfCosName;
				}

				pdfContentStreamOperator = new PdfBeginMarkedContentOperator(tagName);
			}
			else if (operatorType == PdfContentStreamOperatorType.DefineMarkedContentPropertyList)
			{
				PdfCosName tagName = null;

				if (objectOperands.Count > 0)
				{
					tagName = objectOperands[0] as PdfCosName;
				}

				pdfContentStreamOperator = new PdfDefineMarkedContentPropertyListOperator(tagName, objectOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.DefineMarkedContent)
			{
				PdfCosName tagName = null;

				if (objectOperands.Count > 0)
				{
					tagName = objectOperands[0] as PdfCosName;
				}

				pdfContentStreamOperator = new PdfDefineMarkedContentOperator(tagName);
			}
			else if (operatorType == PdfContentStreamOperatorType.SetLineDashPattern)
			{
				PdfCosArray array = null;

				if (objectOperands.Count > 0)
				{
					array = objectOperands[0] as PdfCosArray;
				}

				// The dash array comes from the object operand and the phase from the first
				// number. For example, "[3 2] 0 d" gives dashes {3, 2} and phase 0. A non-array
				// operand passes a null dash array.
				pdfContentStreamOperator = new PdfSetLineDashPatternOperator(array != null ? array.ToDoubleArray() : null, doubleOperands[1]);
			}
			else if (operatorType == PdfContentStreamOperatorType.DisplayXObject)
			{
				string subType = null;

				PdfCosName xObjectName = objectOperands[0] as PdfCosName;

				PdfContentStreamContainer container = context as PdfContentStreamContainer;

				// The XObject is resolved by name in the container's resources, and its /Subtype
				// decides which operator class is built.
				PdfCosStream xObject = container.GetXObjectResource(xObjectName);

				if (xObject != null)
				{
					subType = xObject.GetKeyValueAsString("/Subtype", null);
				}

				// Only an exact "/Image" subtype builds the image operator. Every other case,
				// including an XObject that could not be found (subType null), builds the form
				// operator.
				if (subType == "/Image")
				{
					pdfContentStreamOperator = new PdfDisplayImageXObjectOperator(objectOperands[0] as PdfCosName, xObject);
				}
				else
				{
					pdfContentStreamOperator = new PdfDisplayFormXObjectOperator(objectOperands[0] as PdfCosName);
				}

				// Both the image and form branches receive the container as context.
				pdfContentStreamOperator.Context = container;
			}
			else if (operatorType == PdfContentStreamOperatorType.SetTextFontAndSize)
			{
				PdfCosName fontName = null;
				PdfFont font = null;
				
				if (objectOperands.Count > 0)
				{
					fontName = objectOperands[0] as PdfCosName;

					// The font dictionary is looked up by resource name. For example, "/F1 12 Tf"
					// looks up /F1, and the size 12 comes from doubleOperands[1].
					PdfCosDictionary fontDictionary = (context as PdfContentStreamContainer).GetFontResource(fontName);

					if (fontDictionary != null)
					{
						font = PdfFont.CreateFromFontDictionary(fontDictionary);
					}
				}

				// The operator is built even when the font is null, so the name and size still
				// reach the page transform.
				var setTextFontAndSizeOperator = new PdfSetTextFontAndSizeOperator(fontName, doubleOperands[1], font);
				setTextFontAndSizeOperator.Context = context as PdfContentStreamContainer;

				if (font != null)
				{
					// The helper is rebuilt from the resolved font's dictionary, so it always
					// follows the most recent font operator.
					currentFontHelper = new DriveService(font.FontDictionary, null);
				}
				else
				{
					// Clearing the helper keeps it from holding an earlier font after a font name
					// that failed to resolve.
					currentFontHelper = null;
				}

				pdfContentStreamOperator = setTextFontAndSizeOperator;
			}
			else if (operatorType == PdfContentStreamOperatorType.ShowText)
			{
				PdfCosString text = null;

				if (objectOperands.Count > 0)
				{
					text = objectOperands[0] as PdfCosString;
				}

				pdfContentStreamOperator = new PdfShowTextOperator(text);
			}
			else if (operatorType == PdfContentStreamOperatorType.ShowText2)
			{
				PdfCosArray array = null;

				if (objectOperands.Count > 0)
				{
					array = objectOperands[0] as PdfCosArray;
				}

				pdfContentStreamOperator = new PdfShowText2Operator(array);
			}
			else if (operatorType == PdfContentStreamOperatorType.ShowText3)
			{
				PdfCosString text = null;

				if (objectOperands.Count > 0)
				{
					text = objectOperands[0] as PdfCosString;
				}

				pdfContentStreamOperator = new PdfShowText3Operator(text);
			}
			else if (operatorType == PdfContentStreamOperatorType.ShowText4)
			{
				PdfCosString text = null;

				if (objectOperands.Count > 0)
				{
					text = objectOperands[0] as PdfCosString;
				}

				// This operator carries a string plus two numbers, which are read from indices 1
				// and 2 like the other numeric operands.
				pdfContentStreamOperator = new PdfShowText4Operator(text, doubleOperands[1], doubleOperands[2]);
			}
			else if (operatorType == PdfContentStreamOperatorType.BeginImage)
			{
				// The inline image dictionary is parsed from the parser's work buffer, starting at
				// offset 0.
				PdfCosDictionary imageDictionary = uriHandle.ParseDictionary(workBuffer, 0L, 0);

				// HandleInlineImage produces the image data as ImageStream. The true argument is
				// passed through unchanged.
				var inlineImage = HandleInlineImage(context as PdfContentStreamContainer, imageDictionary, true);

				// The array is sized to the stream length so WriteTo fills it exactly; a
				// MemoryStream over a fixed array cannot grow past that size.
				var bytes = new byte[inlineImage.ImageStream.Length];
				var ms = new System.IO.MemoryStream(bytes);
				inlineImage.ImageStream.WriteTo(ms);

				// For image masks, each byte is bitwise complemented. For example, 0b11110000
				// becomes 0b00001111, which inverts every mask bit.
				if (inlineImage.IsImageMask)
				{
					for (int i = 0; i < bytes.Length; i++)
					{
						bytes[i] = (byte) ~bytes[i];
					}
				}

				// Clears the Filter entry so the dictionary handed on does not name a filter
				// alongside these bytes.
				imageDictionary[PdfNames.Filter] = null;

				pdfContentStreamOperator = new PdfBeginImageDataOperator(imageDictionary, bytes);
			}

			// Only operators that a branch actually built are forwarded, and each is forwarded
			// exactly once per call.
			if (pdfContentStreamOperator != null)
			{
				pageTransform.HandleOperator(pdfContentStreamOperator);
			}
		}
	}
}
