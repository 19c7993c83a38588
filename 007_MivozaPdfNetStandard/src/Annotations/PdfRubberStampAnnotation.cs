using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;
using System;

namespace Mivoza.Pdf.Annotations
{
    public class PdfRubberStampAnnotation : PdfMarkupAnnotation
    {
        #region Public Constructors

        /// <summary>
        /// Creates new PdfRubberStampAnnotation instance.
        /// </summary>
        public PdfRubberStampAnnotation()
        {
            this.ViewProcess[PdfNames.Subtype] = PdfNames.Stamp;
            // default draft stamp
            this.ViewProcess[PdfNames.Name] = PdfNames.Draft;
            this.ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            this.ViewProcess[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });
            annotationType = PdfAnnotationType.RubberStamp;
        }

        #endregion Public Constructors

        #region Internal Constructors

        /// <summary>
        /// Initializes new instance of PdfRubberStampAnnotation annotation class.
        /// </summary>
        /// <param name="cosDictionary">Cos dictionary.</param>
        internal PdfRubberStampAnnotation(PdfCosDictionary cosDictionary) : base(cosDictionary)
        {
            annotationType = PdfAnnotationType.RubberStamp;
        }

        #endregion Internal Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets name of rubber stamp annotation. See PdfRubberStampAnnotationName class for details.
        /// </summary>
        public string StampName
        {
            get
            {
                string name = this.ViewProcess.GetKeyValueAsString("/Name", "/");
                string unescaped = StubType.UnescapeName(name.Substring(1));
                return unescaped;
            }
            set
            {
                if (value == null || value == "")
                {
                    throw new ArgumentNullException("StampName cannot be null or empty.");
                }

                if (value != StampName)
                {
                    if (PdfRubberStampAnnotationName.IsStandardStampName(value))
                    {
                        this.ViewProcess[PdfNames.Name] = PdfNames.GetMatchingName("/" + value);
                        this.CreateNormalAppearance();
                    }
                    else
                    {
                        this.ViewProcess[PdfNames.Name] = PdfNames.GetMatchingName("/" + StubType.EscapeName(value));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the opacity value for this annotation.
        /// 1 for full opacity, 0 for full transparency.
        /// </summary>
        public override double Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                if (Opacity != value)
                {
                    base.Opacity = value;
                    if (PdfRubberStampAnnotationName.IsStandardStampName(StampName)) // hn19668 dynamic stamps do not have matching appearance stream. Do not rebuild appearance data.
                    {
                        CreateNormalAppearance();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of annotation,
        /// or null for no color. Color can be Gray, RGB or CMYK color.
        /// </summary>
        public PdfColor Color
        {
            get
            {
                PdfColor clr = null;
                PdfCosArray colorArr = this.ViewProcess[PdfNames.C] as PdfCosArray;
                if (colorArr != null) /* [optional] */
                {
                    double[] rgbVal = colorArr.ToDoubleArray();
                    if (rgbVal.Length == 1)
                    {
                        clr = new PdfGrayColor(rgbVal[0]);
                    }
                    else if (rgbVal.Length == 3)
                    {
                        clr = new PdfRgbColor((byte)(255 * rgbVal[0] + 0.5), (byte)(255 * rgbVal[1] + 0.5), (byte)(255 * rgbVal[2] + 0.5));
                    }
                    else if (rgbVal.Length == 4)
                    {
                        clr = new PdfCmykColor(rgbVal[0], rgbVal[1], rgbVal[2], rgbVal[3]);
                    }
                }
                return clr;
            }
            set
            {
                if (value != null)
                {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray
                        && value.ColorSpace.Type != PdfColorSpaceType.Rgb
                        && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("Color", "Color must be Gray, RGB or CMYK.");
                    }
                    double[] components = value.Components;
                    PdfCosArray rgbNums = new PdfCosArray(components);
                    this.ViewProcess[PdfNames.C] = rgbNums;
                }
                else
                {
                    this.ViewProcess[PdfNames.C] = null;
                }
                CreateNormalAppearance();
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
                CreateNormalAppearance();
            }
        }

        #endregion Public Properties

        #region Internal Methods

        internal override void CreateNormalAppearance()
        {
            string stName = this.StampName ?? " ";
            string upperText = stName.ToUpper();
            PdfStandardFont standardFont = new PdfStandardFont(PdfStandardFontFace.HelveticaBold, 10);
            PdfFormXObject xObjectForm = new PdfFormXObject(standardFont.GetTextWidth(upperText), standardFont.Size);

            PdfStringAppearanceOptions wOpt = new PdfStringAppearanceOptions();
            wOpt.Font = standardFont;
            wOpt.Brush = new PdfBrush(Color);
            PdfStringLayoutOptions sLOpt = new PdfStringLayoutOptions();
            sLOpt.X = xObjectForm.Width / 2;
            sLOpt.Y = xObjectForm.Height / 2;
            sLOpt.HorizontalAlign = PdfStringHorizontalAlign.Center;
            sLOpt.VerticalAlign = PdfStringVerticalAlign.Middle;

            xObjectForm.Graphics.DrawString(upperText, wOpt, sLOpt);
            xObjectForm.Graphics.CompressAndClose();

            PdfCosStream stamp = new PdfCosStream();
            stamp[PdfNames.Type] = PdfNames.XObject;
            stamp[PdfNames.Subtype] = PdfNames.Form;
            stamp[PdfNames.FormType] = new PdfCosNumber(1);

            PdfCosDictionary stampRes = new PdfCosDictionary();
            stampRes["/StampText"] = xObjectForm.ContentStreamContainer;

            PdfCosArray procSet = new PdfCosArray();
            procSet.Add(PdfNames.PDF);

            PdfCosDictionary stampResources = new PdfCosDictionary();
            stampResources[PdfNames.ProcSet] = procSet;
            stampResources[PdfNames.XObject] = stampRes;
            string opacityData = "";
            if (Opacity < 1 && Opacity >= 0)
            {
                PdfCosDictionaryContainer opacityGState = new PdfCosDictionaryContainer();
                opacityGState[PdfNames.Type] = PdfNames.ExtGState;
                opacityGState[PdfNames.CA] = new PdfCosNumber(this.Opacity);
                opacityGState[PdfNames.ca] = new PdfCosNumber(this.Opacity);
                PdfCosDictionary resources = new PdfCosDictionary();
                resources["/Opacity"] = opacityGState;
                stampResources[PdfNames.ExtGState] = resources;
                opacityData = "/Opacity gs\r\n";
            }
            stamp[PdfNames.Resources] = stampResources;

            stamp.InternalStream = new PdfBlockStream();

            PluginSite.WriteString(stamp.InternalStream, opacityData);

            double[] side = this.Rectangle.ToArray();

            double[] bbox =
            {
                0, 0,
                System.Math.Abs (side[2] - side[0]),
                System.Math.Abs (side[3] - side[1])
            };
            if (this.Rotation == 90 || this.Rotation == -90 || this.Rotation == 270 || this.Rotation == -270)
            {
                double tempBoxVal = bbox[2];
                bbox[2] = bbox[3];
                bbox[3] = tempBoxVal;
            }
            stamp[PdfNames.BBox] = new PdfCosArray(bbox);
            double[] matrix = ActionSet.GetRotationMatrix(bbox, Rotation);
            stamp[PdfNames.Matrix] = new PdfCosArray(matrix);

            if (Color != null)
            {
                int count = Color.CopyComponents(doubleBuffer, 0);
                ActionSet.SetStrokeColorSpace(stamp.InternalStream, Color.ColorSpace.Name);
                ActionSet.SetStrokeColor(stamp.InternalStream, Color.ColorSpace, doubleBuffer, 0, count);
                ActionSet.SetFillColorSpace(stamp.InternalStream, Color.ColorSpace.Name);
                ActionSet.SetFillColor(stamp.InternalStream, Color.ColorSpace, doubleBuffer, 0, count);

                // build stamp border
                ActionSet.SetLineWidth(stamp.InternalStream, 1); // line width
                ActionSet.AddRoundRectangleWithYCurves(stamp.InternalStream, 1, 1, bbox[2] - 2, bbox[3] - 2, 5, 5, 0);
                ActionSet.Stroke(stamp.InternalStream);
                ActionSet.ConcatenateMatrix(stamp.InternalStream, 1, 0, 0, -1, 0, 10);

                double borderSizeLayout = ((bbox[2] - 8) / xObjectForm.Width);
                double heightScale = (bbox[3]) / xObjectForm.Height;
                // draw text
                ActionSet.DrawXObject(stamp.InternalStream, "/StampText",
                                          4, 0, xObjectForm.Width, xObjectForm.Height,
                                          0,
                                          borderSizeLayout, heightScale, 1, 1);
                stamp.InternalStream = LineType.FlateEncode(stamp.InternalStream);
                stamp[PdfNames.Filter] = PdfNames.FlateDecode;
            }
            var apTemplate = new PdfCosDictionary();
            apTemplate[PdfNames.N] = stamp;
            this.ViewProcess[PdfNames.AP] = apTemplate;

            this.appearance = new PdfAnnotationAppearance(stamp);
        }

        #endregion Internal Methods
    }
}
