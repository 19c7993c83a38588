/*
 * Keeps an ink annotation's freehand strokes in the annotation dictionary: the InkList entry holds
 * one flat array of x,y numbers per stroke, C holds the color and BS/W holds the line width. The
 * Points getter turns stored standard coordinates into visual ones through the page when there is
 * one. The Points setter needs a page, converts each point back, rebuilds InkList and recomputes
 * Rect with a 25-unit margin. The Points and InkColor setters, and the InkWidth setter when the
 * width changes, all call CreateNormalAppearance. That method regenerates a compressed form
 * XObject that strokes every path relative to Rect's lower-left corner and stores it as the normal
 * appearance.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents a PDF ink annotation object.
	/// </summary>
	public class PdfInkAnnotation : PdfMarkupAnnotation
    {
		/// <summary>
		/// Initializes a new instance of the PdfInkAnnotation class.
		/// </summary>
		public PdfInkAnnotation()
            : base()
		{
            // Seeds a new dictionary with an empty InkList, a placeholder 0,0,1,1 rectangle and a
            // three-component C of 1,0,0, which the InkColor getter reads back as RGB 255,0,0.
            ViewProcess[PdfNames.Subtype] = PdfNames.Ink;
            ViewProcess[PdfNames.InkList] = new PdfCosArray();
            ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            ViewProcess[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });
            annotationType = PdfAnnotationType.Ink;
		}

        /// <summary>
        /// Initializes a new instance of the PdfInkAnnotation class.
        /// </summary>
        /// <param name="propStoreID">Default properties for the annotation.</param>
        internal PdfInkAnnotation(PdfCosDictionary propStoreID)
            : base(propStoreID)
        {
            // Wraps an existing dictionary and adds no entries, so InkList, C or BS may be missing
            // and the getters then fall back to null or their defaults.
            annotationType = PdfAnnotationType.Ink;
        }

		/// <summary>
		/// Gets or sets an array of points that represent the ink annotation.
		/// </summary>
		public PdfPoint[][] Points
		{
			get
			{
                PdfPoint[][] points = null;
                // The getter returns null, not an empty array, when InkList is missing, is not an
                // array or has no strokes.
                PdfCosArray inkList = ViewProcess[PdfNames.InkList] as PdfCosArray;
                if (inkList != null)
                {
                    if (inkList.Length > 0)
                    {
                        points = new PdfPoint[inkList.Length][];
                        for (int i = 0; i < points.Length; i++)
                        {
                            // A stroke entry that is not an array leaves a null slot at that index
                            // in the result.
                            PdfCosArray ink = inkList[i] as PdfCosArray;
                            if (ink != null)
                            {
                                // Integer division drops a trailing unpaired number, so a stroke
                                // of 5 numbers yields 2 points.
                                points[i] = new PdfPoint[ink.Length / 2];
                                for (int j = 0; j < points[i].Length; j++)
                                {
                                    double x = ink.GetElementAsNumber(2 * j);
                                    double y = ink.GetElementAsNumber((2 * j) + 1);
                                    // Without a page the raw stored standard coordinates are
                                    // returned without conversion.
                                    if (Page != null)
                                    {
                                        points[i][j] = ServerProvider.ConvertStandardPointToVisualPoint(new PdfPoint(x, y), Page);
                                    }
                                    else
                                    {
                                        points[i][j] = new PdfPoint(x, y);
                                    }
                                }
                            }
                        }
                    }
                }
                return points;
			}
			set
			{
                // A page is required because each incoming point is converted with
                // ConvertVisualPointToStandardPoint against it.
                if (Page == null)
                {
                    throw new ArgumentException("You must add the annotation to a page before setting the Points property.");
                }
                if (value == null)
                {
                    // Clearing removes InkList but leaves Rect as it was; the appearance is still
                    // rebuilt, so it then draws no strokes.
                    ViewProcess[PdfNames.InkList] = null;
                    CreateNormalAppearance();
                    return;
                }
                // Sentinel bounds that the first non-null point replaces; hasValue records whether
                // any point was seen at all.
                double left = 999999;
                double bottom = 999999;
                double right = -999999;
                double top = -999999;
                bool hasValue = false;
                PdfCosArray newInArray = new PdfCosArray();
                // The old InkList is replaced before the loop, so previous strokes are discarded
                // even if every new stroke turns out to be empty.
                ViewProcess[PdfNames.InkList] = newInArray;
                for (int i = 0; i < value.Length; i++)
                {
                    // Null or empty strokes are skipped entirely, so stroke indices read back by
                    // the getter can shift relative to the input array.
                    if ((value[i] != null) && (value[i].Length > 0))
                    {
                        PdfCosArray newCosPoints = new PdfCosArray();
                        for (int j = 0; j < value[i].Length; j++)
                        {
                            // Null points are skipped; a stroke whose points are all null is still
                            // added as an empty array.
                            if (value[i][j] != null)
                            {
                                PdfPoint point = ServerProvider.ConvertVisualPointToStandardPoint(value[i][j], Page);
                                newCosPoints.Add(new PdfCosNumber(point.X));
                                newCosPoints.Add(new PdfCosNumber(point.Y));
                                if (point.X < left)
                                {
                                    left = point.X;
                                }
                                if (point.X > right)
                                {
                                    right = point.X;
                                }
                                if (point.Y < bottom)
                                {
                                    bottom = point.Y;
                                }
                                if (point.Y > top)
                                {
                                    top = point.Y;
                                }
                                hasValue = true;
                            }
                        }
                        newInArray.Add(newCosPoints);
                    }
                }
                // Rect changes only when at least one point was stored. For example, points
                // (100,200) and (150,260) give a Rect of 75,175,175,285.
                if (hasValue == true)
                {
                    ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { left - 25, bottom - 25, right + 25, top + 25 });
                }
                CreateNormalAppearance();
			}
		}

		/// <summary>
		/// Gets or sets the color of the ink to draw in the annotation. The color must be represented by an instance of the PdfGrayColor, PdfRgbColor or PdfCmykColor class.
		/// </summary>
		public PdfColor InkColor
		{
			get
			{
				PdfColor color = null;
				PdfCosArray cosArray = ViewProcess[PdfNames.C] as PdfCosArray;
				if (cosArray != null)
				{
					// The component count chooses the color space: 1 means gray, 3 means RGB and 4
					// means CMYK; any other count returns null.
					double[] value = cosArray.ToDoubleArray();
					switch (value.Length)
					{
						case 1:
							color = new PdfGrayColor(value[0]);
							break;
						case 3:
                            // Stored RGB components are reals from 0 to 1 and are scaled to bytes
                            // with rounding, so 0.5 becomes 127.5 + 0.5 = 128.
                            color = new PdfRgbColor((byte)((255.0 * value[0]) + 0.5), (byte)((255.0 * value[1]) + 0.5), (byte)((255.0 * value[2]) + 0.5));
                            break;
						case 4:
							color = new PdfCmykColor(value[0], value[1], value[2], value[3]);
							break;
					}
				}
				return color;
			}
			set
            {
                if (value != null)
                {
                    // Only gray, RGB and CMYK colors are accepted, matching the three component
                    // counts the getter can read back.
                    if ((value.ColorSpace.Type != PdfColorSpaceType.Gray) && (value.ColorSpace.Type != PdfColorSpaceType.Rgb) && (value.ColorSpace.Type != PdfColorSpaceType.Cmyk))
                    {
                        throw new ArgumentOutOfRangeException("InkColor", "InkColor must be Gray, RGB or CMYK.");
                    }
                    // The components are written as they are into C; a null color removes C, and
                    // the appearance then draws no strokes.
                    double[] buffer = value.Components;
                    ViewProcess[PdfNames.C] = new PdfCosArray(buffer);
                }
                else
                {
                    ViewProcess[PdfNames.C] = null;
                }
                CreateNormalAppearance();
			}
		}

		/// <summary>
		/// Gets or sets the ink width of the annotation.
		/// </summary>
		public double InkWidth
		{
			get
			{
                // Defaults to 1 when BS is missing or has no W entry.
                double width = 1;
                PdfCosDictionary cosDictionary = ViewProcess[PdfNames.BS] as PdfCosDictionary;
                if (cosDictionary != null)
                {
                    width = cosDictionary.GetKeyValueAsNumber("/W", 1);
                }
                return width;
			}
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BorderWidth");
                }
                // Assigning the current width is a no-op and does not rebuild the appearance.
                if (value != this.InkWidth)
                {
                    PdfCosDictionary borderStyle = ViewProcess[PdfNames.BS] as PdfCosDictionary;
                    if (borderStyle == null)
                    {
                        borderStyle = new PdfCosDictionary();
                        ViewProcess[PdfNames.BS] = borderStyle;
                        // A newly created border style dictionary gets S set to the name S, the
                        // solid style, before its width is written.
                        borderStyle[PdfNames.S] = PdfNames.S;
                    }
                    borderStyle[PdfNames.W] = new PdfCosNumber(value);
                    CreateNormalAppearance();
                }
			}
		}

		/// <summary>
		/// Gets or sets the visual rectangle of the annotation.
		/// </summary>
		public override PdfVisualRectangle VisualRectangle
		{
			get
			{
				return base.VisualRectangle;
			}
			set
			{
				// Rect is derived from the points by the Points setter, so a directly assigned
				// rectangle would be overwritten on the next points change.
				throw new InvalidOperationException("VisualRectangle property cannot be set for ink annotations, use the Points property instead.");
			}
		}

        /// <summary>
        /// Rebuilds the normal appearance from the current Opacity, Rectangle, Rotation, InkColor,
        /// InkWidth and InkList, so it must run after any of these change.
        /// </summary>
        internal override void CreateNormalAppearance()
        {
            // Create appearance stream
            PdfCosStream stream = new PdfCosStream();
            stream[PdfNames.Type] = PdfNames.XObject;
            stream[PdfNames.Subtype] = PdfNames.Form;
            stream[PdfNames.FormType] = new PdfCosNumber(1);

            // Resources used in the stream.
            PdfCosArray procSet = new PdfCosArray();
            procSet.Add(PdfNames.PDF);
            PdfCosDictionary resources = new PdfCosDictionary();
            resources[PdfNames.ProcSet] = procSet;
            string opacCommand = "";
            // An opacity from 0 up to but not including 1 adds an ExtGState resource named Opacity
            // that sets both the stroking (CA) and non-stroking (ca) alpha; a negative opacity
            // adds nothing.
            if (Opacity < 1)
            {
                if (Opacity >= 0)
                {
                    PdfCosDictionaryContainer gsDict = new PdfCosDictionaryContainer();
                    gsDict[PdfNames.Type] = PdfNames.ExtGState;
                    gsDict[PdfNames.CA] = new PdfCosNumber(Opacity);
                    gsDict[PdfNames.ca] = new PdfCosNumber(Opacity);
                    PdfCosDictionary extGStateDict = new PdfCosDictionary();
                    extGStateDict["/Opacity"] = gsDict;
                    resources[PdfNames.ExtGState] = extGStateDict;
                    opacCommand = "/Opacity gs\n";
                }
            }
            stream[PdfNames.Resources] = resources;

            // Stream content.
            stream.InternalStream = new PdfBlockStream();

            // When no opacity state is needed, an empty string is written here.
            PluginSite.WriteString(stream.InternalStream, opacCommand);

            PdfStandardRectangle innerRect = Rectangle;
            double width = innerRect.Width;
            double height = innerRect.Height;
            int rotation = Rotation;
            // For quarter turns the BBox width and height are swapped and a scaling cm is written.
            // For a 200x100 Rect, width becomes 100 and height 200, scaleX = 2 and scaleY = 0.5,
            // so the stream starts with 0.5 0 0 2 0 0 cm.
            if ((rotation == 90) || (rotation == -90) || (rotation == 270) || (rotation == -270))
            {
                width = innerRect.Height;
                height = innerRect.Width;
                double scaleX = innerRect.Width / width;
                double scaleY = innerRect.Height / height;
                PluginSite.WriteReals(stream.InternalStream, new double[] { scaleY, 0, 0, scaleX });
                PluginSite.WriteString(stream.InternalStream, "0 0 cm\n");
            }

            // Stream dimensions.
            double[] streamBox = new double[] { 0, 0, width, height };
            stream[PdfNames.BBox] = new PdfCosArray(streamBox);

            // Set correct orientation.
            double[] streamMatrix = ActionSet.GetRotationMatrix(streamBox, rotation);
            // The matrix derived from the box and the rotation is stored on the form so that the
            // box is oriented to match the annotation's rotation.
            stream[PdfNames.Matrix] = new PdfCosArray(streamMatrix);

            double borderWidth = InkWidth;
            // Strokes are drawn only when there is a color and a positive width; otherwise the
            // stream holds just the opacity and scaling setup.
            if ((InkColor != null) && (borderWidth > 0))
            {

                // Set ink color
                int length = InkColor.CopyComponents(doubleBuffer, 0);
                // The component count returned by CopyComponents sets how many values from the
                // shared buffer are written as the stroke color.
                PluginSite.WriteDeviceColor(stream.InternalStream, doubleBuffer, 0, length, true);
                // Set line width
                PluginSite.WriteReals(stream.InternalStream, new double[] { borderWidth });
                PluginSite.WriteString(stream.InternalStream, "w\n");

                PdfCosArray cosPath = ViewProcess[PdfNames.InkList] as PdfCosArray;
                if (cosPath != null)
                {
                    for (int i = 0; i < cosPath.Length; i++)
                    {
                        PdfCosArray path = cosPath[i] as PdfCosArray;
                        if (path != null)
                        {
                            if (path.Length > 0)
                            {
                                double[] points = path.ToDoubleArray();
                                if (points.Length > 1)
                                {
                                    // Move to first point.
                                    double x = points[0] - innerRect.LLX;
                                    // Subtracting Rect's lower-left corner moves points into form
                                    // space. With the 25-unit margin the setter adds, the leftmost
                                    // point lands at x = 25.
                                    double y = points[1] - innerRect.LLY;
                                    PluginSite.WriteReals(stream.InternalStream, new double[] { x, y });
                                    PluginSite.WriteString(stream.InternalStream, "m\n");
                                }
                                // Each following x,y pair extends the path with a line segment.
                                for (int j = 2; j < points.Length; j += 2)
                                {
                                    // Draw line to the next point.
                                    double x = points[j] - innerRect.LLX;
                                    double y = points[j + 1] - innerRect.LLY;
                                    PluginSite.WriteReals(stream.InternalStream, new double[] { x, y });
                                    PluginSite.WriteString(stream.InternalStream, "l\n");
                                }
                                // The path is stroked only when it has at least two points (4
                                // numbers); a single-point stroke gets a moveto and no S.
                                if (points.Length > 3)
                                {
                                    // Stroke path.
                                    PluginSite.WriteString(stream.InternalStream, "S\n");
                                }
                            }
                        }
                    }
                }
            }
            // The content is Flate-compressed, and Filter is set to match so that readers can
            // decode it.
            stream.InternalStream = LineType.FlateEncode(stream.InternalStream);
            stream[PdfNames.Filter] = PdfNames.FlateDecode;
            // Adds appearance to the annotation.
            PdfCosDictionary normalAp = new PdfCosDictionary();
            normalAp[PdfNames.N] = stream;
            // AP is replaced by a dictionary holding only N, which drops any other appearance
            // states, and the cached appearance object is refreshed from the same stream.
            ViewProcess[PdfNames.AP] = normalAp;
            // Update annotation appearance.
            this.appearance = new PdfAnnotationAppearance(stream);
        }
    }
}
