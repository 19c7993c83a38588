/*
 * Wraps a PDF link annotation dictionary: it exposes the link's target as an action or a
 * destination, its highlight mode and its border. Whenever the border color, border width or
 * rectangle changes, it rebuilds the normal appearance stream. The loading constructor reads /A
 * and /Dest from an existing dictionary. The property setters keep the cached fields and the
 * dictionary entries in step. Assigning a non-null action clears the destination, and assigning a
 * non-null destination clears the action. CreateNormalAppearance draws the border into a
 * Flate-compressed Form XObject sized to the rectangle, adjusted for rotation, and stores it under
 * /AP /N.
 */
using System;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
    public class PdfLinkAnnotation : PdfAnnotation
    {
        private PdfAction action;
        private PdfDestination destination;

        /// <summary>
        /// A new link starts with the Link subtype, invert highlighting (/H /I) and a 1×1 rectangle
        /// at the origin, so a /Rect entry exists before a real one is assigned.
        /// </summary>
        public PdfLinkAnnotation()
        {
            ViewProcess[Core.PdfNames.Subtype] = Core.PdfNames.Link;
            ViewProcess[Core.PdfNames.H] = Core.PdfNames.I;
            ViewProcess[Core.PdfNames.Rect] = new PdfCosArray(new double[4] { 0, 0, 1, 1 });
            annotationType = PdfAnnotationType.Link;
        }

        /// <summary>
        /// Rebuilds the cached action and destination from the stored dictionary. If /Dest is
        /// absent or of any other COS type, the destination stays null.
        /// </summary>
        internal PdfLinkAnnotation(PdfCosDictionary annotationDictionary)
            : base(annotationDictionary)
        {
            PdfCosDictionary pdfCosDictionary = ViewProcess[Core.PdfNames.A] as PdfCosDictionary;
            if (pdfCosDictionary != null)
                action = PdfAction.CreateAction(pdfCosDictionary);
            // An explicit destination is an array whose first element selects the class. A number
            // is taken as a page index, and anything else as a direct page reference.
            PdfCosArray pdfCosArray = ViewProcess[Core.PdfNames.Dest] as PdfCosArray;
            if (pdfCosArray != null)
            {
                if (pdfCosArray[0] is PdfCosNumber)
                    destination = new PdfPageNumberDestination(pdfCosArray);
                else
                    destination = new PdfPageDirectDestination(pdfCosArray);
            }
            else
            {
                // A destination given as a string or a name becomes a named destination. It keeps
                // the raw COS object as NameObject.
                PdfCosString pdfCosString = ViewProcess[Core.PdfNames.Dest] as PdfCosString;
                if (pdfCosString != null)
                {
                    destination = new PdfNamedDestination();
                    (destination as PdfNamedDestination).NameObject = pdfCosString;
                }
                else
                {
                    PdfCosName pdfCosName = ViewProcess[Core.PdfNames.Dest] as PdfCosName;
                    if (pdfCosName != null)
                    {
                        destination = new PdfNamedDestination();
                        (destination as PdfNamedDestination).NameObject = pdfCosName;
                    }
                }
            }
            annotationType = PdfAnnotationType.Link;
        }

        public PdfAction Action
        {
            get
            {
                return action;
            }
            set
            {
                // Nothing is written when the same action is assigned again.
                if (action != value)
                {
                    action = value;
                    // A non-null action replaces the destination, both in /Dest and in the cached
                    // field. Setting null only removes /A and leaves any destination in place.
                    if (action != null)
                    {
                        ViewProcess[Core.PdfNames.A] = action.CosAction;
                        ViewProcess[Core.PdfNames.Dest] = null;
                        destination = null;
                    }
                    else
                        ViewProcess[Core.PdfNames.A] = null;
                }
            }
        }

        public PdfDestination Destination
        {
            get
            {
                return destination;
            }
            set
            {
                // This mirrors Action. A non-null destination writes its DestinationArray to /Dest
                // and drops /A and the cached action. Null removes only /Dest.
                if (destination != value)
                {
                    destination = value;
                    if (destination == null)
                        ViewProcess[Core.PdfNames.Dest] = null;
                    else
                    {
                        ViewProcess[Core.PdfNames.Dest] = destination.DestinationArray;
                        ViewProcess[Core.PdfNames.A] = null;
                        action = null;
                    }
                }
            }
        }

        /// <summary>
        /// Reads /H as a name. A missing or unrecognized value maps to None.
        /// </summary>
        public PdfLinkAnnotationHighlightStyle HighlightStyle
        {
            get
            {
                PdfLinkAnnotationHighlightStyle annotationHighlightStyle = PdfLinkAnnotationHighlightStyle.None;
                switch (ViewProcess.GetKeyValueAsString("/H", ""))
                {
                    case "/I":
                        annotationHighlightStyle = PdfLinkAnnotationHighlightStyle.Invert;
                        break;
                    case "/O":
                        annotationHighlightStyle = PdfLinkAnnotationHighlightStyle.Outline;
                        break;
                    case "/P":
                        annotationHighlightStyle = PdfLinkAnnotationHighlightStyle.Push;
                        break;
                }
                return annotationHighlightStyle;
            }
            // Writes "/" plus the first letter of the enum name. Invert gives /I, Outline gives
            // /O, Push gives /P and None gives /N.
            set
            {
                ViewProcess[Core.PdfNames.H] = new PdfCosName("/" + value.ToString().Substring(0, 1));
            }
        }

        /// <summary>
        /// The length of /C selects the color model: 1 gives gray, 3 gives RGB and 4 gives CMYK.
        /// Any other length, or a missing /C, returns null.
        /// </summary>
        public PdfColor BorderColor
        {
            get
            {
                PdfColor pdfColor = null;
                PdfCosArray pdfCosArray = ViewProcess[Core.PdfNames.C] as PdfCosArray;
                if (pdfCosArray != null)
                {
                    double[] numArray = pdfCosArray.ToDoubleArray();
                    switch (numArray.Length)
                    {
                        case 1:
                            pdfColor = new PdfGrayColor(numArray[0]);
                            break;
                        case 3:
                            // RGB components from 0 to 1 are scaled to bytes with rounding. For
                            // example, 0.5 becomes (byte)(127.5 + 0.5) = 128.
                            pdfColor = new PdfRgbColor((byte)(255.0 * numArray[0] + 0.5), (byte)(255.0 * numArray[1] + 0.5), (byte)(255.0 * numArray[2] + 0.5));
                            break;
                        case 4:
                            pdfColor = new PdfCmykColor(numArray[0], numArray[1], numArray[2], numArray[3]);
                            break;
                    }
                }
                return pdfColor;
            }
            // Only Gray, RGB and CMYK colors can be stored, and other color spaces throw. Null
            // removes /C. In both cases the appearance is regenerated.
            set
            {
                if (value != null)
                {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                        throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
                    double[] rebuildGroup = value.Components;
                    ViewProcess[Core.PdfNames.C] = new PdfCosArray(rebuildGroup);
                }
                else
                    ViewProcess[Core.PdfNames.C] = null;
                CreateNormalAppearance();
            }
        }

        /// <summary>
        /// Defaults to 1.0 when there is no /BS dictionary or it has no /W entry.
        /// </summary>
        public double BorderWidth
        {
            get
            {
                double num = 1.0;
                PdfCosDictionary pdfCosDictionary = ViewProcess[Core.PdfNames.BS] as PdfCosDictionary;
                if (pdfCosDictionary != null)
                    num = pdfCosDictionary.GetKeyValueAsNumber("/W", 1.0);
                return num;
            }
            set
            {
                // Negative widths throw. A width equal to the current one returns early, without
                // touching /BS or the appearance.
                if (value < 0.0)
                    throw new ArgumentOutOfRangeException("BorderWidth");
                if (value == BorderWidth)
                    return;
                PdfCosDictionary pdfCosDictionary = ViewProcess[Core.PdfNames.BS] as PdfCosDictionary;
                // A missing border style dictionary is created with style /S, which means solid in
                // PDF, before the width is written into it.
                if (pdfCosDictionary == null)
                {
                    pdfCosDictionary = new PdfCosDictionary();
                    ViewProcess[Core.PdfNames.BS] = pdfCosDictionary;
                    pdfCosDictionary[Core.PdfNames.S] = Core.PdfNames.S;
                }
                pdfCosDictionary[Core.PdfNames.W] = new PdfCosNumber(value);
                CreateNormalAppearance();
            }
        }

        /// <summary>
        /// Rebuilds the appearance after every rectangle change so the border matches the new size.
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
        /// Builds a fresh Form XObject with a PDF ProcSet and stores it as the only normal
        /// appearance. The new /AP dictionary holds only /N, so any other appearance entries are
        /// discarded.
        /// </summary>
        internal override void CreateNormalAppearance()
        {
            PdfCosStream pdfCosStream1 = new PdfCosStream();
            pdfCosStream1[Core.PdfNames.Type] = Core.PdfNames.XObject;
            pdfCosStream1[Core.PdfNames.Subtype] = Core.PdfNames.Form;
            pdfCosStream1[Core.PdfNames.FormType] = new PdfCosNumber(1.0);
            PdfCosArray pdfCosArray1 = new PdfCosArray();
            pdfCosArray1.Add(Core.PdfNames.PDF);
            PdfCosDictionary pdfCosDictionary1 = new PdfCosDictionary();
            pdfCosDictionary1[Core.PdfNames.ProcSet] = pdfCosArray1;
            pdfCosStream1[Core.PdfNames.Resources] = pdfCosDictionary1;
            PdfStandardRectangle sortNetwork = Rectangle;
            double width = sortNetwork.Width;
            double height = sortNetwork.Height;
            // For quarter-turn rotations the form's width and height are swapped. For example, a
            // 200×50 rectangle with Rotation 90 gets BBox [0 0 50 200].
            int rotation = Rotation;
            if (rotation == 90 || rotation == -90 || (rotation == 270 || rotation == -270))
            {
                width = sortNetwork.Height;
                height = sortNetwork.Width;
            }
            double[] numArray = new double[4] { 0.0, 0.0, width, height };
            pdfCosStream1[Core.PdfNames.BBox] = new PdfCosArray(numArray);
            // /Matrix comes from ActionSet.GetRotationMatrix, applied to the BBox and the
            // rotation.
            double[] searchWindow = ActionSet.GetRotationMatrix(numArray, rotation);
            pdfCosStream1[Core.PdfNames.Matrix] = new PdfCosArray(searchWindow);
            pdfCosStream1.InternalStream = new Core.PdfBlockStream();
            // The border is drawn only when a color is set and the width is positive; otherwise
            // the stream stays empty.
            double num1 = BorderWidth;
            if (BorderColor != null && num1 > 0.0)
            {
                // The color components go through doubleBuffer, and the returned count tells
                // WriteDeviceColor how many of them to emit.
                int length = BorderColor.CopyComponents(doubleBuffer, 0);
                PluginSite.WriteDeviceColor(pdfCosStream1.InternalStream, doubleBuffer, 0, length, true);
                PluginSite.WriteReals(pdfCosStream1.InternalStream, new double[] { num1 });
                PluginSite.WriteString(pdfCosStream1.InternalStream, "w\n");
                // The rectangle is inset by half the line width so the stroke stays inside the
                // BBox. For example, width 2 on a 100×20 box gives "1 1 98 18 re S".
                PluginSite.WriteReals(pdfCosStream1.InternalStream, new double[] { num1 / 2.0, num1 / 2.0, width - num1, height - num1 });
                PluginSite.WriteString(pdfCosStream1.InternalStream, "re S\n");
            }
            // The content is compressed after drawing, and /Filter is set to match so readers
            // decode it.
            pdfCosStream1.InternalStream = LineType.FlateEncode(pdfCosStream1.InternalStream);
            pdfCosStream1[Core.PdfNames.Filter] = Core.PdfNames.FlateDecode;
            PdfCosDictionary pdfCosDictionary2 = new PdfCosDictionary();
            pdfCosDictionary2[Core.PdfNames.N] = pdfCosStream1;
            ViewProcess[Core.PdfNames.AP] = pdfCosDictionary2;
            appearance = new PdfAnnotationAppearance(pdfCosStream1);
        }
    }
}
