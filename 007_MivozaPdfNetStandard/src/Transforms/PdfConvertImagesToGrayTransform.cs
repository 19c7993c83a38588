/*
 * Replaces each image that a page's content stream paints with a grayscale copy, so that the page
 * renders without color. TransformOperator is called per content operator; for an image-painting
 * operator it finds the image stream in the container's /Resources /XObject dictionary, decodes it
 * and picks a converter by color space. Each converter builds a new Flate-encoded stream from the
 * image's dictionary items and stores it under the same name, so the operator itself passes
 * through unchanged. Converters return null for unsupported bit depths, which leaves the original
 * image in place.
 */
using System.Collections.Generic;
using System;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Transforms;

/// <summary>Provides the ability to convert images from color spaces with more than one color component to DeviceGray color space.</summary>
public class PdfConvertImagesToGrayTransform : PdfPageTransform
{
	/// <summary class="TXT">Initializes a new instance of the PdfConvertImagesToGrayTransform class.</summary>
	public PdfConvertImagesToGrayTransform()
	{
	}

	/// <summary class="TXT">Converts the image displayed by an instruction and adds the instruction to the output.</summary>
	/// <param name="input">Instruction to display image.</param>
	/// <param name="output">Instructions that replace the input instruction.</param>
	protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
	{
		// Non-image operators and images that cannot be resolved or converted fall straight
		// through to the final Add, so output always receives exactly the input operator.
		if (input is PdfDisplayImageXObjectOperator pdfDisplayImageXObjectOperator)
		{
			PdfCosDictionary pdfCosDictionary = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (pdfCosDictionary != null)
			{
				PdfCosDictionary pdfCosDictionary2 = pdfCosDictionary[PdfNames.XObject] as PdfCosDictionary;
				if (pdfCosDictionary2 != null)
				{
					PdfCosStream pdfCosStream = pdfCosDictionary2[pdfDisplayImageXObjectOperator.ImageID] as PdfCosStream;
					if (pdfCosStream != null)
					{
						// Images without a /ColorSpace entry are skipped, as are those already in
						// /DeviceGray.
						string colorSpaceName = pdfCosStream.GetKeyValueAsString("/ColorSpace", "");
						if (colorSpaceName != "")
						{
							if (colorSpaceName != "/DeviceGray")
							{
								PdfVisualImage input2 = PdfImageDecoder.DecodeImage(pdfCosStream, true);
								PdfCosStream value = ConvertImageToGray(input2);
								if (value != null)
								{
									// Replacing the resource entry rather than the operator means
									// every later operator that names this image also paints the
									// gray copy.
									pdfCosDictionary2[pdfDisplayImageXObjectOperator.ImageID] = value;
								}
							}
						}
					}
				}
			}
		}
		output.Add(input);
	}

	private PdfCosStream ConvertImageToGray(PdfVisualImage image)
	{
		PdfCosStream result = null;
		// RGB samples are reduced to gray with the weights 0.21, 0.72 and 0.07, which sum to 1 so
		// the result stays in byte range: white (255,255,255) gives 255.5, truncated to 255; red
		// (255,0,0) gives 54.05, so 54.
		if (image.ColorSpace.Type == PdfColorSpaceType.Rgb || image.ColorSpace.Type == PdfColorSpaceType.CalRgb)
		{
			result = ConvertRgbImage(image);
		}
		else if (image.ColorSpace.Type == PdfColorSpaceType.CalGray)
		{
			// Gray samples are already single-component, so the decoded data is only re-compressed
			// and relabelled as DeviceGray, keeping the original BitsPerComponent.
			result = new PdfCosStream(image.Dictionary.Items)
			{
				[PdfNames.Filter] = PdfNames.FlateDecode,
				[PdfNames.ColorSpace] = PdfNames.DeviceGray,
				InternalStream = LineType.FlateEncode(image.ImageStream)
			};
		}
		else if (image.ColorSpace.Type == PdfColorSpaceType.Indexed)
		{
			result = ConvertIndexedImage(image);
		}
		else
		{
			result = ConvertOtherImage(image);
		}
		return result;
	}

	private PdfCosStream ConvertRgbImage(PdfVisualImage image)
	{
		PdfBlockStream pdfBlockStream = new PdfBlockStream();
		if (image.BitsPerComponent == 8)
		{
			byte[] array = new byte[3];
			// Reading stops at the first incomplete triple, so trailing bytes that do not make a
			// full pixel are dropped.
			while (image.ImageStream.Read(array, 0, 3) == 3)
			{
				byte value = (byte)(0.21 * (double)(int)array[0] + 0.72 * (double)(int)array[1] + 0.07 * (double)(int)array[2] + 0.5);
				pdfBlockStream.WriteByte(value);
			}
		}
		else if (image.BitsPerComponent == 4)
		{
			bool flag = true;
			byte b = 0;
			byte b2 = 0;
			byte b3 = 0;
			byte b4 = 0;
			for (int i = 0; i < image.Height; i++)
			{
				// Resetting the flag on each row makes every row start on a pixel pair: the first
				// pixel of a pair reads two bytes and the second reads one, so two pixels consume
				// three bytes.
				flag = true;
				for (int j = 0; j < image.Width; j++)
				{
					if (flag)
					{
						byte b5 = (byte)image.ImageStream.ReadByte();
						b = (byte)image.ImageStream.ReadByte();
						b2 = (byte)(b5 | 0xF);
						b3 = (byte)((b5 << 4) | 0xF);
						b4 = (byte)(b | 0xF);
					}
					else
					{
						byte b6 = (byte)image.ImageStream.ReadByte();
						b2 = (byte)((b << 4) | 0xF);
						b3 = (byte)(b6 | 0xF);
						b4 = (byte)((b6 << 4) | 0xF);
					}
					byte value = (byte)(0.21 * (double)(int)b2 + 0.72 * (double)(int)b3 + 0.07 * (double)(int)b4 + 0.5);
					pdfBlockStream.WriteByte(value);
					flag = !flag;
				}
			}
		}
		else
		{
			return null;
		}
		// Rewinding is needed so FlateEncode reads the gray bytes from the start.
		pdfBlockStream.Position = 0L;
		return new PdfCosStream(image.Dictionary.Items)
		{
			[PdfNames.Filter] = PdfNames.FlateDecode,
			[PdfNames.ColorSpace] = PdfNames.DeviceGray,
			[PdfNames.BitsPerComponent] = new PdfCosNumber(8.0),
			InternalStream = LineType.FlateEncode(pdfBlockStream)
		};
	}

	private PdfCosStream ConvertIndexedImage(PdfVisualImage image)
	{
		(image.ColorSpace as PdfIndexedColorSpace).Init();
		byte[] rgbColorTable = (image.ColorSpace as PdfIndexedColorSpace).RgbColorTable;
		// Only the palette is converted; pixel indices stay valid, so the index data is re-encoded
		// untouched. A table length that is not a multiple of three drops the trailing bytes.
		byte[] array = new byte[rgbColorTable.Length / 3];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (byte)(0.21 * (double)(int)rgbColorTable[3 * i] + 0.72 * (double)(int)rgbColorTable[3 * i + 1] + 0.07 * (double)(int)rgbColorTable[3 * i + 2] + 0.5);
		}
		PdfIndexedColorSpace pdfIndexedColorSpace = new PdfIndexedColorSpace();
		pdfIndexedColorSpace.BaseColorSpace = new PdfGrayColorSpace();
		pdfIndexedColorSpace.ColorCount = array.Length;
		pdfIndexedColorSpace.ColorTable = array;
		return new PdfCosStream(image.Dictionary.Items)
		{
			[PdfNames.Filter] = PdfNames.FlateDecode,
			[PdfNames.ColorSpace] = pdfIndexedColorSpace.CosColorSpace,
			InternalStream = LineType.FlateEncode(image.ImageStream)
		};
	}

	private PdfCosStream ConvertOtherImage(PdfVisualImage image)
	{
		PdfBlockStream pdfBlockStream = new PdfBlockStream();
		int colorComponentCount = image.ColorSpace.ColorComponentCount;
		if (image.BitsPerComponent == 8)
		{
			double[] array = new double[colorComponentCount];
			// Each pixel's components are scaled to 0..1, converted by the color space to RGB
			// bytes in workBuffer, then weighted like the RGB case; only 8-bit images are handled.
			while (image.ImageStream.Read(workBuffer, 0, colorComponentCount) == colorComponentCount)
			{
				for (int i = 0; i < colorComponentCount; i++)
				{
					array[i] = (double)(int)workBuffer[i] / 255.0;
				}
				image.ColorSpace.ConvertToRgb(array, 0, workBuffer, 0);
				byte value = (byte)(0.21 * (double)(int)workBuffer[0] + 0.72 * (double)(int)workBuffer[1] + 0.07 * (double)(int)workBuffer[2] + 0.5);
				pdfBlockStream.WriteByte(value);
			}
		}
		else
		{
			return null;
		}
		pdfBlockStream.Position = 0L;
		return new PdfCosStream(image.Dictionary.Items)
		{
			[PdfNames.Filter] = PdfNames.FlateDecode,
			[PdfNames.ColorSpace] = PdfNames.DeviceGray,
			[PdfNames.BitsPerComponent] = new PdfCosNumber(8.0),
			InternalStream = LineType.FlateEncode(pdfBlockStream)
		};
	}
}
