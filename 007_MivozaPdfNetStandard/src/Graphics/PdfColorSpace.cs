using System;
using System.ComponentModel;
using System.Linq;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents the color space.
    /// </summary>
    public partial class PdfColorSpace
    {
        /// <summary>
        /// The default buffer for RGB conversion of gray, RGB and CMYK color components.
        /// </summary>
        protected byte[] workBuffer;

        /// <summary>
        /// The stroke color operator for the color space.
        /// </summary>
        protected string strokeOperator;

        /// <summary>
        /// The fill color operator for the color space.
        /// </summary>
        protected string fillOperator;

        PdfCosObject cosObject;

        /// <summary>
        /// The name of the color space.
        /// </summary>
        protected string name;

        /// <summary>
        /// The type of color space.
        /// </summary>
        protected PdfColorSpaceType type;

        internal PdfColorSpace(PdfCosObject cosColorSpace)
        {
            this.cosObject = cosColorSpace;
            type = PdfColorSpaceType.Unknown;
            name = "/CS_" + Guid.NewGuid().ToString("N").ToUpper();
            strokeOperator = "SC";
            fillOperator = "sc";
            workBuffer = new byte[8];
        }

        internal string StrokeOperator
        {
            get
            {
                return strokeOperator;
            }
        }

        internal string FillOperator
        {
            get
            {
                return fillOperator;
            }
        }

        /// <summary>
        /// Gets or sets the internal dictionary array object.
        /// </summary>
        internal PdfCosObject CosColorSpace
        {
            get
            {
                return cosObject;
            }
            set
            {
                cosObject = value;
            }
        }

        /// <summary>
        /// Gets the internal COS object.
        /// </summary>
        public PdfCosObject CosObject
        {
            get
            {
                return cosObject;
            }
        }

        internal virtual string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets type of color space.
        /// </summary>
        public PdfColorSpaceType Type
        {
            get
            {
                return type;
            }
        }


        /// <summary>
        /// Gets number of color components in this color space.
        /// </summary>
        public virtual int ColorComponentCount
        {
            get { return 1; }
        }

        internal virtual PdfColorSpaceType DeviceColorSpaceType
        {
            get
            {
                return PdfColorSpaceType.Gray;
            }
        }

        internal virtual PdfRgbColor GetRgb(double[] colorArray)
        {
            this.ConvertToRgb(colorArray, 0, workBuffer, 0);
            return new PdfRgbColor(workBuffer[0], workBuffer[1], workBuffer[2]);
        }

        /// <summary>
        /// Converts color component array in this color space to RGB component array.
        /// </summary>
        /// <param name="color">Source color component array.</param>
        /// <param name="colorOffset">Offset of color components in source component array.</param>
        /// <param name="rgb">Resulting RGB byte array.</param>
        /// <param name="rgbOffset">Offset of resulting component in output byte array.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {

        }

        /// <summary>
        /// For internal use only. Initializes this object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Init()
        {

        }

        internal virtual PdfColor CreateColor(double[] colorComponentArray)
        {
            return null;
        }

        /// <summary>
        /// For internal use only. Creates a new instance of the PdfColorSpace from the PDF object.
        /// </summary>
        /// <param name="cosColorSpace">PDF COS object of the color space. The object is eigther PDF color space name or PDF color space array.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static PdfColorSpace CreateFromCosColorSpace(PdfCosObject cosColorSpace)
        {
            PdfColorSpace colorSpace = null;
            var colorSpaceName = cosColorSpace as PdfCosName;
            if (colorSpaceName != null)
            {
                if (colorSpaceName.Value == "/DeviceRGB" || colorSpaceName.Value == "/RGB")
                {
                    colorSpace = new PdfRgbColorSpace();
                }
                else if (colorSpaceName.Value == "/DeviceCMYK" || colorSpaceName.Value == "/CMYK")
                {
                    colorSpace = new PdfCmykColorSpace();
                }
                else if (colorSpaceName.Value == "/DeviceGray" || colorSpaceName.Value == "/G")
                {
                    colorSpace = new PdfGrayColorSpace();
                }
                else if (colorSpaceName.Value == "/Pattern")
                {
                    colorSpace = new PdfPatternColorSpace(null);
                }
            }
            else
            {
                PdfCosArray colorSpaceArray = cosColorSpace as PdfCosArray;
                if ((colorSpaceArray != null) && (colorSpaceArray.Length > 0))
                {
                    string csName = colorSpaceArray.GetElementAsString(0);
                    if (csName == "/DeviceRGB")
                    {
                        colorSpace = new PdfRgbColorSpace();
                    }
                    else if (csName == "/DeviceCMYK")
                    {
                        colorSpace = new PdfCmykColorSpace();
                    }
                    else if (csName == "/DeviceGray")
                    {
                        colorSpace = new PdfGrayColorSpace();
                    }
                    else if (csName == "/ICCBased")
                    {
                        colorSpace = new PdfIccColorSpace(colorSpaceArray);
                    }
                    else if (csName == "/Indexed" || csName == "/I")
                    {
                        colorSpace = new PdfIndexedColorSpace(colorSpaceArray);
                    }
                    else if (csName == "/Separation")
                    {
                        colorSpace = new PdfSeparationColorSpace(colorSpaceArray);
                    }
                    else if (csName == "/Lab")
                    {
                        colorSpace = new PdfLabColorSpace(colorSpaceArray);
                    }
                    else if (csName == "/CalGray")
                    {
                        colorSpace = new PdfCalGrayColorSpace(colorSpaceArray);
                    }
                    else if (csName == "/CalRGB")
                    {
                        colorSpace = new PdfCalRgbColorSpace(colorSpaceArray);
                    }
                    else if (csName == "/DeviceN")
                    {
                        colorSpace = new PdfDeviceNColorSpace(colorSpaceArray);
                    }
                    else if (csName == "/Pattern")
                    {
                        colorSpace = new PdfPatternColorSpace(null);
                    }
                    else
                    {
                        colorSpace = new PdfColorSpace(colorSpaceArray);
                    }
                }
            }
            return colorSpace;
        }
    }
}
