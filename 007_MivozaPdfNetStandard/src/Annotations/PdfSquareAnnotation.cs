/*
 * Implements a rectangle annotation whose border color (/C), interior color (/IC), border width
 * (/BS /W) and rectangle drive a generated appearance. Each setter that changes one of these
 * values calls CreateNormalAppearance. That method builds a Form XObject drawing one rectangle,
 * optionally with an opacity graphics state, and compresses it with Flate. The method then
 * replaces /AP and the cached appearance object, so any property change discards an appearance
 * that was assigned earlier.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;
using System;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents a square or rectangle annotation that displays a rectangle on the page.
	/// </summary>
	public class PdfSquareAnnotation : PdfMarkupAnnotation
	{
		/// <summary>
		/// Initializes a new instance of the PdfSquareAnnotation class.
		/// </summary>
		public PdfSquareAnnotation() : base()
		{
			this.ViewProcess[PdfNames.Subtype] = PdfNames.Square;
			// New annotations start as a 1 by 1 rectangle with a red RGB border.
			this.ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
			this.ViewProcess[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });
			this.annotationType = PdfAnnotationType.Square;
			this.CreateNormalAppearance();
		}

		/// <summary>
		/// Loaded annotations keep their existing /AP until a property change regenerates it.
		/// </summary>
		internal PdfSquareAnnotation(PdfCosDictionary annotationDictionary) : base(annotationDictionary)
		{
			this.annotationType = PdfAnnotationType.Square;
		}

		/// <summary>
		/// Gets or sets the Interior color of the square or rectangle annotation.
		/// </summary>
		public PdfColor InteriorColor
		{
			get
			{
				PdfColor result = null;
				PdfCosArray colorArray = this.ViewProcess[PdfNames.IC] as PdfCosArray;
				if (colorArray != null)
				{
					double[] components = colorArray.ToDoubleArray();
					// The component count chooses gray (1), RGB (3) or CMYK (4). Any other length
					// returns null.
					switch (components.Length)
					{
					case 1:
						result = new PdfGrayColor(components[0]);
						break;
					case 3:
						result = new PdfRgbColor((byte)(255.0 * components[0] + 0.5), (byte)(255.0 * components[1] + 0.5), (byte)(255.0 * components[2] + 0.5));
						break;
					case 4:
						result = new PdfCmykColor(components[0], components[1], components[2], components[3]);
						break;
					}
				}
				return result;
			}
			set
			{
				// Nothing is written or regenerated when the current color compares equal to
				// value.
				if (this.InteriorColor != value)
				{
					if (value != null)
					{
						if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
						{
							throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
						}
						double[] components = value.Components;
						this.ViewProcess[PdfNames.IC] = new PdfCosArray(components);
					}
					else
					{
						// Null removes /IC, which leaves the rectangle unfilled in the regenerated
						// appearance.
						this.ViewProcess[PdfNames.IC] = null;
					}
					this.CreateNormalAppearance();
				}
			}
		}

		/// <summary>
		/// Gets or sets the Border color of the square or rectangle annotation.
		/// </summary>
		public PdfColor BorderColor
		{
			get
			{
				PdfColor result = null;
				PdfCosArray colorArray = this.ViewProcess[PdfNames.C] as PdfCosArray;
				if (colorArray != null)
				{
					double[] components = colorArray.ToDoubleArray();
					switch (components.Length)
					{
					case 1:
						result = new PdfGrayColor(components[0]);
						break;
					case 3:
						result = new PdfRgbColor((byte)(255.0 * components[0] + 0.5), (byte)(255.0 * components[1] + 0.5), (byte)(255.0 * components[2] + 0.5));
						break;
					case 4:
						result = new PdfCmykColor(components[0], components[1], components[2], components[3]);
						break;
					}
				}
				return result;
			}
			set
			{
				if (value != null)
				{
					if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
					}
					double[] components = value.Components;
					this.ViewProcess[PdfNames.C] = new PdfCosArray(components);
				}
				else
				{
					// Null removes /C. CreateNormalAppearance then skips stroking the border.
					this.ViewProcess[PdfNames.C] = null;
				}
				this.CreateNormalAppearance();
			}
		}

		/// <summary>
		/// Gets or sets the width in points of the square or rectangle annotation border line.
		/// </summary>
		public double BorderWidth
		{
			get
			{
				// The width is 1.0 when /BS or its /W entry is missing.
				double result = 1.0;
				PdfCosDictionary borderStyle = this.ViewProcess[PdfNames.BS] as PdfCosDictionary;
				if (borderStyle != null)
				{
					result = borderStyle.GetKeyValueAsNumber("/W", 1.0);
				}
				return result;
			}
			set
			{
				if (value < 0.0)
				{
					throw new ArgumentOutOfRangeException("BorderWidth");
				}
				// The appearance is rebuilt only when the width actually changes.
				if (value != this.BorderWidth)
				{
					PdfCosDictionary borderStyle = this.ViewProcess[PdfNames.BS] as PdfCosDictionary;
					if (borderStyle == null)
					{
						// A missing /BS dictionary is created, with its /S entry set, before the
						// width is stored.
						borderStyle = new PdfCosDictionary();
						this.ViewProcess[PdfNames.BS] = borderStyle;
						borderStyle[PdfNames.S] = PdfNames.S;
					}
					borderStyle[PdfNames.W] = new PdfCosNumber(value);
					this.CreateNormalAppearance();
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
				// The bounding box depends on the rectangle size, so the appearance is rebuilt
				// after every rectangle change.
				base.Rectangle = value;
				this.CreateNormalAppearance();
			}
		}

		internal override void CreateNormalAppearance()
		{
			PdfCosStream appearanceStream = new PdfCosStream();
			appearanceStream[PdfNames.Type] = PdfNames.XObject;
			appearanceStream[PdfNames.Subtype] = PdfNames.Form;
			appearanceStream[PdfNames.FormType] = new PdfCosNumber(1.0);
			PdfCosArray procSet = new PdfCosArray();
			procSet.Add(PdfNames.PDF);
			PdfCosDictionary resources = new PdfCosDictionary();
			resources[PdfNames.ProcSet] = procSet;
			string data = "";
			// An opacity in the range 0 to less than 1 adds an ExtGState resource named /Opacity,
			// with both stroke (CA) and fill (ca) alpha, and starts the content with "/Opacity
			// gs". An opacity of 1.0 or more adds nothing.
			if (this.Opacity < 1.0 && this.Opacity >= 0.0)
			{
				PdfCosDictionaryContainer opacityState = new PdfCosDictionaryContainer();
				opacityState[PdfNames.Type] = PdfNames.ExtGState;
				opacityState[PdfNames.CA] = new PdfCosNumber(this.Opacity);
				opacityState[PdfNames.ca] = new PdfCosNumber(this.Opacity);
				PdfCosDictionary graphicsStates = new PdfCosDictionary();
				graphicsStates["/Opacity"] = opacityState;
				resources[PdfNames.ExtGState] = graphicsStates;
				data = "/Opacity gs\r\n";
			}
			appearanceStream[PdfNames.Resources] = resources;
			PdfStandardRectangle sortNetwork = this.Rectangle;
			double width = sortNetwork.Width;
			double height = sortNetwork.Height;
			int rotation = this.Rotation;
			// For rotations of exactly ±90 or ±270, width and height are swapped so the box
			// matches the rotated page. Any other rotation keeps them as they are.
			if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
			{
				width = sortNetwork.Height;
				height = sortNetwork.Width;
			}
			double[] boundingBox = new double[] { 0.0, 0.0, width, height };
			appearanceStream[PdfNames.BBox] = new PdfCosArray(boundingBox);
			// The rotation matrix is derived from the box and the rotation and written as the
			// form's /Matrix.
			double[] matrix = ActionSet.GetRotationMatrix(boundingBox, rotation);
			appearanceStream[PdfNames.Matrix] = new PdfCosArray(matrix);
			appearanceStream.InternalStream = new PdfBlockStream();
			PluginSite.WriteString(appearanceStream.InternalStream, data);
			double borderWidth = this.BorderWidth;
			// The array is indexed by a flag sum: +2 when a border is stroked and +1 when there is
			// a fill. This gives 0 for no painting, 1 for fill ("f"), 2 for stroke ("S") and 3 for
			// fill plus stroke ("B").
			string[] paintOperators = new string[]
			{
				"",
				"f",
				"S",
				"B"
			};
			int operatorIndex = 0;
			// The border counts only when it has both a color and a positive width. Its color is
			// written with true and the interior color with false, matching the stroke and fill
			// operators chosen.
			if (this.BorderColor != null && borderWidth > 0.0)
			{
				int borderColorLength = this.BorderColor.CopyComponents(doubleBuffer, 0);
				PluginSite.WriteDeviceColor(appearanceStream.InternalStream, doubleBuffer, 0, borderColorLength, true);
				operatorIndex = 2;
			}
			if (this.InteriorColor != null)
			{
				int interiorColorLength = this.InteriorColor.CopyComponents(doubleBuffer, 0);
				PluginSite.WriteDeviceColor(appearanceStream.InternalStream, doubleBuffer, 0, interiorColorLength, false);
				operatorIndex++;
			}
			// A zero width writes no "w" operator.
			if (borderWidth > 0.0)
			{
				PluginSite.WriteReals(appearanceStream.InternalStream, new double[]
				{
					borderWidth
				});
				PluginSite.WriteString(appearanceStream.InternalStream, "w\n");
			}
			// The rectangle is inset by half the border width so the stroke stays inside the box.
			// For example, a 100 by 50 box with width 2 gives "1 1 98 48 re".
			PluginSite.WriteReals(appearanceStream.InternalStream, new double[]
			{
				borderWidth / 2.0,
				borderWidth / 2.0,
				width - borderWidth,
				height - borderWidth
			});
			PluginSite.WriteString(appearanceStream.InternalStream, "re\n");
			PluginSite.WriteString(appearanceStream.InternalStream, paintOperators[operatorIndex] + "\n");
			// The content is compressed once it is complete, and /Filter is set so readers can
			// decode it.
			appearanceStream.InternalStream = LineType.FlateEncode(appearanceStream.InternalStream);
			appearanceStream[PdfNames.Filter] = PdfNames.FlateDecode;
			PdfCosDictionary appearanceDictionary = new PdfCosDictionary();
			appearanceDictionary[PdfNames.N] = appearanceStream;
			this.ViewProcess[PdfNames.AP] = appearanceDictionary;
			// Replaces any earlier appearance, including one assigned through NormalAppearance.
			this.appearance = new PdfAnnotationAppearance(appearanceStream);
		}
	}
}
