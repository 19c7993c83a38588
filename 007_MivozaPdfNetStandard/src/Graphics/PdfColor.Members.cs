using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents PDF color.
    /// </summary>
    public abstract partial class PdfColor
    {
        /// <summary>
        /// Creates a copy of this color.
        /// </summary>
        /// <returns>A new color with the same color space and components.</returns>
        public abstract PdfColor Copy();

        /// <summary>
        /// Writes the color components into the array, starting at the offset.
        /// </summary>
        /// <returns>Number of components written.</returns>
        internal abstract int CopyComponents(double[] array, int arrayOffset);

        /// <summary>
        /// Tells whether the color components of this color are the given components.
        /// </summary>
        internal bool HasComponents(double[] colorComponents)
        {
            if (colorComponents == null)
            {
                return false;
            }

            double[] components = this.Components;
            if (components.Length != colorComponents.Length)
            {
                return false;
            }

            for (int i = 0; i < components.Length; i++)
            {
                if (components[i] != colorComponents[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
