/*
 * Models a text markup annotation (highlight, squiggly, strikeout or underline) whose subtype,
 * rectangle, quad points and color live as keys in ViewProcess. The public constructor fills
 * defaults and then builds a normal appearance stream, while the internal constructor wraps an
 * existing dictionary and leaves its appearance as found. The TextMarkupType, Rectangle and
 * TextMarkupColor setters each end by calling CreateNormalAppearance, so the drawn form always
 * follows the last change. CreateNormalAppearance reads those three properties plus Opacity and
 * Rotation, draws the shape into a form XObject, compresses it and stores it under AP.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents a PDF <see cref="PdfTextMarkupAnnotation">text markup annotation</see>.
	/// </summary>
	public class PdfTextMarkupAnnotation : PdfMarkupAnnotation
	{
		/// <summary>
		/// Creates a new instance of the <see cref="PdfTextMarkupAnnotation">text markup  annotation</see>.
		/// </summary>
		public PdfTextMarkupAnnotation()
		{
			// Defaults are stored before CreateNormalAppearance runs because it reads the subtype,
			// rectangle and color back from ViewProcess: a highlight over a 1 by 1 box in RGB 1,
			// 1, 0.
			ViewProcess[PdfNames.Subtype] = PdfNames.Highlight;
			ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
			ViewProcess[PdfNames.C] = new PdfCosArray(new double[] { 1, 1, 0 });

			annotationType = PdfAnnotationType.TextMarkup;

			CreateNormalAppearance();
		}

		internal PdfTextMarkupAnnotation(PdfCosDictionary annotationDictionary) : base(annotationDictionary)
		{
			annotationType = PdfAnnotationType.TextMarkup;
		}

		/// <summary>
		/// Gets or sets type of text markup. Default is Highlight.
		/// </summary>
		public PdfTextMarkupAnnotationType TextMarkupType
		{
			get
			{
				PdfTextMarkupAnnotationType result = PdfTextMarkupAnnotationType.Highlight;
				// A missing Subtype yields an empty string, and any unrecognised subtype also
				// falls through, so both report Highlight.
				string type = ViewProcess.GetKeyValueAsString("/Subtype", "");

				if (type == "/Highlight")
				{
					result = PdfTextMarkupAnnotationType.Highlight;
				}
				else if (type == "/Squiggly")
				{
					result = PdfTextMarkupAnnotationType.Squiggly;
				}
				else if (type == "/StrikeOut")
				{
					result = PdfTextMarkupAnnotationType.StrikeOut;
				}
				else if (type == "/Underline")
				{
					result = PdfTextMarkupAnnotationType.Underline;
				}

				return result;
			}
			set
			{
				// Assigning the current type does nothing. Otherwise the enum member name becomes
				// the PDF name, e.g. Squiggly is written as "/Squiggly".
				if (value != TextMarkupType)
				{
					ViewProcess[PdfNames.Subtype] = new PdfCosName("/" + value.ToString());
					CreateNormalAppearance();
				}
			}
		}

		internal override PdfStandardRectangle Rectangle
		{
			get
			{
				return base.Rectangle;
			}
			set
			{
				base.Rectangle = value;
				// Quad points go in the order upper-left, upper-right, lower-left, lower-right.
				// For example, LLX 10, LLY 20, URX 110, URY 40 gives 10 40 110 40 10 20 110 20.
				ViewProcess[PdfNames.QuadPoints] = new PdfCosArray(new double[] { value.LLX, value.URY, value.URX, value.URY, value.LLX, value.LLY, value.URX, value.LLY });
				CreateNormalAppearance();
			}
		}

		/// <summary>
		/// Gets or sets color of markup. Default is RGB(255, 255, 0). Only Gray, Rgb, and Cmyk are supported. In case of other color spaces ArgumentOutOfRangeException will be thrown.
		/// </summary>
		public PdfColor TextMarkupColor
		{
			get
			{
				PdfColor color = null;

				PdfCosArray colorList = ViewProcess[PdfNames.C] as PdfCosArray;

				if (colorList != null)
				{
					double[] doubleArray = colorList.ToDoubleArray();

					// The array length picks the color space. Any length other than 1, 3 or 4
					// returns null, and nothing is then drawn.
					switch (doubleArray.Length)
					{
						case 1:
							color = new PdfGrayColor(doubleArray[0]);
							break;

						case 3:
							// Each component is scaled to 0–255 and rounded by adding 0.5 before
							// truncating, e.g. 0.5 becomes 128.
							color = new PdfRgbColor((byte)(255 * doubleArray[0] + 0.5), (byte)(255 * doubleArray[1] + 0.5), (byte)(255 * doubleArray[2] + 0.5));
							break;

						case 4:
							color = new PdfCmykColor(doubleArray[0], doubleArray[1], doubleArray[2], doubleArray[3]);
							break;
					}
				}

				return color;
			}
			set
			{
				if (value != null)
				{
					if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new System.ArgumentOutOfRangeException("TextMarkupColor", "TextMarkupColor must be Gray, RGB or CMYK.");
					}

					double[] doubleArray = value.Components;

					ViewProcess[PdfNames.C] = new PdfCosArray(doubleArray);
				}
				else
				{
					// With no color, the appearance is rebuilt with only the optional graphics
					// state and no shape.
					ViewProcess[PdfNames.C] = null;
				}

				CreateNormalAppearance();
			}
		}

		internal override void CreateNormalAppearance()
		{
			PdfCosStream formDictionary = new PdfCosStream();
			formDictionary[PdfNames.Type] = PdfNames.XObject;
			formDictionary[PdfNames.Subtype] = PdfNames.Form;
			formDictionary[PdfNames.FormType] = new PdfCosNumber(1.0);

			PdfCosArray procSet = new PdfCosArray();
			procSet.Add(PdfNames.PDF);

			PdfCosDictionary resources = new PdfCosDictionary();
			resources[PdfNames.ProcSet] = procSet;

			string drawCommand = "";

			// A highlight always uses the Multiply blend mode. Other types get a graphics state
			// only when Opacity lies in [0, 1), and that state carries both stroke and fill alpha.
			if (TextMarkupType == PdfTextMarkupAnnotationType.Highlight)
			{
				PdfCosDictionaryContainer extState = new PdfCosDictionaryContainer();
				extState[PdfNames.Type] = PdfNames.ExtGState;
				extState[PdfNames.BM] = PdfNames.Multiply;

				PdfCosDictionary extStates = new PdfCosDictionary();
				extStates["/MultiplyBlendMode"] = extState;

				resources[PdfNames.ExtGState] = extStates;

				// The operand of gs must match the key used in the ExtGState resource dictionary
				// just above it.
				drawCommand = "/MultiplyBlendMode gs\r\n";
			}
			else if (Opacity < 1 && Opacity >= 0)
			{
				PdfCosDictionaryContainer extState = new PdfCosDictionaryContainer();
				extState[PdfNames.Type] = PdfNames.ExtGState;
				extState[PdfNames.CA] = new PdfCosNumber(Opacity);
				extState[PdfNames.ca] = new PdfCosNumber(Opacity);
				extState[PdfNames.BM] = PdfNames.Multiply;

				PdfCosDictionary extStates = new PdfCosDictionary();
				extStates["/Opacity"] = extState;
				resources[PdfNames.ExtGState] = extStates;

				drawCommand = "/Opacity gs\r\n";
			}

			formDictionary[PdfNames.Resources] = resources;

			PdfStandardRectangle netRect = Rectangle;

			double width = netRect.Width;
			double height = netRect.Height;

			int rotation = Rotation;

			// For quarter-turn rotations, width and height are swapped so the box matches the
			// rotated annotation, e.g. a 100 by 20 rectangle at 90 gets a BBox of 0 0 20 100.
			if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
			{
				width = netRect.Height;
				height = netRect.Width;
			}

			double[] rect = new double[] { 0, 0, width, height };

			formDictionary[PdfNames.BBox] = new PdfCosArray(rect);

			double[] matrix = ActionSet.GetRotationMatrix(rect, rotation);

			formDictionary[PdfNames.Matrix] = new PdfCosArray(matrix);

			formDictionary.InternalStream = new PdfBlockStream();

			PluginSite.WriteString(formDictionary.InternalStream, drawCommand);

			PdfColor borderColor = this.TextMarkupColor;
			if (borderColor != null)
			{
				// The component count tells WriteDeviceColor how many values in doubleBuffer to
				// use. Highlight passes false and fills, while the other three pass true and
				// stroke.
				int count = borderColor.CopyComponents(doubleBuffer, 0);

				switch (TextMarkupType)
				{
					case PdfTextMarkupAnnotationType.Highlight:
						PluginSite.WriteDeviceColor(formDictionary.InternalStream, doubleBuffer, 0, count, false);
						PluginSite.WriteString(formDictionary.InternalStream, "0 0 ");
						PluginSite.WriteReals(formDictionary.InternalStream, new double[] { width, height });
						PluginSite.WriteString(formDictionary.InternalStream, "re f");
						break;

					case PdfTextMarkupAnnotationType.Underline:
						PluginSite.WriteString(formDictionary.InternalStream, "1 w ");
						PluginSite.WriteDeviceColor(formDictionary.InternalStream, doubleBuffer, 0, count, true);
						// The 1-unit underline is centred at y 0.5, so the stroke lies inside the
						// bottom of the box.
						PluginSite.WriteString(formDictionary.InternalStream, "0 0.5 m ");
						PluginSite.WriteReals(formDictionary.InternalStream, new double[] { width });
						PluginSite.WriteString(formDictionary.InternalStream, "0.5 l S");
						break;

					case PdfTextMarkupAnnotationType.StrikeOut:
						PluginSite.WriteDeviceColor(formDictionary.InternalStream, doubleBuffer, 0, count, true);
						PluginSite.WriteString(formDictionary.InternalStream, "0 ");
						// The strikeout line runs across the box at half its height.
						PluginSite.WriteReals(formDictionary.InternalStream, new double[] { height / 2 });
						PluginSite.WriteString(formDictionary.InternalStream, "m ");
						PluginSite.WriteReals(formDictionary.InternalStream, new double[] { width, height / 2 });
						PluginSite.WriteString(formDictionary.InternalStream, " l S");
						break;

					case PdfTextMarkupAnnotationType.Squiggly:
						PluginSite.WriteDeviceColor(formDictionary.InternalStream, doubleBuffer, 0, count, true);

						PluginSite.WriteString(formDictionary.InternalStream, "0 0 m ");

						bool up = true;

						double line = 2;
						// The squiggle is a zigzag in steps of 2 between y 0 and y 2 that stops
						// before width. For width 7, the points are (2,2), (4,0), (6,2).
						for (double i = line; i < width; i += line)
						{
							PluginSite.WriteReals(formDictionary.InternalStream, new double[] { i, up ? line : 0 });
							PluginSite.WriteString(formDictionary.InternalStream, "l ");

							up = !up;
						}

						PluginSite.WriteString(formDictionary.InternalStream, "S");

						break;
				}
			}

			// Compression happens only after every operator has been written, and the Filter entry
			// tells readers to inflate the stream.
			formDictionary.InternalStream = LineType.FlateEncode(formDictionary.InternalStream);
			formDictionary[PdfNames.Filter] = PdfNames.FlateDecode;

			PdfCosDictionary dictionary = new PdfCosDictionary();
			dictionary[PdfNames.N] = formDictionary;

			// The annotation's AP entry and the appearance field are replaced together, so they
			// both point to the same new form.
			ViewProcess[PdfNames.AP] = dictionary;
			appearance = new PdfAnnotationAppearance(formDictionary);
		}
	}
}
