/*
 * Models a DeviceN color space backed by a COS array. Its slots are the name at 0, the colorant
 * names at 1, the alternate space at 2, the tint transform at 3 and optional attributes at 4. One
 * constructor parses an existing array. The other builds a default one with a CMYK alternate. The
 * setters write back into those fixed slots so the object and the array stay in step. RGB
 * conversion runs the tint transform and hands its output to the alternate space, and results for
 * single-component colors are cached by tint value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.PdfFunctions;


namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents DeviceN color space. DeviceN color spaces generalize the notion of color space to an arbitrary number of components.
    /// </summary>
    public class PdfDeviceNColorSpace : PdfColorSpace
    {
        PdfFunction tintTransform;
        PdfDeviceNColorantNameCollection namedColorantNames;
        PdfColorSpace alternateColorSpace;
        PdfDeviceNAttributes attributes;

        /// <summary>
        /// Keyed by the single tint value and holding three RGB bytes. It is only used when a color
        /// has exactly one component.
        /// </summary>
        Dictionary<double, byte[]> rgbCache;

        internal PdfDeviceNColorSpace(PdfCosArray cosArray)
            : base(cosArray)
        {
            // The names collection reads this array's length, so a non-array at slot 1 makes that
            // constructor fail.
            var namesArray = cosArray[1] as PdfCosArray;
            namedColorantNames = new PdfDeviceNColorantNameCollection(namesArray);
            PdfCosObject altColorSpace = cosArray.GetElement(2);
            alternateColorSpace = PdfColorSpace.CreateFromCosColorSpace(altColorSpace);

            // When slot 3 is not a dictionary, tintTransform stays null.
            var tintTransform = cosArray[3] as PdfCosDictionary;
            if (tintTransform != null)
            {
                this.tintTransform = PdfFunction.CreateFromCosFunction(tintTransform);
            }

            // Attributes are read only when a fifth element exists.
            if (cosArray.Length > 4)
            {
                var attributesDictionary = cosArray[4] as PdfCosDictionary;
                if (attributesDictionary != null)
                {
                    this.attributes = new PdfDeviceNAttributes(attributesDictionary);
                }
            }

            type = PdfColorSpaceType.DeviceN;
            // DeviceN uses the SCN/scn operators in place of the SC/sc operators set by the base
            // constructor.
            strokeOperator = "SCN";
            fillOperator = "scn";
            rgbCache = new Dictionary<double, byte[]>();
        }

        /// <summary>
        /// Initializes a new instance of the PdfDeviceNColorSpace class.
        /// </summary>
        public PdfDeviceNColorSpace()
            : base(new PdfCosArray())
        {
            // The slots are appended in order 0 to 3, so the fixed indexes used by the setters
            // line up.
            CosArray.Add(new PdfCosName("/DeviceN"));
            var namesArray = new PdfCosArray();
            CosArray.Add(namesArray);

            // The names array starts empty, so ColorComponentCount is 0 until names are added.
            namedColorantNames = new PdfDeviceNColorantNameCollection(namesArray);

            alternateColorSpace = new PdfCmykColorSpace();
            CosArray.Add(alternateColorSpace.CosColorSpace);

            tintTransform = new PdfPostScriptFunction();
            // One input in 0..1 and four outputs, each in 0..1, matching the four components of
            // the CMYK alternate.
            tintTransform.Domain = new double[] { 0, 1 };
            tintTransform.Range = new double[] { 0, 1, 0, 1, 0, 1, 0, 1 };
            ((tintTransform as PdfPostScriptFunction).PostScript)
                = new byte[] {0x7B, 0x64, 0x75, 0x70, 0x20, 0x64, 0x75, 0x70, 0x20, 0x64, 0x75, 0x70, 0x7D };
            CosArray.Add(tintTransform.CosFunction);

            type = PdfColorSpaceType.DeviceN;
            strokeOperator = "SCN";
            fillOperator = "scn";
            rgbCache = new Dictionary<double, byte[]>();
        }

        internal PdfCosArray CosArray
        {
            get
            {
                // This is null when the underlying COS object is not an array.
                return this.CosColorSpace as PdfCosArray;
            }
        }

        /// <summary>
        /// Gets or sets tint transform function.
        /// </summary>
        public PdfFunction TintTransform
        {
            get
            {
                return tintTransform;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("TintTransform", "TintTransform cannot be null");
                }
                tintTransform = value;
                // Replacing slot 3 keeps the COS array in step with the new function.
                CosArray[3] = tintTransform.CosFunction;
            }
        }

        /// <summary>
        /// Gets collection of DeviceN colorant names.
        /// </summary>
        public PdfDeviceNColorantNameCollection ColorantNames
        {
            get
            {
                return namedColorantNames;
            }
        }

        /// <summary>
        /// Gets or sets alternate color space.
        /// </summary>
        public PdfColorSpace AlternateColorSpace
        {
            get
            {
                return alternateColorSpace;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("AlternateColorSpace", "AlternateColorSpace cannot be null");
                }
                alternateColorSpace = value;
                CosArray[2] = alternateColorSpace.CosColorSpace;
            }
        }

        /// <summary>
        /// Gets or sets DeviceN attributes dictionary.
        /// </summary>
        public PdfDeviceNAttributes Attributes
        {
            get
            {
                return attributes;
            }
            set
            {
                if (value == null)
                {
                    // Slot 4 is removed only when the array holds exactly five elements.
                    if (CosArray.Length == 5)
                    {
                        CosArray.RemoveAt(4);
                    }
                }
                attributes = value;
                if (attributes != null)
                {
                    CosArray[4] = attributes.Dictionary;
                }
            }
        }

        /// <summary>
        /// Gets the number of color components in this color space.
        /// </summary>
        public override int ColorComponentCount
        {
            // The count follows the names collection, so adding or removing a name changes it.
            get { return namedColorantNames.Count; }
        }

        internal override PdfColorSpaceType DeviceColorSpaceType
        {
            get
            {
                // The device type is taken from the alternate space, because colors are converted
                // through it.
                return alternateColorSpace.DeviceColorSpaceType;
            }
        }

        /// <summary>
        /// Converts color component array in this color space to RGB component array.
        /// </summary>
        /// <param name="color">Source color component array.</param>
        /// <param name="colorOffset">Offset of color components in source component array.</param>
        /// <param name="rgb">Resulting RGB byte array.</param>
        /// <param name="rgbOffset">Offset of resulting component in output byte array.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            // A non-zero offset copies ColorComponentCount values into a fresh array, because the
            // tint transform takes a whole array. For example, {x, a, b} with offset 1 and two
            // names becomes {a, b}. At offset 0 the array is passed as it is.
            if (colorOffset != 0)
            {
                double[] components = new double[ColorComponentCount];
                Array.Copy(color, colorOffset, components, 0, components.Length);
                color = components;
            }
            // Colors with several components are converted each time without caching.
            if (color.Length > 1)
            {
                double[] cmyk = tintTransform.Calculate(color);
                alternateColorSpace.ConvertToRgb(cmyk, 0, rgb, rgbOffset);
            }
            else
            {
                // A tint such as 0.5 is computed once, and later calls copy the three cached
                // bytes.
                if (rgbCache.ContainsKey(color[0]))
                {
                    var buf = rgbCache[color[0]];
                    for (int i = 0; i < 3; i++)
                    {
                        rgb[rgbOffset + i] = buf[i];
                    }
                    return;
                }
                double[] cmyk = tintTransform.Calculate(color);
                alternateColorSpace.ConvertToRgb(cmyk, 0, rgb, rgbOffset);

                // The bytes are copied into a new array because rgb belongs to the caller and may
                // be reused, as with the base class work buffer in GetRgb.
                byte[] buffer = new byte[3];
                for (int i = 0; i < 3; i++)
                {
                    buffer[i] = rgb[rgbOffset + i];
                }
                rgbCache[color[0]] = buffer;
            }
        }

        internal override void ConvertToDeviceColor(double[] color, int colorOffset, double[] cmyk, int cmykOffset)
        {
            // The whole color array goes to the tint transform, and the alternate space writes its
            // device components at cmykOffset.
            double[] tcomp = tintTransform.Calculate(color);
            alternateColorSpace.ConvertToDeviceColor(tcomp, 0, cmyk, cmykOffset);
        }

        internal override PdfColor CreateColor(double[] colorComponentArray)
        {
            PdfDeviceNColor color = new PdfDeviceNColor(this);
            // The ColorComponents setter checks the length against ColorantNames.Count, which this
            // array matches. A shorter input array makes Array.Copy throw.
            color.ColorComponents = new double[this.ColorComponentCount];
            Array.Copy(colorComponentArray, color.ColorComponents, color.ColorComponents.Length);
            return color;
        }
    }
}
