/*
 * Builds and maintains a PDF redaction annotation. The constructors either fill a new dictionary
 * or read an existing one, and the color, border, rectangle and overlay properties read and write
 * its IC, C, BS and RO entries. Most setters call CreateNormalAppearance, which rebuilds the whole
 * AP dictionary from the current values. The normal state gets a border rectangle, and the
 * rollover and down states share one overlay stream from BuildOverlayAppearanceStream. Both
 * streams take their bounding box from Rectangle, swap width and height at quarter-turn rotations,
 * and are Flate-compressed before they are stored.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	///     Represents a redaction annotation.
	/// </summary>
	public class PdfRedactionAnnotation : PdfMarkupAnnotation
	{
		/// <summary>
		/// Form drawn as the overlay in BuildOverlayAppearanceStream. It is loaded from the RO
		/// stream or set through OverlayAppearance, and stays null when neither exists.
		/// </summary>
		PdfFormXObject internalAppearance;

        /// <summary>
        ///     Initializes a new instance of the PdfRedactionAnnotation class.
        /// </summary>
        public PdfRedactionAnnotation()
        {
            // Seeds a minimal dictionary: a 1 by 1 rectangle at the origin, and three-component
            // zero arrays for C and IC, so BorderColor and OverlayInteriorColor both start as RGB
            // black.
            ViewProcess[PdfNames.Subtype] = PdfNames.Redact;
            ViewProcess[PdfNames.Rect] = new PdfCosArray(new[] {0.0, 0.0, 1.0, 1.0});
            ViewProcess[PdfNames.C] = new PdfCosArray(new double[3]);
            ViewProcess[PdfNames.IC] = new PdfCosArray(new double[3]);

            annotationType = PdfAnnotationType.Redaction;

            // Runs last because it reads Rectangle, the colors and BorderWidth from the entries
            // set above.
            CreateNormalAppearance();
        }

        /// <summary>
        /// Wraps an existing dictionary without rebuilding appearances; the stored AP stays until a
        /// setter triggers CreateNormalAppearance.
        /// </summary>
        internal PdfRedactionAnnotation(PdfCosDictionary dictionary)
            : base(dictionary)
        {
            annotationType = PdfAnnotationType.Redaction;

            // Only a stream under RO is taken as the overlay; any other value leaves
            // internalAppearance null.
            if (dictionary[PdfNames.RO] is PdfCosStream roCos)
            {
                internalAppearance = new PdfFormXObject(roCos);
            }
        }

        /// <summary>
        /// Gets or sets the interior color of the redaction overlay.
        /// </summary>
        public PdfRgbColor OverlayInteriorColor
        {
            get
            {
                PdfRgbColor tValue = null;

                if (ViewProcess[PdfNames.IC] is PdfCosArray icArray)
                {
                    // Components are scaled from 0–1 to bytes with rounding: 0.5 gives 255*0.5+0.5
                    // = 128.0, which casts to 128.
                    var components = icArray.ToDoubleArray();

                    // One component is treated as gray and copied to all three channels, and four
                    // components use only the first three. Any other count yields null.
                    switch (components.Length)
                    {
                        case 1:
                            tValue = new PdfRgbColor((byte) (255 * components[0] + 0.5),
                                (byte) (255 * components[0] + 0.5), (byte) (255 * components[0] + 0.5));
                            break;
                        case 3:
                        case 4:
                            tValue = new PdfRgbColor((byte) (255 * components[0] + 0.5),
                                (byte) (255 * components[1] + 0.5), (byte) (255 * components[2] + 0.5));
                            break;
                    }
                }

                return tValue;
            }
            set
            {
                // The getter builds a new color on every call, so this check skips only when both
                // sides are null. Any non-null value is always written and triggers a rebuild.
                if (!ReferenceEquals(OverlayInteriorColor, value))
                {
                    if (value != null)
                    {
                        var components = value.Components;
                        ViewProcess[PdfNames.IC] = new PdfCosArray(components);
                    }
                    else
                    {
                        // With IC cleared the getter returns null, so BuildOverlayAppearanceStream
                        // writes the rectangle with no paint operator.
                        ViewProcess[PdfNames.IC] = null;
                    }

                    CreateNormalAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the border color for the redaction annotation.
        /// </summary>
        public PdfColor BorderColor
        {
            get
            {
                PdfColor tValue = null;

                if (ViewProcess[PdfNames.C] is PdfCosArray cArray)
                {
                    var components = cArray.ToDoubleArray();

                    // Unlike the interior color, the component count picks the color space here: 1
                    // gives gray, 3 gives RGB with byte rounding, 4 gives CMYK, and any other
                    // count gives null.
                    switch (components.Length)
                    {
                        case 1:
                            tValue = new PdfGrayColor(components[0]);
                            break;
                        case 3:
                            tValue = new PdfRgbColor((byte) (255 * components[0] + 0.5),
                                (byte) (255 * components[1] + 0.5), (byte) (255 * components[2] + 0.5));
                            break;
                        case 4:
                            tValue = new PdfCmykColor(components[0], components[1], components[2], components[3]);
                            break;
                    }
                }

                return tValue;
            }
            set
            {
                if (value != null)
                {
                    // Only gray, RGB and CMYK are accepted, because the C array stores just the
                    // raw components. Any other space throws before anything is written.
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray &&
                        value.ColorSpace.Type != PdfColorSpaceType.Rgb &&
                        value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("BorderColor",
                            "BorderColor must be Gray, RGB or CMYK.");
                    }

                    var components = value.Components;
                    ViewProcess[PdfNames.C] = new PdfCosArray(components);
                }
                else
                {
                    ViewProcess[PdfNames.C] = null;
                }

                // Rebuilds even when the value is unchanged or null.
                CreateNormalAppearance();
            }
        }

        /// <summary>
        /// Gets or sets the border width for the redaction annotation.
        /// </summary>
        public double BorderWidth
        {
            get
            {
                // Defaults to 1 when BS is missing or holds no /W.
                var tValue = 1d;

                if (ViewProcess[PdfNames.BS] is PdfCosDictionary bsDict)
                {
                    tValue = bsDict.GetKeyValueAsNumber("/W", 1);
                }

                return tValue;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BorderWidth");
                }

                // An equal width skips both the dictionary write and the appearance rebuild.
                if (value != BorderWidth)
                {
                    // Creates BS on first use, so later reads of /W find the stored width.
                    if (!(ViewProcess[PdfNames.BS] is PdfCosDictionary bsDict))
                    {
                        bsDict = new PdfCosDictionary();
                        ViewProcess[PdfNames.BS] = bsDict;
                        bsDict[PdfNames.S] = PdfNames.S;
                    }

                    bsDict[PdfNames.W] = new PdfCosNumber(value);

                    CreateNormalAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the overlay appearance for the redaction annotation.
        /// </summary>
        public PdfFormXObject OverlayAppearance
        {
            get
            {
                return internalAppearance;
            }
            set
            {
                // Only RO is updated here. The R and D streams embed this form the next time
                // CreateNormalAppearance runs.
                internalAppearance = value;

                if (internalAppearance != null)
                {
                    ViewProcess[PdfNames.RO] = internalAppearance.ContentStreamContainer;
                }
                else
                {
                    ViewProcess[PdfNames.RO] = null;
                }
            }
        }

        /// <summary>
        /// Overridden so that moving or resizing the annotation rebuilds both appearance streams at
        /// the new size.
        /// </summary>
        internal override PdfStandardRectangle Rectangle
        {
            get
            {
                return base.Rectangle;
            }
            set
            {
                base.Rectangle = value;
                CreateNormalAppearance();
            }
        }

        /// <summary>
        /// Rebuilds N, R and D from scratch on each call and replaces the previous AP dictionary.
        /// </summary>
        internal override void CreateNormalAppearance()
        {
            var appearanceStream = new PdfCosStream();
            appearanceStream[PdfNames.Type] = PdfNames.XObject;
            appearanceStream[PdfNames.Subtype] = PdfNames.Form;
            appearanceStream[PdfNames.FormType] = new PdfCosNumber(1);

            var procSets = new PdfCosArray();
            procSets.Add(PdfNames.PDF);

            var resources = new PdfCosDictionary();
            resources[PdfNames.ProcSet] = procSets;

            var actionString = "";

            // Transparency is added only when 0 <= Opacity < 1. An ExtGState named /Opacity sets
            // both stroke (CA) and fill (ca) alpha, and the content starts with "/Opacity gs". At
            // 1.0 or outside that range no state is written.
            if (Opacity < 1.0 && Opacity >= 0.0)
            {
                var restrictGraphicsDict = new PdfCosDictionaryContainer();
                restrictGraphicsDict[PdfNames.Type] = PdfNames.ExtGState;
                restrictGraphicsDict[PdfNames.CA] = new PdfCosNumber(Opacity);
                restrictGraphicsDict[PdfNames.ca] = new PdfCosNumber(Opacity);

                var extGStateDict = new PdfCosDictionary();
                extGStateDict["/Opacity"] = restrictGraphicsDict;

                resources[PdfNames.ExtGState] = extGStateDict;

                actionString = "/Opacity gs\r\n";
            }

            appearanceStream[PdfNames.Resources] = resources;

            var grid = Rectangle;

            var width = grid.Width;
            var height = grid.Height;

            var rotation = Rotation;

            // Quarter-turn rotations swap the box sides: a 100 by 50 rectangle at rotation 90 gets
            // a BBox of 0 0 50 100. The Matrix comes from ActionSet.GetRotationMatrix for that box
            // and rotation.
            if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
            {
                width = grid.Height;
                height = grid.Width;
            }

            var bbox = new[] {0.0, 0.0, width, height};
            appearanceStream[PdfNames.BBox] = new PdfCosArray(bbox);

            var matrix = ActionSet.GetRotationMatrix(bbox, rotation);
            appearanceStream[PdfNames.Matrix] = new PdfCosArray(matrix);

            appearanceStream.InternalStream = new PdfBlockStream();

            PluginSite.WriteString(appearanceStream.InternalStream, actionString);

            var borderWidth = BorderWidth;
            // Path-painting operators indexed by mode: 0 ends the path with no operator, 1 fills,
            // 2 strokes, 3 fills and strokes. This stream uses only 0 or 2.
            var modes = new[] {"", "f", "S", "B"};

            var mode = 0;
            // The border is stroked only when it has both a color and a positive width; otherwise
            // the rectangle is written unpainted. CopyComponents fills doubleBuffer and returns
            // how many components to write.
            if (BorderColor != null && borderWidth > 0)
            {
                var count = BorderColor.CopyComponents(doubleBuffer, 0);
                PluginSite.WriteDeviceColor(appearanceStream.InternalStream, doubleBuffer, 0, count, true);
                mode = 2;
            }

            if (borderWidth > 0)
            {
                PluginSite.WriteReals(appearanceStream.InternalStream, new[] {borderWidth});
                PluginSite.WriteString(appearanceStream.InternalStream, "w\n");
            }

            // Insetting by half the border width keeps the stroke inside the BBox: width 100,
            // height 50 and border 2 give "1 1 98 48 re".
            PluginSite.WriteReals(appearanceStream.InternalStream, new[]
            {
                borderWidth / 2.0, borderWidth / 2.0, width - borderWidth, height - borderWidth
            });

            PluginSite.WriteString(appearanceStream.InternalStream, "re\n");
            PluginSite.WriteString(appearanceStream.InternalStream, $"{modes[mode]}\n");

            // The content is compressed and Filter is set to match, so readers decode it as Flate.
            appearanceStream.InternalStream = LineType.FlateEncode(appearanceStream.InternalStream);
            appearanceStream[PdfNames.Filter] = PdfNames.FlateDecode;

            //create appearance states dictionary
            var appearanceStates = new PdfCosDictionary();

            //normal appearance
            appearanceStates[PdfNames.N] = appearanceStream;

            //rollover and down appearance are the overlay appearance
            var appearancePrint = BuildOverlayAppearanceStream();

            // R and D share one stream object built from the overlay settings, while N shows only
            // the border.
            appearanceStates[PdfNames.R] = appearancePrint;
            appearanceStates[PdfNames.D] = appearancePrint;

            ViewProcess[PdfNames.AP] = appearanceStates;

            // Keeps the appearance wrapper in step with the N stream just stored.
            appearance = new PdfAnnotationAppearance(appearanceStream);
        }

        /// <summary>
        /// Builds the overlay stream with the same BBox and Matrix rules as the normal appearance,
        /// but with no transparency and no border width.
        /// </summary>
        internal PdfCosStream BuildOverlayAppearanceStream()
        {
            var appearanceStream = new PdfCosStream();
            appearanceStream[PdfNames.Type] = PdfNames.XObject;
            appearanceStream[PdfNames.Subtype] = PdfNames.Form;
            appearanceStream[PdfNames.FormType] = new PdfCosNumber(1);

            var procSets = new PdfCosArray();
            procSets.Add(PdfNames.PDF);

            var resources = new PdfCosDictionary();
            resources[PdfNames.ProcSet] = procSets;

            appearanceStream[PdfNames.Resources] = resources;

            var grid = Rectangle;

            var width = grid.Width;
            var height = grid.Height;

            var rotation = Rotation;

            if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
            {
                width = grid.Height;
                height = grid.Width;
            }

            var bbox = new[] {0.0, 0.0, width, height};
            appearanceStream[PdfNames.BBox] = new PdfCosArray(bbox);

            var matrix = ActionSet.GetRotationMatrix(bbox, rotation);
            appearanceStream[PdfNames.Matrix] = new PdfCosArray(matrix);

            appearanceStream.InternalStream = new PdfBlockStream();

            //overlay
            if (internalAppearance != null)
            {

                // The overlay form is registered as /OverlayAppearance and drawn after a
                // scale-only cm that stretches its own Width and Height to the box. A 200 by 100
                // form in a 100 by 50 box gets "0.5 0 0 0.5 0 0 cm".
                var xObjectDict = new PdfCosDictionary();
                resources[PdfNames.XObject] = xObjectDict;
                xObjectDict["/OverlayAppearance"] = internalAppearance.ContentStreamContainer;

                PluginSite.WriteReals(appearanceStream.InternalStream, new[]
                    {width / internalAppearance.Width,0, 0, height / internalAppearance.Height,0, 0});

                PluginSite.WriteString(appearanceStream.InternalStream, " cm\n/OverlayAppearance Do");

            }
            else
            {
                // With zero border the rectangle covers the full box, 0 0 width height. It is
                // filled with the interior color when one is set (mode 1) and left unpainted
                // otherwise (mode 0).
                var borderWidth = 0.0; //always 0
                var modes = new[] { "", "f", "S", "B" };

                var mode = 0;
                if (OverlayInteriorColor != null)
                {
                    var count = OverlayInteriorColor.CopyComponents(doubleBuffer, 0);
                    PluginSite.WriteDeviceColor(appearanceStream.InternalStream, doubleBuffer, 0, count, false);
                    mode++;
                }

                PluginSite.WriteReals(appearanceStream.InternalStream, new[]
                {
                borderWidth / 2.0, borderWidth / 2.0, width - borderWidth, height - borderWidth
            });
                PluginSite.WriteString(appearanceStream.InternalStream, "re\n");
                PluginSite.WriteString(appearanceStream.InternalStream, $"{modes[mode]}\n");

            }

            appearanceStream.InternalStream = LineType.FlateEncode(appearanceStream.InternalStream);
            appearanceStream[PdfNames.Filter] = PdfNames.FlateDecode;

            return appearanceStream;
        }

    }
}
