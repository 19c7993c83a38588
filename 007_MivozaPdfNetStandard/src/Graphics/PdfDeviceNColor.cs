using System;
using System.Linq;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents PDF DeviceN color. The DeviceN color specify one or more color components. A special attribute DeviceN type allows the use of color space with arbitrarily many generic color components.
    /// </summary>
    public class PdfDeviceNColor : PdfColor
    {
        double[] colorComponents;

        /// <summary>
        /// Initializes a new instance of the PdfDeviceNColor class.
        /// </summary>
        /// <param name="colorSpace">The DeviceN color space.</param>
        public PdfDeviceNColor(PdfDeviceNColorSpace colorSpace)
            : base(colorSpace)
        {
            if (colorSpace == null)
            {
                throw new ArgumentNullException("colorSpace", "colorSpace cannot be null");
            }
            colorComponents = new double[1];
        }

        /// <summary>
        /// Gets or sets color components array.
        /// </summary>
        public double[] ColorComponents
        {
            get
            {
                return colorComponents;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ColorComponents", "ColorComponents cannot be null.");
                }
                var dcs = ColorSpace as PdfDeviceNColorSpace;
                if (value.Length != dcs.ColorantNames.Count)
                {
                    throw new ArgumentOutOfRangeException("ColorComponents", "ColorComponents length must be equal to the number of DeviceN colorant names.");
                }
                colorComponents = value;
            }
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object.</param>
        /// <returns>true if the specified Object is equal to the current Object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            PdfDeviceNColor deviceNColor = obj as PdfDeviceNColor;
            if (deviceNColor == null)
            {
                return false;
            }
            if (!ColorSpace.Equals(deviceNColor.ColorSpace))
            {
                return false;
            }
            if (ColorComponents.Length != deviceNColor.ColorComponents.Length)
            {
                return false;
            }
            bool result = true;
            for (int i = 0; i < ColorComponents.Length; i++)
            {
                if (ColorComponents[i] != deviceNColor.ColorComponents[i])
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current PdfDeviceNColor object.</returns>
        public override int GetHashCode()
        {
            int f = 1;
            double sum = 0;
            for (int i = 0; i < colorComponents.Length; i++)
            {
                sum += colorComponents[i] * f;
                f *= 10;
            }
            return sum.GetHashCode();
        }

        internal override int CopyComponents(double[] array, int arrayOffset)
        {
            int count = colorComponents.Length;
            Array.Copy(colorComponents, 0, array, arrayOffset, count);
            return count;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current PdfColor.
        /// </summary>
        /// <returns>A new object that is a copy of this PdfDeviceNColor instance.</returns>
        public override PdfColor Copy()
        {
            PdfDeviceNColor color = new PdfDeviceNColor(ColorSpace as PdfDeviceNColorSpace);
            color.colorComponents = new double[colorComponents.Length];
            Array.Copy(colorComponents, color.ColorComponents, colorComponents.Length);
            return color;
        }
    }
}
