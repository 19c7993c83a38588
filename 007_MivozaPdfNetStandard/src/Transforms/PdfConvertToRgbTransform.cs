/*
 * Rewrites page content so that colors and images use DeviceRGB. Color space operators are
 * redirected to DeviceRGB, except for Pattern spaces. Color values in Gray, CMYK or other spaces
 * are converted to RGB components, and inline or XObject images are rebuilt as 8-bit RGB where
 * possible. Per-graphics-state stacks hold the current stroke and fill spaces so that later color
 * values convert through the space actually selected. The base class feeds nested form and tiling
 * pattern content through this same instance, so the stacks, cache and first-call flag persist
 * across that nesting.
 */
using System;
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
	/// Transform which replaces <b>DeviceGray</b>, <b>DeviceCMYK</b> colors spaces with <b>DeviceRGB</b> color space.
	/// </summary>
	public class PdfConvertToRgbTransform : PdfPageTransform
	{
		/// <summary>
		/// Initializes an instance of PdfConvertToRgbTransform.
		/// </summary>
		public PdfConvertToRgbTransform()
		{
			// Each stack starts with one DeviceGray entry, the initial graphics state color space.
			// Restore never pops this last entry.
			this.strokeColorSpaceStack = new List<PdfColorSpace>();
			this.strokeColorSpaceStack.Add(new PdfGrayColorSpace());

			this.fillColorSpaceStack = new List<PdfColorSpace>();
			this.fillColorSpaceStack.Add(new PdfGrayColorSpace());

			// Resolved color spaces, keyed by content container and then by resource name. Each
			// form or pattern resolves names against its own resources.
			this.colorSpaceCache = new Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>>();

			// Set false after the first operator, so the DeviceRGB prefix is written only once per
			// instance and never inside nested content.
			this.firstCall = true;
		}

		private List<PdfColorSpace> strokeColorSpaceStack;
		private List<PdfColorSpace> fillColorSpaceStack;
		private Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>> colorSpaceCache;
		private bool firstCall;

		protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
		{
			// Before the first real operator, both stroke and fill are set to DeviceRGB black.
			// This makes the page start in the RGB space that later rewritten color values assume.
			if (this.firstCall)
			{
				PdfSetStrokeColorSpaceOperator setStrokeColorSpace = new PdfSetStrokeColorSpaceOperator(PdfNames.DeviceRGB);
				output.Add(setStrokeColorSpace);
				PdfSetStrokeColorOperator setStrokeColor = new PdfSetStrokeColorOperator(new double[3] { 0, 0, 0 });
				output.Add(setStrokeColor);

				PdfSetFillColorSpaceOperator setFillColorSpace = new PdfSetFillColorSpaceOperator(PdfNames.DeviceRGB);
				output.Add(setFillColorSpace);
				PdfSetFillColorOperator setFillColor = new PdfSetFillColorOperator(new double[3] { 0, 0, 0 });
				output.Add(setFillColor);
				this.firstCall = false;
			}
			if (input.Type == PdfContentStreamOperatorType.SaveGraphicsState)
			{
				// Save duplicates the top entry. For example, after "q" followed by "/CS0 cs", a
				// later "Q" pops back to the space in use before the "q".
				this.strokeColorSpaceStack.Add(this.strokeColorSpaceStack[this.strokeColorSpaceStack.Count - 1]);
				this.fillColorSpaceStack.Add(this.fillColorSpaceStack[this.fillColorSpaceStack.Count - 1]);
			}
			else if (input.Type == PdfContentStreamOperatorType.RestoreGraphicsState)
			{
				// An unbalanced restore leaves the bottom entry, so the top-of-stack lookups below
				// always find an element.
				if (this.strokeColorSpaceStack.Count > 1)
				{
					this.strokeColorSpaceStack.RemoveAt(this.strokeColorSpaceStack.Count - 1);
				}
				if (this.fillColorSpaceStack.Count > 1)
				{
					this.fillColorSpaceStack.RemoveAt(this.fillColorSpaceStack.Count - 1);
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace ||
				input.Type == PdfContentStreamOperatorType.SetFillColorSpace)
			{
				PdfColorSpace colorSpace = null;

				PdfCosName colorSpaceId;
				PdfSetStrokeColorSpaceOperator setStrokeColorSpace = input as PdfSetStrokeColorSpaceOperator;
				if (setStrokeColorSpace != null)
				{
					colorSpaceId = setStrokeColorSpace.ColorSpaceID;
				}
				else
				{
					PdfSetFillColorSpaceOperator setFillColorSpace = input as PdfSetFillColorSpaceOperator;
					colorSpaceId = setFillColorSpace.ColorSpaceID;
				}

				// A cache hit skips the resource lookup but still runs the Indexed Init and the
				// stack update below.
				if (!this.colorSpaceCache.ContainsKey(this.Context))
				{
					this.colorSpaceCache[this.Context] = new Dictionary<PdfCosName, PdfColorSpace>();
				}
				Dictionary<PdfCosName, PdfColorSpace> contextColorSpaceCache = this.colorSpaceCache[this.Context];

				if (contextColorSpaceCache.ContainsKey(colorSpaceId))
				{
					colorSpace = contextColorSpaceCache[colorSpaceId];
				}
				else if (colorSpaceId.Value == "/DeviceRGB" ||
					colorSpaceId.Value == "/DeviceCMYK" ||
					colorSpaceId.Value == "/DeviceGray")
				{
					// Device names resolve directly, without consulting the Resources dictionary.
					colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceId);
				}
				else
				{
					// Named spaces come from the current container's /Resources /ColorSpace. If
					// any step is missing, colorSpace stays null, and the operator passes through
					// unchanged with the stacks untouched.
					PdfCosDictionary resources = this.Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
					if (resources != null)
					{
						PdfCosDictionary colorSpaceResources = resources[PdfNames.ColorSpace] as PdfCosDictionary;
						if (colorSpaceResources != null)
						{
							PdfCosObject colorSpaceResource = colorSpaceResources[colorSpaceId];
							if (colorSpaceResource != null)
							{
								colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceResource);
							}
						}
					}
				}

				if (colorSpace != null)
				{
					// Indexed spaces are initialised here, before any color value is converted
					// through them.
					if (colorSpace.Type == PdfColorSpaceType.Indexed)
					{
						colorSpace.Init();
					}
					if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace)
					{
						this.strokeColorSpaceStack[this.strokeColorSpaceStack.Count - 1] = colorSpace;
						// A Pattern space keeps its original operator, so a following SCN or scn
						// carrying a pattern name still refers to a pattern space.
						if (colorSpace.Type != PdfColorSpaceType.Pattern)
						{
							input = new PdfSetStrokeColorSpaceOperator(PdfNames.DeviceRGB);
						}
					}
					else
					{
						this.fillColorSpaceStack[this.fillColorSpaceStack.Count - 1] = colorSpace;
						if (colorSpace.Type != PdfColorSpaceType.Pattern)
						{
							input = new PdfSetFillColorSpaceOperator(PdfNames.DeviceRGB);
						}
					}

					// The space is cached only after it has been resolved successfully. An
					// unresolved name is retried on each use.
					contextColorSpaceCache[colorSpaceId] = colorSpace;
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.SetStrokeColor)
			{
				// If the current stroke space is already RGB, the components are written
				// unchanged.
				if (this.strokeColorSpaceStack[this.strokeColorSpaceStack.Count - 1].Type != PdfColorSpaceType.Rgb)
				{
					PdfSetStrokeColorOperator setStrokeColor = input as PdfSetStrokeColorOperator;
					// ConvertToRgb fills workBuffer with three bytes, which are scaled back to the
					// 0..1 range. For example, 255 gives 1.0 and 128 gives about 0.502.
					this.strokeColorSpaceStack[this.strokeColorSpaceStack.Count - 1].ConvertToRgb(setStrokeColor.ColorComponents, 0, this.workBuffer, 0);
					double[] convertedColorComponent = new double[3];
					for (int i = 0; i < 3; i++)
					{
						convertedColorComponent[i] = (double)this.workBuffer[i] / 255;
					}
					input = new PdfSetStrokeColorOperator(convertedColorComponent);
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.SetFillColor)
			{
				if (this.fillColorSpaceStack[this.fillColorSpaceStack.Count - 1].Type != PdfColorSpaceType.Rgb)
				{
					PdfSetFillColorOperator setFillColor = input as PdfSetFillColorOperator;
					this.fillColorSpaceStack[this.fillColorSpaceStack.Count - 1].ConvertToRgb(setFillColor.ColorComponents, 0, this.workBuffer, 0);
					double[] convertedColorComponent = new double[3];
					for (int i = 0; i < 3; i++)
					{
						convertedColorComponent[i] = (double)this.workBuffer[i] / 255;
					}
					input = new PdfSetFillColorOperator(convertedColorComponent);
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorN)
			{
				// A SCN value in a non-RGB, non-Pattern space is rewritten as a plain SC operator.
				// The base class then sees that the original SCN is no longer in the output and
				// does not visit any tiling pattern.
				if (this.strokeColorSpaceStack[this.strokeColorSpaceStack.Count - 1].Type != PdfColorSpaceType.Rgb)
				{
					if (this.strokeColorSpaceStack[this.strokeColorSpaceStack.Count - 1].Type != PdfColorSpaceType.Pattern)
					{
						PdfSetStrokeColorNOperator setStrokeColorN = input as PdfSetStrokeColorNOperator;
						this.strokeColorSpaceStack[this.strokeColorSpaceStack.Count - 1].ConvertToRgb(setStrokeColorN.ColorComponents, 0, this.workBuffer, 0);
						double[] convertedColorComponent = new double[3];
						for (int i = 0; i < 3; i++)
						{
							convertedColorComponent[i] = (double)this.workBuffer[i] / 255;
						}
						input = new PdfSetStrokeColorOperator(convertedColorComponent);
					}
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.SetFillColorN)
			{
				// This is the same rewrite for the fill side. Pattern fills keep their scn, with
				// its pattern name, unchanged.
				if (this.fillColorSpaceStack[this.fillColorSpaceStack.Count - 1].Type != PdfColorSpaceType.Pattern)
				{
					if (this.fillColorSpaceStack[this.fillColorSpaceStack.Count - 1].Type != PdfColorSpaceType.Rgb)
					{
						PdfSetFillColorNOperator setFillColor = input as PdfSetFillColorNOperator;
						this.fillColorSpaceStack[this.fillColorSpaceStack.Count - 1].ConvertToRgb(setFillColor.ColorComponents, 0, this.workBuffer, 0);
						double[] convertedColorComponent = new double[3];
						for (int i = 0; i < 3; i++)
						{
							convertedColorComponent[i] = (double)this.workBuffer[i] / 255;
						}
						input = new PdfSetFillColorOperator(convertedColorComponent);
					}
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.SetGrayStroke)
			{
				// A gray level g becomes the RGB triple (g, g, g). For example, "0.5 G" becomes
				// "0.5 0.5 0.5 RG".
				PdfSetGrayStrokeOperator setGray = input as PdfSetGrayStrokeOperator;
				input = new PdfSetRgbStrokeOperator(setGray.G, setGray.G, setGray.G);
			}
			else if (input.Type == PdfContentStreamOperatorType.SetGrayFill)
			{
				PdfSetGrayFillOperator setGray = input as PdfSetGrayFillOperator;
				input = new PdfSetRgbFillOperator(setGray.G, setGray.G, setGray.G);
			}
			else if (input.Type == PdfContentStreamOperatorType.SetCmykStroke)
			{
				PdfSetCmykStrokeOperator setCmyk = input as PdfSetCmykStrokeOperator;
				// CMYK values are always converted through a fresh DeviceCMYK space, whatever the
				// stacks hold.
				double[] cmyk = new double[] { setCmyk.C, setCmyk.M, setCmyk.Y, setCmyk.K };
				PdfCmykColorSpace colorSpace = new PdfCmykColorSpace();
				colorSpace.ConvertToRgb(cmyk, 0, this.workBuffer, 0);

				double[] convertedColorComponent = new double[3];
				for (int i = 0; i < 3; i++)
				{
					convertedColorComponent[i] = (double)this.workBuffer[i] / 255;
				}

				input = new PdfSetRgbStrokeOperator(convertedColorComponent[0], convertedColorComponent[1], convertedColorComponent[2]);
			}
			else if (input.Type == PdfContentStreamOperatorType.SetCmykFill)
			{
				PdfSetCmykFillOperator setCmyk = input as PdfSetCmykFillOperator;
				double[] cmyk = new double[] { setCmyk.C, setCmyk.M, setCmyk.Y, setCmyk.K };
				PdfCmykColorSpace colorSpace = new PdfCmykColorSpace();
				colorSpace.ConvertToRgb(cmyk, 0, this.workBuffer, 0);

				double[] convertedColorComponent = new double[3];
				for (int i = 0; i < 3; i++)
				{
					convertedColorComponent[i] = (double)this.workBuffer[i] / 255;
				}

				input = new PdfSetRgbFillOperator(convertedColorComponent[0], convertedColorComponent[1], convertedColorComponent[2]);
			}
			else if (input.Type == PdfContentStreamOperatorType.BeginImageData)
			{
				// Inline images are converted only when their color space resolves and is not
				// Gray.
				PdfBeginImageDataOperator imageBegin = input as PdfBeginImageDataOperator;
				PdfColorSpace colorSpace = PdfColorSpace.CreateFromCosColorSpace(imageBegin.ImageDictionary[PdfNames.ColorSpace]);
				if (colorSpace != null)
				{
					if (colorSpace.Type != PdfColorSpaceType.Gray)
					{
						if (imageBegin.ImageData != null)
						{
							// A temporary stream is built from the inline dictionary and data, so
							// the same conversion path serves both inline images and image
							// XObjects.
							PdfCosStream imageStream = new PdfCosStream(imageBegin.ImageDictionary.Items);
							imageStream.InternalStream = new PdfBlockStream();
							imageStream.InternalStream.Write(imageBegin.ImageData, 0, imageBegin.ImageData.Length);

							PdfCosStream converted = this.ConvertImageColorSpace(imageStream, colorSpace, false);
							// The inline data and its ColorSpace entry are replaced with those of
							// the converted stream.
							imageBegin.ImageData = (converted.DecodedStream as PdfBlockStream).ToArray();

							imageBegin.ImageDictionary[PdfNames.ColorSpace] = converted[PdfNames.ColorSpace];
						}
					}
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.DisplayXObject)
			{
				// Only image XObjects are handled here. A Gray or RGB image is left untouched, and
				// any other image is replaced in the XObject resources under the same name.
				PdfDisplayImageXObjectOperator xobject = input as PdfDisplayImageXObjectOperator;
				if (xobject != null)
				{
					PdfCosDictionary resources = this.Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
					if (resources != null)
					{
						PdfCosDictionary xobjectResources = resources[PdfNames.XObject] as PdfCosDictionary;
						if (xobjectResources != null)
						{
							PdfCosStream imageStream = xobjectResources[xobject.ImageID] as PdfCosStream;
							if (imageStream != null)
							{
								PdfColorSpace colorSpace = PdfColorSpace.CreateFromCosColorSpace(imageStream[PdfNames.ColorSpace]);
								if (colorSpace != null)
								{
									if (colorSpace.Type != PdfColorSpaceType.Gray)
									{
										if (colorSpace.Type != PdfColorSpaceType.Rgb)
										{
											PdfCosStream converted = this.ConvertImageColorSpace(imageStream, colorSpace, false);
											xobjectResources[xobject.ImageID] = converted;
										}
									}
								}
							}
						}
					}
				}
			}

			// Every operator reaches the output, either as the original or as its replacement.
			output.Add(input);
		}

		protected override void CleanUp()
		{
			PdfCosDictionary resources = this.Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
		}

		/// <summary>
		/// Returns the stream to use for the image. CalGray and CalRgb are only renamed in place,
		/// to DeviceGray and DeviceRGB respectively. Indexed images keep their data and have only
		/// their palette rebased. Other spaces are decoded and rebuilt as RGB, but only at 8 bits
		/// per component. At any other depth the input is returned unchanged.
		/// </summary>
		private PdfCosStream ConvertImageColorSpace(PdfCosStream gray, PdfColorSpace colorSpace, bool initColorComponents)
		{
			if (colorSpace.Type == PdfColorSpaceType.CalGray)
			{
				gray[PdfNames.ColorSpace] = PdfNames.DeviceGray;
			}
			else if (colorSpace.Type == PdfColorSpaceType.CalRgb)
			{
				gray[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
			}
			else if (colorSpace.Type == PdfColorSpaceType.Indexed)
			{
				// An Indexed space whose base is already Gray or RGB is left as it is.
				PdfIndexedColorSpace indexedColorSpace = colorSpace as PdfIndexedColorSpace;
				if (indexedColorSpace.BaseColorSpace.Type != PdfColorSpaceType.Gray)
				{
					if (indexedColorSpace.BaseColorSpace.Type != PdfColorSpaceType.Rgb)
					{
						// Init must run before RgbColorTable is read. The table is captured before
						// the base space is swapped to RGB.
						indexedColorSpace.Init();

						byte[] colorTable = indexedColorSpace.RgbColorTable;

						indexedColorSpace.BaseColorSpace = new PdfRgbColorSpace();
						indexedColorSpace.ColorTable = colorTable;
					}
				}
			}
			else
			{
				// The image is decoded into a visual image, whose ColorSpace and ImageStream
				// supply the pixel data for the RGB rebuild.
				PdfVisualImage image = PdfImageDecoder.DecodeImage(gray, true);
				if (image.BitsPerComponent == 8)
				{
					gray = this.CreateRgbImage(image, initColorComponents);
				}
			}

			return gray;
		}

		/// <summary>
		/// Builds a new 8-bit DeviceRGB image XObject of the same size. Each pixel of n one-byte
		/// components becomes three bytes. For example, a 10×10 CMYK image of 400 bytes yields 300
		/// bytes.
		/// </summary>
		private PdfCosStream CreateRgbImage(PdfVisualImage image, bool initColorComponents)
		{
			PdfBlockStream rgbStream = new PdfBlockStream();
			int colorComponents = image.ColorSpace.ColorComponentCount;
			if (image.BitsPerComponent == 8)
			{

				double[] inputColorComponent = new double[colorComponents];
				// The loop stops at the first short read, so a trailing partial pixel is dropped.
				while (image.ImageStream.Read(this.workBuffer, 0, colorComponents) == colorComponents)
				{
					for (int i = 0; i < colorComponents; i++)
					{
						// The input bytes are copied out as 0..1 values first, so ConvertToRgb can
						// overwrite workBuffer with its RGB output.
						inputColorComponent[i] = (double)this.workBuffer[i] / 255;
					}
					image.ColorSpace.ConvertToRgb(inputColorComponent, 0, this.workBuffer, 0);
					rgbStream.Write(this.workBuffer, 0, 3);
				}
			}

			// The stream is rewound so that it is read or encoded from the start.
			rgbStream.Position = 0;

			PdfCosStream filteredStream = new PdfCosStream();
			filteredStream[PdfNames.Type] = PdfNames.XObject;
			filteredStream[PdfNames.Subtype] = PdfNames.Image;
			filteredStream[PdfNames.Width] = new PdfCosNumber(image.Width);
			filteredStream[PdfNames.Height] = new PdfCosNumber(image.Height);
			filteredStream[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
			filteredStream[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

			// Only when this flag is true are the pixels Flate-encoded and a Filter entry set.
			// Otherwise the raw RGB bytes are stored unfiltered.
			if (initColorComponents)
			{
				filteredStream[PdfNames.Filter] = PdfNames.FlateDecode;
				filteredStream.InternalStream = LineType.FlateEncode(rgbStream);
			}
			else
			{
				filteredStream.InternalStream = rgbStream;
			}

			return filteredStream;
		}
	}
}
