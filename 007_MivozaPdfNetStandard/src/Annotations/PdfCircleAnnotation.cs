/*
 * Implements a circle (ellipse) markup annotation whose colors, border width and rectangle are
 * stored in the annotation's COS dictionary ViewProcess. The property getters decode the /C and
 * /IC arrays into gray, RGB or CMYK colors by array length, and the setters validate values and
 * write them back. Most setters then rebuild the normal appearance. CreateNormalAppearance builds
 * a Form XObject sized from Rectangle, with an optional opacity graphics state and four Bézier
 * curves tracing the ellipse. It compresses the stream, stores it under /AP /N and also wraps it
 * in the appearance field.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Определяет аннотацию круга.
    /// </summary>
    public class PdfCircleAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// Создает экземпляр класса PdfCircleAnnotation.
        /// </summary>
        public PdfCircleAnnotation()
        {
            // A new circle starts with a 1 by 1 rectangle and an RGB red border (1, 0, 0), and an
            // appearance is generated at once so it renders without further calls.
            ViewProcess[PdfNames.Subtype] = PdfNames.Circle;
            ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            ViewProcess[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });

            annotationType = PdfAnnotationType.Circle;

            CreateNormalAppearance();
        }

        /// <summary>
        /// Создает экземпляр класса PdfCircleAnnotation на основании COS-словаря аннотации.
        /// </summary>
        /// <param name="propStoreID">COS-словарь аннотации.</param>
        internal PdfCircleAnnotation(PdfCosDictionary propStoreID)
            : base(propStoreID)
        {
            // Loading from an existing dictionary does not regenerate the appearance, so any /AP
            // already in the file is kept as is.
            annotationType = PdfAnnotationType.Circle;
        }

        /// <summary>
        /// Получает или задает внутренний цвет круга.
        /// </summary>
        public PdfColor InteriorColor
        {
            get
            {
                PdfColor connector = null;
                // A missing /IC entry, or one that is not an array, means no interior color, and
                // null is returned.
                PdfCosArray coverBook = ViewProcess[PdfNames.IC] as PdfCosArray;
                if (coverBook != null)
                {
                    double[] dekanter = coverBook.ToDoubleArray();
                    // The component count picks the color space: 1 is gray, 3 is RGB and 4 is
                    // CMYK. Any other length yields null.
                    switch (dekanter.Length)
                    {
                        case 1:
                            connector = new PdfGrayColor(dekanter[0]);
                            break;
                        case 3:
                            // RGB components in the 0..1 range are scaled to bytes with rounding.
                            // For example, 0.5 gives 255 * 0.5 + 0.5 = 128.
                            connector = new PdfRgbColor((byte)(255 * dekanter[0] + 0.5), (byte)(255 * dekanter[1] + 0.5), (byte)(255 * dekanter[2] + 0.5));
                            break;
                        case 4:
                            connector = new PdfCmykColor(dekanter[0], dekanter[1], dekanter[2], dekanter[3]);
                            break;
                    }
                }

                return connector;
            }
            set
            {
                // The appearance is rebuilt only when != reports that the new color differs from
                // the one decoded from /IC.
                if (this.InteriorColor != value)
                {
                    if (value != null)
                    {
                        // Only the three spaces that the getter can decode back from an array
                        // length are accepted.
                        if (value.ColorSpace.Type != PdfColorSpaceType.Gray &&
                            value.ColorSpace.Type != PdfColorSpaceType.Rgb && 
                        value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                        {
                            throw new System.ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
                        }
                        double[] dekanter = value.Components;
                        ViewProcess[PdfNames.IC] = new PdfCosArray(dekanter);
                    }
                    else
                    {
                        // A null interior color means the ellipse is not filled; the paint
                        // operator then loses its fill part.
                        ViewProcess[PdfNames.IC] = null;
                    }

                    CreateNormalAppearance();
                }
            }
        }

        /// <summary>
        /// Получает или задает цвет границ для круга.
        /// </summary>
        public PdfColor BorderColor
        {
            get
            {
                PdfColor connector = null;
                PdfCosArray coverBook = ViewProcess[PdfNames.C] as PdfCosArray;
                if (coverBook != null)
                {
                    double[] dekanter = coverBook.ToDoubleArray();
                    switch (dekanter.Length)
                    {
                        case 1:
                            connector = new PdfGrayColor(dekanter[0]);
                            break;
                        case 3:
                            connector = new PdfRgbColor((byte)(255 * dekanter[0] + 0.5), (byte)(255 * dekanter[1] + 0.5), (byte)(255 * dekanter[2] + 0.5));
                            break;
                        case 4:
                            connector = new PdfCmykColor(dekanter[0], dekanter[1], dekanter[2], dekanter[3]);
                            break;
                    }
                }

                return connector;
            }
            set
            {
                // Unlike InteriorColor, this setter writes and regenerates even when the value is
                // unchanged.
                if (value != null)
                {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray &&
                        value.ColorSpace.Type != PdfColorSpaceType.Rgb &&
                        value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new System.ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
                    }
                    double[] dekanter = value.Components;
                    ViewProcess[PdfNames.C] = new PdfCosArray(dekanter);
                }
                else
                {
                    ViewProcess[PdfNames.C] = null;
                }

                CreateNormalAppearance();
            }
        }

        /// <summary>
        /// Получает или задает ширину обводки, по умолчанию равна 1.
        /// </summary>
        public double BorderWidth
        {
            get
            {
                // The width defaults to 1 both when there is no /BS dictionary and when /BS lacks
                // /W.
                double x = 1;
                PdfCosDictionary sample = ViewProcess[PdfNames.BS] as PdfCosDictionary;
                if (sample != null)
                {
                    x = sample.GetKeyValueAsNumber("/W", 1);
                }
                return x;
            }
            set
            {
                // Zero is allowed and means no stroke is drawn and no line width is written in the
                // appearance.
                if (value < 0)
                {
                    throw new System.ArgumentOutOfRangeException("BorderWidth");
                }

                if (value != this.BorderWidth)
                {
                    PdfCosDictionary sample = ViewProcess[PdfNames.BS] as PdfCosDictionary;
                    if (sample == null)
                    {
                        sample = new PdfCosDictionary();
                        ViewProcess[PdfNames.BS] = sample;
                        sample[PdfNames.S] = PdfNames.S;
                    }
                    sample[PdfNames.W] = new PdfCosNumber(value);
                    CreateNormalAppearance();
                }
            }
        }

        /// <summary>
        /// Получает или задает прямоугольник аннотации; при установке внешний вид пересоздается.
        /// </summary>
        internal override PdfStandardRectangle Rectangle
        {
            get
            {
                return base.Rectangle;
            }
            set
            {
                // The BBox and the curve radii derive from the rectangle size, so every resize
                // regenerates the appearance.
                base.Rectangle = value;

                CreateNormalAppearance();
            }
        }

        /// <summary>
        /// Пересоздает внешний вид аннотации.
        /// </summary>
        internal override void CreateNormalAppearance()
        {
            PdfCosStream pdfBuilder = new PdfCosStream();
            pdfBuilder[PdfNames.Type] = PdfNames.XObject;
            pdfBuilder[PdfNames.Subtype] = PdfNames.Form;
            pdfBuilder[PdfNames.FormType] = new PdfCosNumber(1);

            PdfCosArray a1 = new PdfCosArray();
            a1.Add(PdfNames.PDF);

            PdfCosDictionary d1 = new PdfCosDictionary();
            d1[PdfNames.ProcSet] = a1;

            string h = "";
            // An opacity in [0, 1) adds an ExtGState named /Opacity that sets both stroke (CA) and
            // fill (ca) alpha. The stream then starts with "/Opacity gs". At opacity 1 the prefix
            // stays empty.
            if (this.Opacity < 1 && this.Opacity >= 0)
            {
                PdfCosDictionaryContainer ExtGState = new PdfCosDictionaryContainer();
                ExtGState[PdfNames.Type] = PdfNames.ExtGState;
                ExtGState[PdfNames.CA] = new PdfCosNumber(this.Opacity);
                ExtGState[PdfNames.ca] = new PdfCosNumber(this.Opacity);
                PdfCosDictionary d2 = new PdfCosDictionary();
                d2["/Opacity"] = ExtGState;
                d1[PdfNames.ExtGState] = d2;
                h = "/Opacity gs\r\n";
            }
            pdfBuilder[PdfNames.Resources] = d1;

            PdfStandardRectangle rect = this.Rectangle;
            double width = rect.Width, height = rect.Height;

            // For quarter turns, width and height are swapped so the content is drawn in unrotated
            // space; the rotation Matrix then maps it back onto the rectangle.
            int rotation = Rotation;
            if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
            {
                width = rect.Height;
                height = rect.Width;
            }
            double[] BBox = new double[] { 0, 0, width, height };
            pdfBuilder[PdfNames.BBox] = new PdfCosArray(BBox);
            double[] Matrix = ActionSet.GetRotationMatrix(BBox, rotation);
            pdfBuilder[PdfNames.Matrix] = new PdfCosArray(Matrix);

            pdfBuilder.InternalStream = new PdfBlockStream();

            PluginSite.WriteString(pdfBuilder.InternalStream, h);

            double borderWidth = this.BorderWidth;
            // The paint operator is picked by index: 0 paints nothing, 1 fills (f), 2 strokes (S)
            // and 3 fills and strokes (B). A border sets 2 and an interior adds 1, so both give
            // "B" and interior only gives "f".
            string[] action = new string[] { "", "f", "S", "B" };
            int index = 0;
            if (this.BorderColor != null && borderWidth > 0)
            {
                // The border color components are copied into the shared doubleBuffer, and r1 is
                // their count. Passing true writes a stroking color, while the interior call
                // passes false for the fill color.
                int r1 = this.BorderColor.CopyComponents(doubleBuffer, 0);
                PluginSite.WriteDeviceColor(pdfBuilder.InternalStream, doubleBuffer, 0, r1, true);
                index = 2;
            }
            if (this.InteriorColor != null)
            {
                int r2 = this.InteriorColor.CopyComponents(doubleBuffer, 0);
                PluginSite.WriteDeviceColor(pdfBuilder.InternalStream, doubleBuffer, 0, r2, false);
                index++;
            }

            if (borderWidth > 0)
            {
                // The border width is emitted with the "w" operator so the stroke matches
                // BorderWidth.
                PluginSite.WriteReals(pdfBuilder.InternalStream, new double[] { borderWidth });
                PluginSite.WriteString(pdfBuilder.InternalStream, "w\n");
            }

            // Here k is the standard Bézier factor (about 0.5523) for approximating a quarter
            // ellipse. The radii are inset by half the border plus 1 so the stroke stays inside
            // the BBox. For example, 100 by 50 with border 2 gives center (50, 25), radii 48 and
            // 23, and a start point of (98, 25).
            double k = 0.552300f;
            double width2 = width / 2, height2 = height / 2;
            double width3 = (width - borderWidth) / 2 - 1, height3 = (height - borderWidth) / 2 - 1;
            PluginSite.WriteReals(pdfBuilder.InternalStream, new double[] { width2 + width3, height2 });
            PluginSite.WriteString(pdfBuilder.InternalStream, "m\n");
            // The four curves go counterclockwise from the rightmost point through the top, left
            // and bottom points, and back to the start.
            PluginSite.WriteReals(pdfBuilder.InternalStream, new double[] { width2 + width3, height2 + height3 * k, width2 + width3 * k, height2 + height3, width2, height2 + height3 });
            PluginSite.WriteString(pdfBuilder.InternalStream, "c\n");
            PluginSite.WriteReals(pdfBuilder.InternalStream, new double[] { width2 - width3 * k, height2 + height3, width2 - width3, height2 + height3 * k, width2 - width3, height2 });
            PluginSite.WriteString(pdfBuilder.InternalStream, "c\n");
            PluginSite.WriteReals(pdfBuilder.InternalStream, new double[] { width2 - width3, height2 - height3 * k, width2 - width3 * k, height2 - height3, width2, height2 - height3 });
            PluginSite.WriteString(pdfBuilder.InternalStream, "c\n");
            PluginSite.WriteReals(pdfBuilder.InternalStream, new double[] { width2 + width3 * k, height2 - height3, width2 + width3, height2 - height3 * k, width2 + width3, height2 });
            PluginSite.WriteString(pdfBuilder.InternalStream, "c\n");
            // The operator closes the path drawing. With index 0 it writes only a newline, so the
            // path is built but left unpainted.
            PluginSite.WriteString(pdfBuilder.InternalStream, action[index] + "\n");

            // The content is Flate-compressed, and /Filter is set so that readers decode it.
            pdfBuilder.InternalStream = LineType.FlateEncode(pdfBuilder.InternalStream);
            pdfBuilder[PdfNames.Filter] = PdfNames.FlateDecode;
            PdfCosDictionary d = new PdfCosDictionary();
            // A new /AP dictionary holding only /N replaces the old one, so any other appearance
            // entries are discarded.
            d[PdfNames.N] = pdfBuilder;
            ViewProcess[PdfNames.AP] = d;

            // The appearance field wraps the same stream that was stored under /AP /N.
            appearance = new PdfAnnotationAppearance(pdfBuilder);
        }
    }
}
