/*
 * Holds one colour in an indexed colour space as a single integer index into that space's table.
 * The setter checks the index against the space's ColorCount, so an index is valid only in the
 * range from 0 to ColorCount minus 1. Equality needs the same colour space and the same index.
 * Copying builds a new instance through that same checked setter.
 */
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    using System;

    public class PdfIndexedColor : PdfColor
    {
        int colorIndex;

        public PdfIndexedColor(PdfIndexedColorSpace colorSpace) : base(colorSpace)
        {
            // This check runs after the base constructor has already received the argument.
            if (colorSpace == null)
            {
                throw new System.ArgumentNullException("colorSpace", "colorSpace cannot be null");
            }
        }

        public int ColorIndex
        {
            get { return this.colorIndex; }
            set
            {
                PdfIndexedColorSpace cs = this.ColorSpace as PdfIndexedColorSpace;

                // The check uses the space's current ColorCount. With ColorCount 4, only indexes 0
                // to 3 are accepted.
                if (value < 0 || value >= cs.ColorCount)
                {
                    throw new ArgumentOutOfRangeException("ColorIndex", "ColorIndex cannot be less than 0 or greater than number of colors defined in the colorspace.");
                }

                this.colorIndex = value;
            }
        }

        public override bool Equals(Object obj)
        {
            PdfIndexedColor color = obj as PdfIndexedColor;

            if (color == null)
            {
                return (false);
            }

            // Colours from different indexed spaces are unequal even when their indexes match.
            if (!color.ColorSpace.Equals(this.ColorSpace))
            {
                return (false);
            }

            return (color.ColorIndex == colorIndex);
        }

        public override int GetHashCode()
        {
            // Hashes only the index. That stays consistent with Equals, because equal colours must
            // share an index.
            return (colorIndex.GetHashCode());
        }

        public override PdfColor Copy()
        {
            // Setting the index through the property re-checks it, so a copy throws if the space's
            // ColorCount has shrunk below the index.
            return (new PdfIndexedColor(this.ColorSpace as PdfIndexedColorSpace) { ColorIndex = this.ColorIndex });
        }

        internal override int CopyComponents(double[] components, int offset)
        {
            // Writes one value, the index, and returns how many components it wrote.
            components[offset] = colorIndex;
            return (1);
        }
    }
}
